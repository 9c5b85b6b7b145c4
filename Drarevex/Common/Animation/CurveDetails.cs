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
		/// The arc from (X1, Y1) to (X2, Y2) bent by Curve (-100 to 100): its middle lies off the
		/// middle of the straight way by Curve percent of half that way's length, to the left of
		/// the way (as drawn, y down) for a positive Curve; 100 is a half circle.
		/// </summary>
		public static CurveDetails GetCurve(double X1, double Y1, double X2, double Y2, double Curve) {
			double Half = Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1)) / 2;
			double Bulge = Math.Abs(Curve) / 100 * Half;
			double Radius = (Half * Half + Bulge * Bulge) / (2 * Bulge);
			// The unit normal on the side the arc bulges to; the centre lies the other way.
			double NormalX = (Y2 - Y1) / (2 * Half) * Math.Sign(Curve);
			double NormalY = (X1 - X2) / (2 * Half) * Math.Sign(Curve);
			HCPointD Center = new HCPointD((X1 + X2) / 2 - (Radius - Bulge) * NormalX, (Y1 + Y2) / 2 - (Radius - Bulge) * NormalY);
			double Start = Math.Atan2(Y1 - Center.Y, X1 - Center.X) * 180 / Math.PI;
			// The arc's middle is where the normal points from the centre: half the sweep away.
			double ToMiddle = Math.Atan2(NormalY, NormalX) * 180 / Math.PI - Start;
			ToMiddle -= 360 * Math.Round(ToMiddle / 360);
			return new CurveDetails { Center = Center, Radius = Radius, StartAngle = Start, SweepAngle = 2 * ToMiddle };
		}
	}
}
