/*
 * One segment of a drawing shape, from A to B. Adjust bends it: zero is a straight line, any other
 * value an arc through the two ends, whose bounds and angles Refresh works out.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingLine {
		public DrawingLine(HCPoint A, HCPoint B, int Adjust) {
			this.A = new HCPointD(A.X, A.Y);
			this.B = new HCPointD(B.X, B.Y);
			this.Adjust = Adjust;
		}

		public HCPointD A { get; set; }
		public HCPointD B { get; set; }
		/// <summary>
		/// How far the middle of the line is pushed sideways, in drawing units; 0 is straight.
		/// </summary>
		public int Adjust { get; set; }

		/// <summary>
		/// Works out the arc again after A, B or Adjust changed.
		/// </summary>
		public void Refresh() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The bounds of the circle the arc lies on.
		/// </summary>
		public HCRectangleD GetArcBounds() {
			throw new NotImplementedException();
		}

		public float GetStartAngle() {
			throw new NotImplementedException();
		}

		public float GetSweepAngle() {
			throw new NotImplementedException();
		}
	}
}
