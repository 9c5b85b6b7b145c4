/*
 * Traces a picture into a drawing: the picture is shrunk, its colours are cut down to a few levels
 * a channel, and each colour becomes a closed layer of that colour whose shapes are the outlines of
 * its areas (holes are outlines too; a layer fills by even and odd crossings). The biggest colour
 * is the first, bottom layer. Quality (0 to 100) sets the size, the colour levels and how closely
 * the outlines keep the pixel edges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	internal static class DrawingTracer {
		public static void Trace(DrawingData Data, string Filename, int Quality) {
			Quality = Math.Max(0, Math.Min(100, Quality));
			using (Bitmap Picture = new Bitmap(Filename)) {
				int Longest = 60 + Quality * 2;
				double Shrink = Math.Min(1, (double)Longest / Math.Max(Picture.Width, Picture.Height));
				int Width = Math.Max(1, (int)Math.Round(Picture.Width * Shrink)), Height = Math.Max(1, (int)Math.Round(Picture.Height * Shrink));
				double Back = (double)Picture.Width / Width;
				using (Bitmap Small = new Bitmap(Picture, Width, Height)) {
					int Levels = 2 + Quality / 25;
					int[] Keys = new int[Width * Height];
					Dictionary<int, long[]> Sums = new Dictionary<int, long[]>();
					for (int Y = 0; Y < Height; Y++)
						for (int X = 0; X < Width; X++) {
							Color C = Small.GetPixel(X, Y);
							int Key = -1;
							if (C.A >= 128) {
								Key = (Level(C.R, Levels) * Levels + Level(C.G, Levels)) * Levels + Level(C.B, Levels);
								long[] Sum;
								if (!Sums.TryGetValue(Key, out Sum))
									Sums.Add(Key, Sum = new long[4]);
								Sum[0] += C.R;
								Sum[1] += C.G;
								Sum[2] += C.B;
								Sum[3]++;
							}
							Keys[Y * Width + X] = Key;
						}
					int Smallest = 1 + (100 - Quality) / 20;
					foreach (KeyValuePair<int, long[]> Colour in Sums.OrderByDescending(Item => Item.Value[3])) {
						if (Colour.Value[3] < Smallest)
							continue;
						DrawingLayer Layer = new DrawingLayer();
						Layer.Name = Data.FindName(true);
						Layer.IsClosed = true;
						Layer.BorderType = BorderTypes.None;
						long Count = Colour.Value[3];
						Layer.Color = new HCColor((int)(Colour.Value[0] / Count), (int)(Colour.Value[1] / Count), (int)(Colour.Value[2] / Count));
						foreach (List<HCPoint> Loop in Outline(Keys, Width, Height, Colour.Key)) {
							if (Loop.Count < 4 || Math.Abs(Area(Loop)) < Smallest)
								continue;
							DrawingShape Shape = new DrawingShape();
							for (int i = 0; i < Loop.Count; i++) {
								HCPoint A = Loop[i], B = Loop[(i + 1) % Loop.Count];
								Shape.Add(new DrawingLine(new HCPointD(A.X * Back, A.Y * Back), new HCPointD(B.X * Back, B.Y * Back), 0));
							}
							Shape.LightClean(Quality);
							Layer.Add(Shape);
						}
						if (Layer.Count > 0)
							Data.Add(Layer);
					}
				}
			}
		}

		static int Level(int Value, int Levels) {
			return Math.Min(Levels - 1, Value * Levels / 256);
		}

		/// <summary>
		/// The outlines of the pixels of colour Key along their pixel edges, each a closed run of
		/// corner points where the direction turns: clockwise around an area, the other way round a
		/// hole.
		/// </summary>
		static List<List<HCPoint>> Outline(int[] Keys, int Width, int Height, int Key) {
			Func<int, int, bool> In = (X, Y) => X >= 0 && Y >= 0 && X < Width && Y < Height && Keys[Y * Width + X] == Key;
			// Each edge from a corner goes on to the next corner; corners are numbered Y * (Width + 1) + X.
			Dictionary<int, List<int>> Edges = new Dictionary<int, List<int>>();
			Action<int, int, int, int> AddEdge = (X1, Y1, X2, Y2) => {
				int From = Y1 * (Width + 1) + X1;
				List<int> To;
				if (!Edges.TryGetValue(From, out To))
					Edges.Add(From, To = new List<int>());
				To.Add(Y2 * (Width + 1) + X2);
			};
			for (int Y = 0; Y < Height; Y++)
				for (int X = 0; X < Width; X++) {
					if (!In(X, Y))
						continue;
					if (!In(X, Y - 1))
						AddEdge(X, Y, X + 1, Y);
					if (!In(X + 1, Y))
						AddEdge(X + 1, Y, X + 1, Y + 1);
					if (!In(X, Y + 1))
						AddEdge(X + 1, Y + 1, X, Y + 1);
					if (!In(X - 1, Y))
						AddEdge(X, Y + 1, X, Y);
				}
			List<List<HCPoint>> Loops = new List<List<HCPoint>>();
			foreach (int Start in Edges.Keys.ToList()) {
				while (Edges[Start].Count > 0) {
					List<HCPoint> Loop = new List<HCPoint>();
					int At = Start;
					while (Edges[At].Count > 0) {
						int Next = Edges[At][Edges[At].Count - 1];
						Edges[At].RemoveAt(Edges[At].Count - 1);
						HCPoint Corner = new HCPoint(At % (Width + 1), At / (Width + 1));
						// A corner in the middle of a straight run is left out.
						if (Loop.Count >= 2 && InLine(Loop[Loop.Count - 2], Loop[Loop.Count - 1], Corner))
							Loop[Loop.Count - 1] = Corner;
						else
							Loop.Add(Corner);
						At = Next;
					}
					if (Loop.Count >= 3 && InLine(Loop[Loop.Count - 2], Loop[Loop.Count - 1], Loop[0]))
						Loop.RemoveAt(Loop.Count - 1);
					Loops.Add(Loop);
				}
			}
			return Loops;
		}

		static bool InLine(HCPoint A, HCPoint B, HCPoint C) {
			return (B.X - A.X) * (C.Y - B.Y) - (B.Y - A.Y) * (C.X - B.X) == 0 && (B.X - A.X) * (C.X - B.X) + (B.Y - A.Y) * (C.Y - B.Y) > 0;
		}

		static double Area(List<HCPoint> Loop) {
			double Sum = 0;
			for (int i = 0; i < Loop.Count; i++) {
				HCPoint A = Loop[i], B = Loop[(i + 1) % Loop.Count];
				Sum += (double)A.X * B.Y - (double)B.X * A.Y;
			}
			return Sum / 2;
		}
	}
}
