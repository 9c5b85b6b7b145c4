/*
 * A rectangle in whole pixels: its top-left corner and its size.
 */
namespace Drarevex.Core {
	public class HCRectangle {
		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public HCRectangle() {
		}

		public HCRectangle(int NewX, int NewY, int NewWidth, int NewHeight) {
			X = NewX;
			Y = NewY;
			Width = NewWidth;
			Height = NewHeight;
		}

		public int Left { get { return X; } }
		public int Top { get { return Y; } }
		/// <summary>
		/// Right and Bottom lie one past the last pixel: X 10 with Width 5 gives Right 15, so the
		/// rectangle covers pixels 10 to 14.
		/// </summary>
		public int Right { get { return X + Width; } }
		public int Bottom { get { return Y + Height; } }
		public HCSize Size { get { return new HCSize(Width, Height); } }

		public bool Contains(HCPoint Point) {
			// A point on Right or Bottom falls outside, since those edges are exclusive.
			return Point.X >= X && Point.X < Right && Point.Y >= Y && Point.Y < Bottom;
		}

		public bool Contains(HCRectangle Rectangle) {
			// An inner rectangle whose edges touch this one's still counts as contained.
			return Rectangle.X >= X && Rectangle.Right <= Right && Rectangle.Y >= Y && Rectangle.Bottom <= Bottom;
		}

		public bool IntersectsWith(HCRectangle Rectangle) {
			// Rectangles that only share an edge do not intersect: Right 15 against X 15 gives 15
			// < 15, false.
			return Rectangle.X < Right && X < Rectangle.Right && Rectangle.Y < Bottom && Y < Rectangle.Bottom;
		}
	}
}
