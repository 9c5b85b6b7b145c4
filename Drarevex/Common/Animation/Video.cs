/*
 * A video played from the web (MP4, WebM and Ogg addresses), with a preview picture and a script
 * run when it ends.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Video : LibraryItem {
		public string MP4Url { get; set; }
		public string WebMUrl { get; set; }
		public string OggUrl { get; set; }
		/// <summary>
		/// The name of the library image shown before the video plays.
		/// </summary>
		public string PreviewImage { get; set; }
		public bool AutoPlay { get; set; }
		public bool Loop { get; set; }
		public bool ShowControls { get; set; }
		public bool DisableMenu { get; set; }
		public bool Embed { get; set; }
		public Script OnEnd { get; set; }
	}
}
