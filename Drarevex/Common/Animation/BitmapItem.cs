/*
 * A picture of the library: its pixels, where it was loaded from, the zoom it is edited at and
 * how it is exported (format, quality, size, embedded or in a file).
 */
using Drarevex.Common.CustomValues;
using Drarevex.Common.Exporters;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class BitmapItem : LibraryItem, ILibraryItem {
		/// <summary>
		/// The picture, edited at 100 %, exported as a PNG file of its own size.
		/// </summary>
		public BitmapItem(HCImage Bitmap) {
			this.Bitmap = Bitmap;
			Zoom = 100;
			Export = ImageExport.Png;
			JpegQuality = 80;
			ExportSize = ImageExportSizeTypes.Original;
			ExportWidth = 100;
			ExportHeight = 100;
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
		[Editable]
		public ImageExport Export { get; set; }
		[Editable(Min = 1, Max = 100, RequiresValue = new string[] { "Export", "Jpeg" })]
		public int JpegQuality { get; set; }
		[Editable]
		public ImageExportSizeTypes ExportSize { get; set; }
		/// <summary>
		/// The exported width in percent of the picture, when ExportSize is Zoom; ExportHeight likewise.
		/// </summary>
		[Editable(Min = 1, Max = 1000, RequiresValue = new string[] { "ExportSize", "Zoom" })]
		public int ExportWidth { get; set; }
		[Editable(Min = 1, Max = 1000, RequiresValue = new string[] { "ExportSize", "Zoom" })]
		public int ExportHeight { get; set; }
		[Editable]
		public bool Embed { get; set; }
		[Editable]
		public bool Preload { get; set; }
		[Editable]
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		[Editable(RequiresValue = new string[] { "Cursor", "Custom" })]
		public string CustomCursor { get; set; }

		public new HCImage Value {
			get { return Bitmap; }
		}

		object ILibraryItem.Value {
			get { return Bitmap; }
		}

		/// <summary>
		/// The width (X) and height (Y) of the picture in pixels.
		/// </summary>
		public HCPoint Size {
			get { return Bitmap == null ? new HCPoint(0, 0) : new HCPoint(Bitmap.Width, Bitmap.Height); }
		}

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Image; }
		}

		/// <summary>
		/// The picture's own size.
		/// </summary>
		public override HCSize DefaultSize {
			get { return Bitmap == null ? new HCSize(100, 100) : new HCSize(Bitmap.Width, Bitmap.Height); }
		}

		internal override string Kind {
			get { return "Image"; }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		public override bool AllowReload {
			get { return !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			get { return true; }
		}

		/// <summary>
		/// The picture stretched over the box.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawImage(Graphics, Bitmap, Bounds, ImageViewScale.Fit, 1, 1);
		}
	}
}
