/*
 * A shape drawn as a right-angled triangle.
 */

namespace Drarevex.Common.Animation {

	public class RightTriangle : Shape {
	}
}
