/*
 * A shape drawn as a plus sign, its arms a third of the box thick.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Plus : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			double A = 1 / 3.0, B = 2 / 3.0;
			ItemPainter.AddPolygon(Path, Box, A, 0, B, 0, B, A, 1, A, 1, B, B, B, B, 1, A, 1, A, B, 0, B, 0, A, A, A);
		}
	}
}
