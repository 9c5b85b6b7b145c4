/*
 * A shape drawn as a regular polygon: a hexagon.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class RegularShape : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			AddRegular(Path, Box, 6, 1);
		}
	}
}
