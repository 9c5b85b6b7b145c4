/*
 * The arc a sprite moves along between two key frames when the first one bends its path: the
 * circle's centre and radius and the part of it that is travelled.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class CurveDetails {
		public HCPointD Center { get; set; }
		public double Radius { get; set; }
		/// <summary>
		/// Degrees where the arc starts and how far it runs (negative runs the other way).
		/// </summary>
		public double StartAngle { get; set; }
		public double SweepAngle { get; set; }

		/// <summary>
		/// The arc from (X1, Y1) to (X2, Y2) bent by Curve.
		/// </summary>
		public static CurveDetails GetCurve(double X1, double Y1, double X2, double Y2, double Curve) {
			throw new NotImplementedException();
		}
	}
}
