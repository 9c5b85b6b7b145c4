/*
 * A shape drawn as a triangle.
 */

namespace Drarevex.Common.Animation {

	public class Triangle : Shape {
	}
}
