/*
 * A point with fractional coordinates.
 */
namespace Drarevex.Core {
	public class HCPointD {
		public double X { get; set; }
		public double Y { get; set; }

		public HCPointD(double NewX, double NewY) {
			X = NewX;
			Y = NewY;
		}
	}
}
