/*
 * A vector drawing of the library, made in the drawing editor: layers of lines held by its
 * DrawingData; can be saved to a file. On the stage the box around all its shapes is stretched
 * over the sprite's box, each layer filled and outlined as one path.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drarevex.Common.Animation {

	public class Drawing : LibraryItem {
		public DrawingData DrawingData { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Drawing; }
		}

		public override object Value {
			get { return DrawingData; }
		}

		/// <summary>
		/// The size of the box around all shapes.
		/// </summary>
		public override HCSize DefaultSize {
			get {
				HCRectangleD Box = GetBounds();
				return Box == null ? new HCSize(100, 100) : new HCSize(Math.Max(1, (int)Math.Ceiling(Box.Width)), Math.Max(1, (int)Math.Ceiling(Box.Height)));
			}
		}

		internal override string Kind {
			get { return "Drawing"; }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		public override bool AllowSave {
			get { return true; }
		}

		public override bool AllowConvertToImage {
			get { return true; }
		}

		/// <summary>
		/// Saves the drawing as .hdrw or, by the file ending, as SVG.
		/// </summary>
		public void Save(string Filename) {
			if (System.IO.Path.GetExtension(Filename).ToLowerInvariant() == ".svg")
				DrawingFile.WriteSVG(new Shapes { DrawingData = DrawingData }, Filename);
			else
				DrawingFile.Write(DrawingData, Filename);
		}

		/// <summary>
		/// Each layer, first to last, as one path filled and outlined with the layer's fill and
		/// border, the box around all shapes stretched over Bounds.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			HCRectangleD All = GetBounds();
			if (All == null || All.Width <= 0 || All.Height <= 0)
				return;
			float ScaleX = (float)(Bounds.Width / All.Width), ScaleY = (float)(Bounds.Height / All.Height);
			Matrix Place = new Matrix();
			Place.Translate(Bounds.X, Bounds.Y);
			Place.Scale(ScaleX, ScaleY);
			Place.Translate((float)-All.X, (float)-All.Y);
			for (int i = 0; i < DrawingData.Count; i++) {
				DrawingLayer Layer = DrawingData[i];
				HCPath Path = GetLayerPath(Layer);
				Path.Path.Transform(Place);
				double Width = ItemPainter.HasBorder(Layer.BorderType, Layer.BorderWidth) ? Math.Max(1, Layer.BorderWidth * (ScaleX + ScaleY) / 2) : 0;
				HCBrush Fill = Layer.IsClosed ? ItemPainter.CreateFill(Layer.FillType, Layer.Color, Layer.GradientColor, Layer.GradientAngle.Value, Layer.GradientCenterX.Value, Layer.GradientCenterY.Value, Bounds) : null;
				ItemPainter.PaintPath(Graphics, Path, Fill, ItemPainter.CreateBorder(Layer.BorderType, Width, Layer.BorderColor));
			}
			Place.Dispose();
		}

		/// <summary>
		/// The shapes of the layer as one path in drawing units (their points already hold their
		/// move, scale, turn and flips); the shapes of a closed layer are closed.
		/// </summary>
		internal static HCPath GetLayerPath(DrawingLayer Layer) {
			HCPath Path = new HCPath();
			for (int s = 0; s < Layer.Count; s++) {
				IDrawingShape Shape = Layer[s];
				HCPath Figure = new HCPath();
				for (int l = 0; l < Shape.Count; l++) {
					DrawingLine Line = Shape[l];
					if (Line.Adjust == 0)
						Figure.AddLine(Line.A.X, Line.A.Y, Line.B.X, Line.B.Y);
					else
						Figure.AddArc(Line.GetArcBounds(), Line.GetStartAngle(), Line.GetSweepAngle());
				}
				if (Layer.IsClosed)
					Figure.CloseFigure();
				Path.Path.AddPath(Figure.Path, false);
			}
			return Path;
		}

		/// <summary>
		/// The box around all shapes of all layers, in drawing units; null for an empty drawing.
		/// </summary>
		internal HCRectangleD GetBounds() {
			if (DrawingData == null)
				return null;
			RectangleF? All = null;
			for (int i = 0; i < DrawingData.Count; i++) {
				HCPath Path = GetLayerPath(DrawingData[i]);
				if (Path.Path.PointCount == 0)
					continue;
				RectangleF Box = Path.Path.GetBounds();
				All = All == null ? Box : RectangleF.Union(All.Value, Box);
			}
			return All == null ? null : new HCRectangleD(All.Value.X, All.Value.Y, All.Value.Width, All.Value.Height);
		}
	}
}
