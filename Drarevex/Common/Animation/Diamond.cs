/*
 * A shape drawn as a diamond.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Diamond : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			ItemPainter.AddPolygon(Path, Box, 0.5, 0, 1, 0.5, 0.5, 1, 0, 0.5);
		}
	}
}
