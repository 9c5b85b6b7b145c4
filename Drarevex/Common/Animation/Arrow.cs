/*
 * A shape drawn as an arrow pointing right.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Arrow : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			ItemPainter.AddPolygon(Path, Box, 0, 0.3, 0.6, 0.3, 0.6, 0, 1, 0.5, 0.6, 1, 0.6, 0.7, 0, 0.7);
		}
	}
}
