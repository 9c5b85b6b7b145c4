/*
 * Draws the interface symbols (arrows, menu, dots ...) as paths that fill a rectangle.
 * Each symbol is drawn in the largest square centred in the rectangle, less a fifth of it around,
 * from points given from 0 to 1 across that square.
 */
using System;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public static class ArtSymbols {
		public static HCPath Get(Symbols Symbol, HCRectangle Bounds) {
			double Side = Math.Min(Bounds.Width, Bounds.Height) * 0.6;
			double Left = Bounds.Left + (Bounds.Width - Side) / 2;
			double Top = Bounds.Top + (Bounds.Height - Side) / 2;
			HCPath Path = new HCPath();
			switch (Symbol) {
				case Symbols.BlockArrow:
					AddShape(Path, Left, Top, Side, 0, .35, .55, .35, .55, .1, 1, .5, .55, .9, .55, .65, 0, .65);
					break;
				case Symbols.Dots:
					for (int i = 0; i < 3; i++) {
						Path.AddEllipse(Left + Side * (.04 + i * .35), Top + Side * .39, Side * .22, Side * .22);
					}
					break;
				case Symbols.More2:
					for (int i = 0; i < 3; i++) {
						Path.AddEllipse(Left + Side * .39, Top + Side * (.04 + i * .35), Side * .22, Side * .22);
					}
					break;
				case Symbols.Menu:
					for (int i = 0; i < 3; i++) {
						Path.AddRectangle(Left, Top + Side * (.1 + i * .32), Side, Side * .16);
					}
					break;
				case Symbols.LeftArrow:
					AddShape(Path, Left, Top, Side, .7, .05, .25, .5, .7, .95, .82, .83, .49, .5, .82, .17);
					break;
				case Symbols.RightArrow:
					AddShape(Path, Left, Top, Side, .3, .05, .75, .5, .3, .95, .18, .83, .51, .5, .18, .17);
					break;
				case Symbols.TriangleDown:
					AddShape(Path, Left, Top, Side, 0, .25, 1, .25, .5, .75);
					break;
				case Symbols.TriangleRight:
					AddShape(Path, Left, Top, Side, .25, 0, .75, .5, .25, 1);
					break;
				case Symbols.Repeat:
					// A ring open at the right, running clockwise from 30 to 300 degrees, with an
					// arrow head at its end pointing on round the circle.
					Path.StartFigure();
					Path.AddArc(Left + Side * .04, Top + Side * .04, Side * .92, Side * .92, 30, 270);
					Path.AddArc(Left + Side * .22, Top + Side * .22, Side * .56, Side * .56, 300, -270);
					Path.CloseFigure();
					AddShape(Path, Left, Top, Side,
						.5 + .56 * Math.Cos(Rad(300)), .5 + .56 * Math.Sin(Rad(300)),
						.5 + .37 * Math.Cos(Rad(345)), .5 + .37 * Math.Sin(Rad(345)),
						.5 + .18 * Math.Cos(Rad(300)), .5 + .18 * Math.Sin(Rad(300)));
					break;
			}
			return Path;
		}

		static double Rad(double Degrees) {
			return Degrees * Math.PI / 180;
		}

		/// <summary>
		/// Adds the closed shape through the points X1, Y1, X2, Y2 ... (0 to 1 across the square
		/// at Left, Top of size Side).
		/// </summary>
		static void AddShape(HCPath Path, double Left, double Top, double Side, params double[] Points) {
			Path.StartFigure();
			for (int i = 0; i < Points.Length; i += 2) {
				int Next = (i + 2) % Points.Length;
				Path.AddLine(Left + Points[i] * Side, Top + Points[i + 1] * Side, Left + Points[Next] * Side, Top + Points[Next + 1] * Side);
			}
			Path.CloseFigure();
		}
	}
}
