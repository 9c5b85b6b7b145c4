/*
 * Builds, at export time, the text of four script expressions for the left edge, top edge, width
 * and height of the part of the movie the page shows, all in movie units. The movie's own width
 * and height are written into the text as numbers. The page size stays symbolic through the names
 * GetVariableName returns for PageWidth and PageHeight, so the bounds follow the page each time
 * the script evaluates them. Scaled modes divide the page size by a scale factor. Unscaled modes
 * keep the page size and only shift the origin, so that the movie's natural-size box lands where
 * the mode pins it.
 */
using System;
using Drarevex.Common.Animation;

namespace DalraNia.Exporters
{
	internal partial class HTMLExporter
	{
		/// <summary>
		/// Returns one array for every setting, always ordered left, top, width, height. Each entry
		/// is script source rather than a number, so it only takes a value once the page evaluates
		/// it. A null movie throws when its Scale is read, and a setting matched by no case falls
		/// to default.
		/// </summary>
		private static string[] GetBoundsCalculations(Movie MyMovie)
		{
			// Holds the scale factor's text; every scaled case builds it before that case's
			// return, and the unscaled cases never read it.
			string popFactor = null; 
			switch (MyMovie.Scale)
			{
				// (PageWidth - W)/-2 equals (W - PageWidth)/2. For example, a movie 800 wide on a
				// page 1000 wide gives -100, so the view starts 100 units left of the movie and
				// the movie sits centred at natural size. A page narrower than the movie gives a
				// positive value, which crops both sides equally.
				case MovieScale.Custom:
					return new string[] { "(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/-2", "(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/-2", GetVariableName("PageWidth"), GetVariableName("PageHeight") };                                        
				// Gives the same four expressions as TopLeftCustom: the origin pinned at zero and
				// the visible size equal to the page size, with no scale factor.
				case MovieScale.Full:
					return new string[] { "0", "0", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.ShowAll:
					// Math.min picks the smaller of the two page-to-movie ratios, so the whole
					// movie fits and the spare room appears on one axis only.
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					// Centring puts the left edge at half the movie width minus half the visible
					// width. For example, an 800x600 movie on a 1600x900 page gives a factor of
					// min(2, 1.5) = 1.5. The visible width is then 1066.67, the left edge 400 -
					// 533.33 = -133.33, the visible height 600 and the top 0. The movie halves are
					// divided in C# before the text is joined, because / binds tighter than +.
					return new string[] { "(" + (MyMovie.Width / 2) + "-(" + GetVariableName("PageWidth")  + "/(2*" + popFactor + ")))", "(" + (MyMovie.Height / 2) + "-(" + GetVariableName("PageHeight") + "/(2*" + popFactor + ")))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllTopLeft:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					// With the origin at zero, all the spare room falls to the right or below the
					// movie.
					return new string[] { "0", "0", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllTop:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width / 2 + "-(" + GetVariableName("PageWidth") + "/(2*" + popFactor + ")))", "0", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllTopRight:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					// The left edge is the movie width minus the visible width, so the view's
					// right edge meets the movie's right edge. In the example above this gives 800
					// - 1066.67 = -266.67.
					return new string[] { "(" + MyMovie.Width + "-(" + GetVariableName("PageWidth") + "/" + popFactor + "))", "0", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllLeft:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "0", "(" + MyMovie.Height / 2 + "-(" + GetVariableName("PageHeight") + "/(2*" + popFactor + ")))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllBottomLeft:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					// The same rule on the vertical axis makes the view's bottom edge meet the
					// movie's bottom edge.
					return new string[] { "0", "(" + MyMovie.Height + "-(" + GetVariableName("PageHeight") + "/" + popFactor + "))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllBottom:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width / 2 + "-(" + GetVariableName("PageWidth") + "/(2*" + popFactor + ")))", "(" + MyMovie.Height + "-(" + GetVariableName("PageHeight") + "/" + popFactor + "))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllBottomRight:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width + "-(" + GetVariableName("PageWidth") + "/" + popFactor + "))", "(" + MyMovie.Height + "-(" + GetVariableName("PageHeight") + "/" + popFactor + "))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.ShowAllRight:
					popFactor = "Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width + "-(" + GetVariableName("PageWidth") + "/" + popFactor + "))", "(" + MyMovie.Height / 2 + "-(" + GetVariableName("PageHeight") + "/(2*" + popFactor + ")))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.Fill:
					// Math.max picks the larger ratio, so the page is always covered and the
					// overflow is cropped. For example, an 800x600 movie on a 1600x900 page gives
					// a factor of 2 and a visible area of 800x450. Centring then puts the top at
					// 300 - 225 = 75, which crops 75 units from both the top and the bottom.
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width / 2 + "-(" + GetVariableName("PageWidth") + "/(2*" + popFactor + ")))", "(" + MyMovie.Height / 2 + "-(" + GetVariableName("PageHeight") + "/(2*" + popFactor + ")))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillTopLeft:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					// With the origin fixed at zero, all the cropping falls on the right and
					// bottom edges.
					return new string[] { "0", "0", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillTop:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width / 2 + "-(" + GetVariableName("PageWidth") + "/(2*" + popFactor + ")))", "0", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillTopRight:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width + "-(" + GetVariableName("PageWidth") + "/" + popFactor + "))", "0", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillLeft:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "0", "(" + MyMovie.Height / 2 + "-(" + GetVariableName("PageHeight") + "/(2*" + popFactor + ")))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillBottomLeft:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "0", "(" + MyMovie.Height + "-(" + GetVariableName("PageHeight") + "/" + popFactor + "))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillBottom:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width / 2 + "-(" + GetVariableName("PageWidth") + "/(2*" + popFactor + ")))", "(" + MyMovie.Height + "-(" + GetVariableName("PageHeight") + "/" + popFactor + "))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillBottomRight:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width + "-(" + GetVariableName("PageWidth") + "/" + popFactor + "))", "(" + MyMovie.Height + "-(" + GetVariableName("PageHeight") + "/" + popFactor + "))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.FillRight:
					popFactor = "Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ")";
					return new string[] { "(" + MyMovie.Width + "-(" + GetVariableName("PageWidth") + "/" + popFactor + "))", "(" + MyMovie.Height / 2 + "-(" + GetVariableName("PageHeight") + "/(2*" + popFactor + ")))", GetVariableName("PageWidth") + "/" + popFactor, GetVariableName("PageHeight") + "/" + popFactor };
				case MovieScale.TopLeftCustom:
					return new string[] { "0", "0", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.TopCustom:
					// Like Custom but with the top pinned at zero, so only the horizontal position
					// centres.
					return new string[] { "(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/-2", "0", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.TopRightCustom:
					// Dividing by -1 rather than -2 gives W - PageWidth. This moves the whole
					// difference to the left, so the movie's right edge meets the page's right
					// edge at natural size.
					return new string[] { "(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/-1", "0", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.RightCenterCustom:
					return new string[] { "(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/-1", "(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/-2", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.BottomRightCustom:
					// Both axes use -1, which pins the movie to the bottom-right corner without
					// scaling.
					return new string[] { "(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/-1", "(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/-1", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.BottomCenterCustom:
					return new string[] { "(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/-2", "(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/-1", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.BottomLeftCustom:
					// Left stays at zero while the vertical offset takes the whole height
					// difference, which pins the movie to the bottom-left corner.
					return new string[] { "0", "(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/-1", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				case MovieScale.LeftCenterCustom:
					return new string[] { "0", "(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/-2", GetVariableName("PageWidth"), GetVariableName("PageHeight") };
				default:
					// The bounds never depend on the page here: the view is the movie's own box
					// from the origin. Its width and height are converted to text only so that
					// they fit the string array.
					return new string[] { "0", "0", MyMovie.Width.ToString(), MyMovie.Height.ToString() };
			}
		}
    }
}
