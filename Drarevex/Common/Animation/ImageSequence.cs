/*
 * A list of library images played one after the other like a flip book.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ImageSequence : LibraryItem {
		public ImageList ImageList { get; set; }
		public ImageViewScale ImageScale { get; set; }
		/// <summary>
		/// Images shown per second.
		/// </summary>
		public double Speed { get; set; }
		public bool AutoPlay { get; set; }
		public bool Loop { get; set; }
	}
}
