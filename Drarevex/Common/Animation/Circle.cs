/*
 * A shape drawn as a circle or ellipse.
 */

namespace Drarevex.Common.Animation {

	public class Circle : Shape {
	}
}
