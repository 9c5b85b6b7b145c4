/*
 * One segment of a drawing shape, from A to B. Adjust bends it: zero is a straight line, any other
 * value an arc through the two ends, whose bounds and angles Refresh works out.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingLine {
		/// <summary>
		/// The height of the arc over its chord for each unit of Adjust: at 50 the arc is a quarter
		/// circle, so four lines of 50 around a square make a circle.
		/// </summary>
		const double Bend = 0.00414213562;

		public DrawingLine(HCPoint A, HCPoint B, int Adjust) {
			this.A = new HCPointD(A.X, A.Y);
			this.B = new HCPointD(B.X, B.Y);
			this.Adjust = Adjust;
		}

		internal DrawingLine(HCPointD A, HCPointD B, int Adjust) {
			this.A = A;
			this.B = B;
			this.Adjust = Adjust;
		}

		public HCPointD A { get; set; }
		public HCPointD B { get; set; }
		/// <summary>
		/// How far the middle of the line is pushed sideways, in percent of a bend where 50 is a
		/// quarter circle; 0 is straight, a negative value bends to the other side.
		/// </summary>
		public int Adjust { get; set; }

		double CenterX, CenterY, Radius, Start, Sweep;

		/// <summary>
		/// Works out the arc again after A, B or Adjust changed.
		/// </summary>
		public void Refresh() {
			double DX = B.X - A.X, DY = B.Y - A.Y;
			double Chord = Math.Sqrt(DX * DX + DY * DY);
			if (Adjust == 0 || Chord == 0) {
				CenterX = (A.X + B.X) / 2;
				CenterY = (A.Y + B.Y) / 2;
				Radius = Chord / 2;
				Start = Math.Atan2(A.Y - CenterY, A.X - CenterX) * 180 / Math.PI;
				Sweep = 0;
				return;
			}
			// The bulge is the middle of the arc, pushed along the normal (DY, -DX) of the chord.
			double Height = Chord * Adjust * Bend;
			double NX = DY / Chord, NY = -DX / Chord;
			double PX = (A.X + B.X) / 2 + NX * Height, PY = (A.Y + B.Y) / 2 + NY * Height;
			double H = Math.Abs(Height);
			Radius = (Chord * Chord / 4 + H * H) / (2 * H);
			CenterX = PX - NX * Math.Sign(Height) * Radius;
			CenterY = PY - NY * Math.Sign(Height) * Radius;
			Start = Angle(A.X, A.Y);
			double ToEnd = Turn(Angle(B.X, B.Y) - Start), ToBulge = Turn(Angle(PX, PY) - Start);
			Sweep = ToBulge < ToEnd ? ToEnd : ToEnd - 360;
		}

		double Angle(double X, double Y) {
			return Math.Atan2(Y - CenterY, X - CenterX) * 180 / Math.PI;
		}

		static double Turn(double Degrees) {
			return ((Degrees % 360) + 360) % 360;
		}

		/// <summary>
		/// The bounds of the circle the arc lies on.
		/// </summary>
		public HCRectangleD GetArcBounds() {
			Refresh();
			return new HCRectangleD(CenterX - Radius, CenterY - Radius, Radius * 2, Radius * 2);
		}

		public float GetStartAngle() {
			Refresh();
			return (float)Start;
		}

		public float GetSweepAngle() {
			Refresh();
			return (float)Sweep;
		}

		/// <summary>
		/// The line as points from A to B: its two ends, or Steps points along its arc.
		/// </summary>
		internal List<HCPointD> GetPoints(int Steps) {
			List<HCPointD> Points = new List<HCPointD>();
			if (Adjust == 0) {
				Points.Add(A);
				Points.Add(B);
				return Points;
			}
			Refresh();
			for (int i = 0; i <= Steps; i++) {
				double Now = (Start + Sweep * i / Steps) * Math.PI / 180;
				Points.Add(new HCPointD(CenterX + Radius * Math.Cos(Now), CenterY + Radius * Math.Sin(Now)));
			}
			return Points;
		}

		/// <summary>
		/// The two halves of the line, split at the middle of its arc.
		/// </summary>
		internal DrawingLine[] Split() {
			if (Adjust == 0) {
				HCPointD Middle = new HCPointD((A.X + B.X) / 2, (A.Y + B.Y) / 2);
				return new DrawingLine[] { new DrawingLine(A, Middle, 0), new DrawingLine(new HCPointD(Middle.X, Middle.Y), B, 0) };
			}
			Refresh();
			double Quarter = Math.Abs(Sweep) / 4 * Math.PI / 180;
			// Each half is an arc of half the sweep on the same circle.
			int Half = Math.Sign(Adjust) * (int)Math.Round((1 - Math.Cos(Quarter)) / (2 * Math.Sin(Quarter)) / Bend);
			HCPointD Bulge = GetPoints(2)[1];
			return new DrawingLine[] { new DrawingLine(A, Bulge, Half), new DrawingLine(new HCPointD(Bulge.X, Bulge.Y), B, Half) };
		}

		/// <summary>
		/// Moves both ends to (M11 X + M12 Y + DX, M21 X + M22 Y + DY); the bend follows, so the
		/// middle of the arc goes where the same move takes it.
		/// </summary>
		internal void Transform(double M11, double M12, double M21, double M22, double DX, double DY) {
			double CX = B.X - A.X, CY = B.Y - A.Y, Chord = Math.Sqrt(CX * CX + CY * CY);
			if (Adjust != 0 && Chord > 0) {
				double Height = Chord * Adjust * Bend, VX = CY / Chord * Height, VY = -CX / Chord * Height;
				double NewCX = M11 * CX + M12 * CY, NewCY = M21 * CX + M22 * CY, NewChord = Math.Sqrt(NewCX * NewCX + NewCY * NewCY);
				if (NewChord > 0) {
					double NewHeight = ((M11 * VX + M12 * VY) * NewCY - (M21 * VX + M22 * VY) * NewCX) / NewChord;
					Adjust = (int)Math.Round(NewHeight / (NewChord * Bend));
				}
			}
			A = new HCPointD(M11 * A.X + M12 * A.Y + DX, M21 * A.X + M22 * A.Y + DY);
			B = new HCPointD(M11 * B.X + M12 * B.Y + DX, M21 * B.X + M22 * B.Y + DY);
		}

		/// <summary>
		/// For a copy made with a drawing's copy, the line first copied.
		/// </summary>
		internal DrawingLine Original;

		/// <summary>
		/// Gives the line copied the ends and bend of this copy and returns it.
		/// </summary>
		internal DrawingLine Restore() {
			Original.A = new HCPointD(A.X, A.Y);
			Original.B = new HCPointD(B.X, B.Y);
			Original.Adjust = Adjust;
			return Original;
		}

		internal DrawingLine Duplicate() {
			return new DrawingLine(new HCPointD(A.X, A.Y), new HCPointD(B.X, B.Y), Adjust);
		}
	}
}
