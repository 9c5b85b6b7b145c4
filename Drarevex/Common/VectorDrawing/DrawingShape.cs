/*
 * A closed shape of drawing lines: its last point joins its first, and a closed layer fills it.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingShape : DrawingRun {
		/// <summary>
		/// Ends the shape: a straight line joins its last point to its first when they are apart.
		/// </summary>
		public override void Close() {
			if (Lines.Count == 0)
				return;
			HCPointD First = Lines[0].A, Last = Lines[Lines.Count - 1].B;
			if (Math.Abs(First.X - Last.X) > 0.01 || Math.Abs(First.Y - Last.Y) > 0.01)
				Lines.Add(new DrawingLine(new HCPointD(Last.X, Last.Y), new HCPointD(First.X, First.Y), 0));
		}

		protected override DrawingRun CreateEmpty() {
			return new DrawingShape();
		}
	}
}
