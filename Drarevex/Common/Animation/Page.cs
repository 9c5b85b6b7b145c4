/*
 * A web page shown inside the movie in a frame.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Page : LibraryItem {
		public string Url { get; set; }
		/// <summary>
		/// Whether the page loads with the movie instead of when first shown.
		/// </summary>
		public bool Preload { get; set; }
		public bool ShowScrollbars { get; set; }
	}
}
