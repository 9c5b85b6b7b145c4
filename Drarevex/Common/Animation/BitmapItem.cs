/*
 * A picture of the library: its pixels, where it was loaded from, the zoom it is edited at and
 * how it is exported (format, quality, size, embedded or in a file).
 */
using Drarevex.Common.Exporters;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class BitmapItem : LibraryItem {
		public BitmapItem(HCImage Bitmap) {
			this.Bitmap = Bitmap;
		}

		public HCImage Bitmap { get; set; }
		/// <summary>
		/// The file the picture was loaded from.
		/// </summary>
		public string Source { get; set; }
		/// <summary>
		/// The zoom, in percent, the image editor last showed it at.
		/// </summary>
		public int Zoom { get; set; }
		public ImageExport Export { get; set; }
		public int JpegQuality { get; set; }
		public ImageExportSizeTypes ExportSize { get; set; }
		/// <summary>
		/// The exported width in percent of the picture, when ExportSize is Zoom; ExportHeight likewise.
		/// </summary>
		public int ExportWidth { get; set; }
		public int ExportHeight { get; set; }
		public bool Embed { get; set; }
		public bool Preload { get; set; }
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		public string CustomCursor { get; set; }

		public new HCImage Value {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The width (X) and height (Y) of the picture in pixels.
		/// </summary>
		public HCPoint Size {
			get { throw new NotImplementedException(); }
		}
	}
}
