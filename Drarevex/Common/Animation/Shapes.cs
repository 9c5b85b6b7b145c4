/*
 * A drawing seen as a list of filled and outlined shapes, one per layer (all lines of a layer
 * make one path), as the HTML exporter writes them out (SVG or VML paths) and the image
 * converter renders them.
 */
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using System;
using System.Drawing.Drawing2D;

namespace Drarevex.Common.Animation {

	public class Shapes : Drawing {
		public int Count {
			get { return DrawingData == null ? 0 : DrawingData.Count; }
		}

		/// <summary>
		/// The box around all shapes.
		/// </summary>
		public HCRectangle AllBounds {
			get {
				HCRectangleD Box = GetBounds();
				if (Box == null)
					return new HCRectangle(0, 0, 0, 0);
				int Left = (int)Math.Floor(Box.X), Top = (int)Math.Floor(Box.Y);
				return new HCRectangle(Left, Top, (int)Math.Ceiling(Box.X + Box.Width) - Left, (int)Math.Ceiling(Box.Y + Box.Height) - Top);
			}
		}

		/// <summary>
		/// Whether any shape is filled with a gradient.
		/// </summary>
		public bool HasGradient {
			get {
				for (int i = 0; i < Count; i++)
					if (IsClosed(i) && (FillType(i) == FillTypes.Gradient || ItemPainter.IsRadial(FillType(i))))
						return true;
				return false;
			}
		}

		public bool IsClosed(int Index) {
			return DrawingData[Index].IsClosed;
		}

		public FillTypes FillType(int Index) {
			return DrawingData[Index].FillType;
		}

		public HCColor Color(int Index) {
			return DrawingData[Index].Color;
		}

		public HCColor GradientColor(int Index) {
			return DrawingData[Index].GradientColor;
		}

		public int GradientAngle(int Index) {
			return (int)Math.Round(DrawingData[Index].GradientAngle.Value);
		}

		public int GradientCenterX(int Index) {
			return (int)Math.Round(DrawingData[Index].GradientCenterX.Value);
		}

		public int GradientCenterY(int Index) {
			return (int)Math.Round(DrawingData[Index].GradientCenterY.Value);
		}

		public BorderTypes BorderType(int Index) {
			return DrawingData[Index].BorderType;
		}

		public int BorderWidth(int Index) {
			return DrawingData[Index].BorderWidth;
		}

		public HCColor BorderColor(int Index) {
			return DrawingData[Index].BorderColor;
		}

		public int GetMaxBorderWidth() {
			int Widest = 0;
			for (int i = 0; i < Count; i++)
				if (ItemPainter.HasBorder(BorderType(i), BorderWidth(i)))
					Widest = Math.Max(Widest, BorderWidth(i));
			return Widest;
		}

		/// <summary>
		/// The outline of shape Index as SVG path data, padded by Padding and with strokes scaled by Ratio.
		/// </summary>
		public string GetSVG(int Index, int Padding, double Ratio) {
			return ItemPainter.ToSVG(GetPlacedPath(Index, Padding, Ratio));
		}

		/// <summary>
		/// The outline of shape Index as VML path data.
		/// </summary>
		public string GetVML(int Index, int Padding, double Ratio) {
			return ItemPainter.ToVML(GetPlacedPath(Index, Padding, Ratio));
		}

		/// <summary>
		/// The layer's path with the top left of all shapes at Padding, scaled by Ratio.
		/// </summary>
		HCPath GetPlacedPath(int Index, int Padding, double Ratio) {
			HCRectangle All = AllBounds;
			HCPath Path = GetLayerPath(DrawingData[Index]);
			Matrix Place = new Matrix();
			Place.Translate(Padding, Padding);
			Place.Scale((float)Ratio, (float)Ratio);
			Place.Translate(-All.X, -All.Y);
			Path.Path.Transform(Place);
			Place.Dispose();
			return Path;
		}
	}
}
