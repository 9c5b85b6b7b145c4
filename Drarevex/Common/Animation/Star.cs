/*
 * A shape drawn as a star of five points.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Star : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			AddStar(Path, Box, 5, 0.382);
		}
	}
}
