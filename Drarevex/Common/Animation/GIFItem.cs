/*
 * An animated GIF of the library, kept as the bytes of its file.
 */
using Drarevex.Core;
using System;
using System.IO;

namespace Drarevex.Common.Animation {

	public class GIFItem : LibraryItem {
		/// <summary>
		/// The bytes of the GIF file.
		/// </summary>
		public Stream Data { get; set; }
		public string Source { get; set; }
		public bool Preload { get; set; }
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		public string CustomCursor { get; set; }
	}
}
