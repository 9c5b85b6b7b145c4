/*
 * A vector shape of the library (the kinds are its subclasses: circle, star, arrow ...): its
 * fill, gradient and border, and its outline as SVG or VML path data for the exported page.
 * Each kind gives its outline for a box through AddOutline; the plain shape is a rectangle.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Shape : LibraryItem {
		/// <summary>
		/// Filled with a solid blue, a white second colour for gradients from top to bottom, a
		/// dark blue border one pixel wide.
		/// </summary>
		public Shape() {
			FillType = FillTypes.Solid;
			Color = new HCColor(51, 153, 255);
			GradientColor = new HCColor(255, 255, 255);
			GradientAngle = 90;
			BorderType = BorderTypes.Solid;
			BorderWidth = 1;
			BorderColor = new HCColor(0, 84, 166);
		}

		[Editable]
		public FillTypes FillType { get; set; }
		[Editable(AllowAlpha = true, RequiresValue = new string[] { "FillType", "!None" })]
		public HCColor Color { get; set; }
		[Editable(AllowAlpha = true, RequiresValue = new string[] { "FillType", "!None", "FillType", "!Solid" })]
		public HCColor GradientColor { get; set; }
		[Editable(Min = -360, Max = 360, RequiresValue = new string[] { "FillType", "Gradient" })]
		public int GradientAngle { get; set; }
		/// <summary>
		/// The centre of a radial gradient, in percent from the middle (-50 to 50); GradientCenterY likewise.
		/// </summary>
		[Editable(Min = -50, Max = 50, RequiresValue = new string[] { "FillType", "Radial" })]
		public int GradientCenterX { get; set; }
		[Editable(Min = -50, Max = 50, RequiresValue = new string[] { "FillType", "Radial" })]
		public int GradientCenterY { get; set; }
		[Editable]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "BorderType", "!None" })]
		public int BorderWidth { get; set; }
		[Editable(AllowAlpha = true, RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderColor { get; set; }

		/// <summary>
		/// Whether the outline is closed and so can be filled.
		/// </summary>
		public bool IsClosed {
			get { return true; }
		}

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Vector; }
		}

		public override bool AllowConvertToImage {
			get { return true; }
		}

		/// <summary>
		/// The outline as SVG path data in a box of 100 units plus Padding on each side, with strokes scaled by Ratio.
		/// </summary>
		public string GetSVG(int Padding, double Ratio) {
			return ItemPainter.ToSVG(GetPath(new HCRectangleD(Padding, Padding, 100, 100), Ratio));
		}

		/// <summary>
		/// The outline as VML path data, ten times the SVG coordinates.
		/// </summary>
		public string GetVML(int Padding, double Ratio) {
			return ItemPainter.ToVML(GetPath(new HCRectangleD(Padding, Padding, 100, 100), Ratio));
		}

		/// <summary>
		/// The fill and then the border of the outline, the border kept inside the box.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			HCPath Path = GetPath(new HCRectangleD(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height), Scale);
			double Width = ItemPainter.HasBorder(BorderType, BorderWidth) ? Math.Max(1, BorderWidth * Scale) : 0;
			ItemPainter.PaintPath(Graphics, Path, ItemPainter.CreateFill(FillType, Color, GradientColor, GradientAngle, GradientCenterX, GradientCenterY, Bounds), ItemPainter.CreateBorder(BorderType, Width, BorderColor));
		}

		/// <summary>
		/// The outline for Box less half the border (times Scale) on each side, so the border
		/// drawn on it stays inside the box.
		/// </summary>
		internal HCPath GetPath(HCRectangleD Box, double Scale) {
			double Half = ItemPainter.HasBorder(BorderType, BorderWidth) ? Math.Max(1, BorderWidth * Scale) / 2 : 0;
			HCPath Path = new HCPath();
			AddOutline(Path, new HCRectangleD(Box.X + Half, Box.Y + Half, Math.Max(0, Box.Width - Half * 2), Math.Max(0, Box.Height - Half * 2)), Scale);
			return Path;
		}

		/// <summary>
		/// Adds the kind's outline filling Box to Path; Scale is the number of box units a movie
		/// pixel takes (for sizes given in pixels, like a corner radius).
		/// </summary>
		internal virtual void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			Path.AddRectangle(Box);
		}

		/// <summary>
		/// A star of Points points round the middle of Box, its inner corners at Inner (0 to 1)
		/// of the way out, the first point straight up.
		/// </summary>
		internal static void AddStar(HCPath Path, HCRectangleD Box, int Points, double Inner) {
			double[] Corners = new double[Points * 4];
			for (int i = 0; i < Points * 2; i++) {
				double Angle = -Math.PI / 2 + i * Math.PI / Points;
				double Radius = i % 2 == 0 ? 0.5 : 0.5 * Inner;
				Corners[i * 2] = 0.5 + Radius * Math.Cos(Angle);
				Corners[i * 2 + 1] = 0.5 + Radius * Math.Sin(Angle);
			}
			ItemPainter.AddPolygon(Path, Box, Corners);
		}

		/// <summary>
		/// A polygon of Sides equal sides round the middle of Box, reaching Size (0 to 1) of the
		/// way out, a corner at the left and at the right.
		/// </summary>
		internal static void AddRegular(HCPath Path, HCRectangleD Box, int Sides, double Size) {
			double[] Corners = new double[Sides * 2];
			for (int i = 0; i < Sides; i++) {
				double Angle = Math.PI + i * 2 * Math.PI / Sides;
				Corners[i * 2] = 0.5 + 0.5 * Size * Math.Cos(Angle);
				Corners[i * 2 + 1] = 0.5 + 0.5 * Size * Math.Sin(Angle);
			}
			ItemPainter.AddPolygon(Path, Box, Corners);
		}
	}
}
