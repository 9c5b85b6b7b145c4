/*
 * A shape drawn as a right-angled triangle: its right angle at the bottom left.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class RightTriangle : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			ItemPainter.AddPolygon(Path, Box, 0, 0, 1, 1, 0, 1);
		}
	}
}
