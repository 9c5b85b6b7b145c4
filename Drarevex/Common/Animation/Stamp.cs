/*
 * A shape drawn as a stamp with a jagged edge: a round seal of 24 teeth.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Stamp : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			AddStar(Path, Box, 24, 0.86);
		}
	}
}
