/*
 * The lines of a drawing shape, closed or open, with its move, scale, rotation and flips. The
 * points always hold the shape as it shows: setting Move, ScalePoints, Rotate, FlipH or FlipV moves
 * the points by the change, so undoing a property puts the points back, and a saved shape reads back
 * with its properties first (no points yet) and then its points.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public abstract class DrawingRun : IDrawingShape {
		/// <summary>
		/// How near, in drawing units, a point must be to hit a line or an end.
		/// </summary>
		const double Near = 5;

		protected List<DrawingLine> Lines = new List<DrawingLine>();
		HCPoint MyMove = new HCPoint();
		float MyRotate;
		bool MyFlipH, MyFlipV;
		/// <summary>
		/// For a copy made with a drawing's copy, the shape first copied.
		/// </summary>
		DrawingRun Original;

		public DrawingLine this[int Index] {
			get { return Lines[Index]; }
		}

		public int Count {
			get { return Lines.Count; }
		}

		public HCPoint Move {
			get { return MyMove; }
			set {
				Transform(1, 0, 0, 1, value.X - MyMove.X, value.Y - MyMove.Y);
				MyMove = value;
			}
		}

		/// <summary>
		/// The size of the box around the points; setting it stretches the points from the box's
		/// top left corner.
		/// </summary>
		public HCSize ScalePoints {
			get {
				HCRectangleD Box = GetBounds();
				return new HCSize((int)Math.Round(Box.Width), (int)Math.Round(Box.Height));
			}
			set {
				HCRectangleD Box = GetBounds();
				double X = Box.Width > 0 ? Math.Max(1, value.Width) / Box.Width : 1;
				double Y = Box.Height > 0 ? Math.Max(1, value.Height) / Box.Height : 1;
				Transform(X, 0, 0, Y, Box.X - Box.X * X, Box.Y - Box.Y * Y);
			}
		}

		/// <summary>
		/// The turn in degrees, clockwise, about the middle of the box around the points.
		/// </summary>
		public float Rotate {
			get { return MyRotate; }
			set {
				double Turn = (value - MyRotate) * Math.PI / 180, Cos = Math.Cos(Turn), Sin = Math.Sin(Turn);
				HCPointD Middle = GetMiddle();
				Transform(Cos, -Sin, Sin, Cos, Middle.X - Cos * Middle.X + Sin * Middle.Y, Middle.Y - Sin * Middle.X - Cos * Middle.Y);
				MyRotate = value;
			}
		}

		public bool FlipH {
			get { return MyFlipH; }
			set {
				if (value != MyFlipH)
					Mirror(-1, 1);
				MyFlipH = value;
			}
		}

		public bool FlipV {
			get { return MyFlipV; }
			set {
				if (value != MyFlipV)
					Mirror(1, -1);
				MyFlipV = value;
			}
		}

		HCPointD GetMiddle() {
			HCRectangleD Box = GetBounds();
			return new HCPointD(Box.X + Box.Width / 2, Box.Y + Box.Height / 2);
		}

		/// <summary>
		/// Mirrors the points about the middle of their box.
		/// </summary>
		void Mirror(double X, double Y) {
			HCPointD Middle = GetMiddle();
			Transform(X, 0, 0, Y, Middle.X - X * Middle.X, Middle.Y - Y * Middle.Y);
		}

		/// <summary>
		/// Moves every point to (M11 X + M12 Y + DX, M21 X + M22 Y + DY), the bends with them.
		/// </summary>
		internal void Transform(double M11, double M12, double M21, double M22, double DX, double DY) {
			foreach (DrawingLine Line in Lines)
				Line.Transform(M11, M12, M21, M22, DX, DY);
		}

		public void Add(DrawingLine Line) {
			Lines.Add(Line);
		}

		/// <summary>
		/// Adds a straight line from A to B.
		/// </summary>
		public void Add(HCPoint A, HCPoint B) {
			Lines.Add(new DrawingLine(A, B, 0));
		}

		public void Remove(int Index) {
			Lines.RemoveAt(Index);
		}

		/// <summary>
		/// Splits the line at Index in two at its middle.
		/// </summary>
		public void AddPointToLine(int Index) {
			DrawingLine[] Halves = Lines[Index].Split();
			Lines[Index] = Halves[0];
			Lines.Insert(Index + 1, Halves[1]);
		}

		public abstract void Close();

		/// <summary>
		/// Returns the index of the first line at X, Y, or -1, and sets Grab to the part hit; ends
		/// count only when WithEnds is true, and before the line itself.
		/// </summary>
		public int Contains(int X, int Y, bool WithEnds, ref LineGrabs Grab) {
			for (int i = 0; i < Lines.Count; i++) {
				DrawingLine Line = Lines[i];
				if (WithEnds && Distance(X, Y, Line.A) <= Near) {
					Grab = LineGrabs.A;
					return i;
				}
				if (WithEnds && Distance(X, Y, Line.B) <= Near) {
					Grab = LineGrabs.B;
					return i;
				}
				List<HCPointD> Points = Line.GetPoints(16);
				for (int p = 1; p < Points.Count; p++)
					if (ToSegment(X, Y, Points[p - 1], Points[p]) <= Near) {
						Grab = LineGrabs.Line;
						return i;
					}
			}
			Grab = LineGrabs.Nothing;
			return -1;
		}

		static double Distance(double X, double Y, HCPointD P) {
			return Math.Sqrt((X - P.X) * (X - P.X) + (Y - P.Y) * (Y - P.Y));
		}

		/// <summary>
		/// The distance from X, Y to the segment from A to B.
		/// </summary>
		static double ToSegment(double X, double Y, HCPointD A, HCPointD B) {
			double DX = B.X - A.X, DY = B.Y - A.Y, Length = DX * DX + DY * DY;
			double T = Length == 0 ? 0 : Math.Max(0, Math.Min(1, ((X - A.X) * DX + (Y - A.Y) * DY) / Length));
			return Distance(X, Y, new HCPointD(A.X + T * DX, A.Y + T * DY));
		}

		protected abstract DrawingRun CreateEmpty();

		public IDrawingShape Duplicate() {
			DrawingRun Copy = CreateEmpty();
			foreach (DrawingLine Line in Lines)
				Copy.Lines.Add(Line.Duplicate());
			Copy.MyMove = new HCPoint(MyMove.X, MyMove.Y);
			Copy.MyRotate = MyRotate;
			Copy.MyFlipH = MyFlipH;
			Copy.MyFlipV = MyFlipV;
			return Copy;
		}

		/// <summary>
		/// Remembers Source, of which this is a Duplicate, and its lines, as the ones copied.
		/// </summary>
		internal void Keep(DrawingRun Source) {
			Original = Source.Original ?? Source;
			for (int i = 0; i < Lines.Count; i++)
				Lines[i].Original = Source.Lines[i].Original ?? Source.Lines[i];
		}

		/// <summary>
		/// Gives the shape copied the lines copied, with their points as they were then, and its
		/// move, turn and flips, and returns it.
		/// </summary>
		internal DrawingRun Restore() {
			Original.Lines = Lines.ConvertAll(Line => Line.Restore());
			Original.MyMove = MyMove;
			Original.MyRotate = MyRotate;
			Original.MyFlipH = MyFlipH;
			Original.MyFlipV = MyFlipV;
			return Original;
		}

		/// <summary>
		/// The box around the lines, arcs included; an empty box at 0, 0 for no lines.
		/// </summary>
		public HCRectangleD GetBounds() {
			if (Lines.Count == 0)
				return new HCRectangleD(0, 0, 0, 0);
			double Left = double.MaxValue, Top = double.MaxValue, Right = double.MinValue, Bottom = double.MinValue;
			foreach (DrawingLine Line in Lines)
				foreach (HCPointD P in Line.GetPoints(16)) {
					Left = Math.Min(Left, P.X);
					Top = Math.Min(Top, P.Y);
					Right = Math.Max(Right, P.X);
					Bottom = Math.Max(Bottom, P.Y);
				}
			return new HCRectangleD(Left, Top, Right - Left, Bottom - Top);
		}

		/// <summary>
		/// Merges two straight joined lines into one while their joint lies near the line that
		/// replaces them: within 0.25 units at Quality 100, up to 5 units at Quality 0.
		/// </summary>
		public void LightClean(int Quality) {
			double Off = 0.25 + (100 - Math.Max(0, Math.Min(100, Quality))) * 0.0475;
			for (int i = 0; i + 1 < Lines.Count; ) {
				DrawingLine First = Lines[i], Next = Lines[i + 1];
				if (First.Adjust == 0 && Next.Adjust == 0 && Distance(First.B.X, First.B.Y, Next.A) < 0.01 && ToSegment(First.B.X, First.B.Y, First.A, Next.B) <= Off) {
					First.B = Next.B;
					Lines.RemoveAt(i + 1);
				} else
					i++;
			}
		}

		/// <summary>
		/// Sets the start of line Index; the end of the line before it, where the two were joined,
		/// moves with it.
		/// </summary>
		public void SetA(int Index, HCPointD A) {
			DrawingLine Line = Lines[Index];
			int Before = Index > 0 ? Index - 1 : Lines.Count - 1;
			if (Before != Index && Distance(Lines[Before].B.X, Lines[Before].B.Y, Line.A) < 0.01)
				Lines[Before].B = new HCPointD(A.X, A.Y);
			Line.A = A;
		}

		/// <summary>
		/// Sets the end of line Index; the start of the line after it, where the two were joined,
		/// moves with it.
		/// </summary>
		public void SetB(int Index, HCPointD B) {
			DrawingLine Line = Lines[Index];
			int After = Index < Lines.Count - 1 ? Index + 1 : 0;
			if (After != Index && Distance(Lines[After].A.X, Lines[After].A.Y, Line.B) < 0.01)
				Lines[After].A = new HCPointD(B.X, B.Y);
			Line.B = B;
		}

		/// <summary>
		/// Drops the lines of no length.
		/// </summary>
		internal void Clean() {
			Lines.RemoveAll(Line => Distance(Line.A.X, Line.A.Y, Line.B) < 0.01);
		}

		internal void Refresh() {
			foreach (DrawingLine Line in Lines)
				Line.Refresh();
		}
	}
}
