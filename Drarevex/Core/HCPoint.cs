/*
 * A point in whole pixels.
 */
namespace Drarevex.Core {
	public class HCPoint {
		public int X { get; set; }
		public int Y { get; set; }

		public HCPoint() {
		}

		public HCPoint(int NewX, int NewY) {
			X = NewX;
			Y = NewY;
		}
	}
}
