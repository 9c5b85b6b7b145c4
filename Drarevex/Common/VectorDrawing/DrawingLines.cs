/*
 * An open run of drawing lines, as an open layer draws strokes: it is outlined, never filled.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingLines : DrawingRun {
		/// <summary>
		/// Ends the run; an open run stays open, its ends not joined.
		/// </summary>
		public override void Close() {
		}

		protected override DrawingRun CreateEmpty() {
			return new DrawingLines();
		}
	}
}
