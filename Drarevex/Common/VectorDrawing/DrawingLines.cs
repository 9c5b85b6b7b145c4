/*
 * An open run of drawing lines, as an open layer draws strokes: it is outlined, never filled.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingLines : IDrawingShape {
		public DrawingLine this[int Index] => throw new NotImplementedException();

		public int Count => throw new NotImplementedException();

		public HCPoint Move { get; set; } = new HCPoint();
		public HCSize ScalePoints { get; set; }
		public float Rotate { get; set; }
		public bool FlipH { get; set; }
		public bool FlipV { get; set; }

		public void Add(DrawingLine Line) {
			throw new NotImplementedException();
		}

		public void Add(HCPoint A, HCPoint B) {
			throw new NotImplementedException();
		}

		public void Remove(int Index) {
			throw new NotImplementedException();
		}

		public void AddPointToLine(int Index) {
			throw new NotImplementedException();
		}

		public void Close() {
			throw new NotImplementedException();
		}

		public int Contains(int X, int Y, bool WithEnds, ref LineGrabs Grab) {
			throw new NotImplementedException();
		}

		public IDrawingShape Duplicate() {
			throw new NotImplementedException();
		}

		public HCRectangleD GetBounds() {
			throw new NotImplementedException();
		}

		public void LightClean(int Quality) {
			throw new NotImplementedException();
		}

		public void SetA(int Index, HCPointD A) {
			throw new NotImplementedException();
		}

		public void SetB(int Index, HCPointD B) {
			throw new NotImplementedException();
		}
	}
}
