/*
 * One layer of a vector drawing: a list of shapes painted as one path with one fill and one
 * border. A closed layer fills its shapes; an open one only outlines its strokes. A new layer is
 * closed, filled with one colour and has no border.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingLayer {
		public string Name { get; set; }
		public bool IsClosed { get; set; } = true;
		/// <summary>
		/// True for the layer being edited.
		/// </summary>
		public bool Chosen { get; set; }
		[Editable(Requires = new string[] { "IsClosed" })]
		public FillTypes FillType { get; set; } = FillTypes.SingleColor;
		[Editable(AllowAlpha = true, Requires = new string[] { "IsClosed" }, RequiresValue = new string[] { "FillType", "!None" })]
		public HCColor Color { get; set; } = new HCColor(102, 153, 204);
		[Editable(AllowAlpha = true, Requires = new string[] { "IsClosed" }, RequiresValue = new string[] { "FillType", "!None", "FillType", "!SingleColor" })]
		public HCColor GradientColor { get; set; } = new HCColor(255, 255, 255);
		[Editable(Min = 0, Max = 360, Requires = new string[] { "IsClosed" }, RequiresValue = new string[] { "FillType", "Gradient" })]
		public Degrees GradientAngle { get; set; } = new Degrees(0);
		[Editable(Requires = new string[] { "IsClosed" }, RequiresValue = new string[] { "FillType", "RadialGradient" })]
		public Easing GradientCenterX { get; set; } = new Easing(0);
		[Editable(Requires = new string[] { "IsClosed" }, RequiresValue = new string[] { "FillType", "RadialGradient" })]
		public Easing GradientCenterY { get; set; } = new Easing(0);
		[Editable]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "BorderType", "!None" })]
		public int BorderWidth { get; set; } = 2;
		[Editable(AllowAlpha = true, RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderColor { get; set; } = new HCColor(0, 0, 0);

		List<IDrawingShape> Shapes = new List<IDrawingShape>();
		/// <summary>
		/// For a copy made with a drawing's copy, the layer first copied.
		/// </summary>
		DrawingLayer Original;

		public IDrawingShape this[int Index] {
			get { return Shapes[Index]; }
		}

		public int Count {
			get { return Shapes.Count; }
		}

		public void Add(IDrawingShape Shape) {
			Shapes.Add(Shape);
		}

		public void Remove(int Index) {
			Shapes.RemoveAt(Index);
		}

		/// <summary>
		/// Works out the shapes' points and bounds again after an edit.
		/// </summary>
		public void Refresh() {
			foreach (IDrawingShape Shape in Shapes)
				for (int i = 0; i < Shape.Count; i++)
					Shape[i].Refresh();
		}

		/// <summary>
		/// True when Layer is of the same kind (closed or open) as this one.
		/// </summary>
		public bool Match(DrawingLayer Layer) {
			return Layer.IsClosed == IsClosed;
		}

		public DrawingLayer Duplicate() {
			DrawingLayer Copy = (DrawingLayer)MemberwiseClone();
			Copy.Shapes = new List<IDrawingShape>();
			Copy.GradientAngle = new Degrees(GradientAngle.Value);
			Copy.GradientCenterX = new Easing(GradientCenterX.Value);
			Copy.GradientCenterY = new Easing(GradientCenterY.Value);
			foreach (IDrawingShape Shape in Shapes)
				Copy.Shapes.Add(Shape.Duplicate());
			return Copy;
		}

		/// <summary>
		/// A copy as Duplicate makes, that remembers the layer, shapes and lines it copies.
		/// </summary>
		internal DrawingLayer Copy() {
			DrawingLayer Copy = Duplicate();
			Copy.Original = Original ?? this;
			for (int i = 0; i < Shapes.Count; i++)
				((DrawingRun)Copy.Shapes[i]).Keep((DrawingRun)Shapes[i]);
			return Copy;
		}

		/// <summary>
		/// Gives the layer copied the shapes copied, as they were then, and returns it.
		/// </summary>
		internal DrawingLayer Restore() {
			Original.Shapes = Shapes.ConvertAll(Shape => (IDrawingShape)((DrawingRun)Shape).Restore());
			return Original;
		}

		/// <summary>
		/// Drops the lines of no length and the shapes left with no lines.
		/// </summary>
		internal void Clean() {
			foreach (IDrawingShape Shape in Shapes)
				((DrawingRun)Shape).Clean();
			Shapes.RemoveAll(Shape => Shape.Count == 0);
		}
	}
}
