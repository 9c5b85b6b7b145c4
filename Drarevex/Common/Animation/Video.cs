/*
 * A video played from the web (MP4, WebM and Ogg addresses), with a preview picture and a script
 * run when it ends. The stage shows the preview picture, or a dark box with the video's name,
 * under a play sign.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Video : LibraryItem {
		/// <summary>
		/// A video with controls, waiting to be started.
		/// </summary>
		public Video() {
			OnEnd = new Script();
			ShowControls = true;
		}

		[Editable]
		public string MP4Url { get; set; }
		[Editable]
		public string WebMUrl { get; set; }
		[Editable]
		public string OggUrl { get; set; }
		/// <summary>
		/// The name of the library image shown before the video plays.
		/// </summary>
		[Editable]
		public string PreviewImage { get; set; }
		[Editable]
		public bool AutoPlay { get; set; }
		[Editable]
		public bool Loop { get; set; }
		[Editable]
		public bool ShowControls { get; set; }
		[Editable]
		public bool DisableMenu { get; set; }
		[Editable]
		public bool Embed { get; set; }
		[Editable]
		public Script OnEnd { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Video; }
		}

		public override object Value {
			get { return MP4Url; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(320, 240); }
		}

		public override bool ContainsImages {
			get { return !string.IsNullOrEmpty(PreviewImage); }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			HCImage Preview = ItemPainter.FindImage(Items, PreviewImage);
			if (Preview == null) {
				ItemPainter.DrawPlaceholder(Graphics, Bounds, new HCColor(32, 32, 32), new HCColor(200, 200, 200), NameIn(Items), null, Scale);
				DrawPlaySign(Graphics, Bounds, new HCColor(200, 200, 200));
				return;
			}
			HCBrush Back = new HCBrush(new HCColor(0, 0, 0));
			Graphics.FillRectangle(Back, Bounds);
			Back.Dispose();
			ItemPainter.DrawImage(Graphics, Preview, Bounds, ImageViewScale.FitCenter, Scale, 1);
			DrawPlaySign(Graphics, Bounds, new HCColor(200, new HCColor(255, 255, 255)));
		}

		/// <summary>
		/// A round play sign in the middle of Box.
		/// </summary>
		internal static void DrawPlaySign(HCGraphics Graphics, HCRectangle Box, HCColor Color) {
			double Side = Math.Min(Box.Width, Box.Height) / 4.0;
			if (Side < 4)
				return;
			double X = Box.X + (Box.Width - Side) / 2, Y = Box.Y + (Box.Height - Side) / 2;
			HCPen Ring = new HCPen(Color, Math.Max(1, Side / 14));
			Graphics.DrawEllipse(Ring, X, Y, Side, Side);
			Ring.Dispose();
			HCPath Triangle = new HCPath();
			ItemPainter.AddPolygon(Triangle, new HCRectangleD(X, Y, Side, Side), 0.38, 0.28, 0.74, 0.5, 0.38, 0.72);
			ItemPainter.PaintPath(Graphics, Triangle, new HCBrush(Color), null);
		}
	}
}
