/*
 * A YouTube video shown in the movie by its id.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class YouTube : LibraryItem {
		public string VideoId { get; set; }
		public bool AutoPlay { get; set; }
		public bool Loop { get; set; }
		public bool ShowControls { get; set; }
	}
}
