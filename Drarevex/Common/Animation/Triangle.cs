/*
 * A shape drawn as a triangle: its point at the top middle.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Triangle : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			ItemPainter.AddPolygon(Path, Box, 0.5, 0, 1, 1, 0, 1);
		}
	}
}
