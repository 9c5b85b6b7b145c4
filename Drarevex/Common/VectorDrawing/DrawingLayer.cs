/*
 * One layer of a vector drawing: a list of shapes painted as one path with one fill and one
 * border. A closed layer fills its shapes; an open one only outlines its strokes.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingLayer {
		public string Name { get; set; }
		public bool IsClosed { get; set; }
		/// <summary>
		/// True for the layer being edited.
		/// </summary>
		public bool Chosen { get; set; }
		public FillTypes FillType { get; set; }
		public HCColor Color { get; set; }
		public HCColor GradientColor { get; set; }
		public Degrees GradientAngle { get; set; } = new Degrees(0);
		public Easing GradientCenterX { get; set; } = new Easing(0);
		public Easing GradientCenterY { get; set; } = new Easing(0);
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }

		public IDrawingShape this[int Index] => throw new NotImplementedException();

		public int Count => throw new NotImplementedException();

		public void Add(IDrawingShape Shape) {
			throw new NotImplementedException();
		}

		public void Remove(int Index) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Works out the shapes' points and bounds again after an edit.
		/// </summary>
		public void Refresh() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// True when Layer is of the same kind (closed or open) as this one.
		/// </summary>
		public bool Match(DrawingLayer Layer) {
			throw new NotImplementedException();
		}

		public DrawingLayer Duplicate() {
			throw new NotImplementedException();
		}
	}
}
