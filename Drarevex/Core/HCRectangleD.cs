/*
 * A rectangle with fractional position and size.
 */
namespace Drarevex.Core {
	public class HCRectangleD {
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }

		public HCRectangleD(double NewX, double NewY, double NewWidth, double NewHeight) {
			X = NewX;
			Y = NewY;
			Width = NewWidth;
			Height = NewHeight;
		}

		/// <summary>
		/// Left and Top only repeat X and Y; this class gives no Right or Bottom, so callers add
		/// Width and Height themselves.
		/// </summary>
		public double Left { get { return X; } }
		public double Top { get { return Y; } }
	}
}
