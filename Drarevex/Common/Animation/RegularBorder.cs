/*
 * A shape drawn as the border of a regular polygon: a hexagon with a hexagonal hole of\n * two thirds its size.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class RegularBorder : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			AddRegular(Path, Box, 6, 1);
			AddRegular(Path, Box, 6, 2 / 3.0);
		}
	}
}
