/*
 * A shape drawn as a regular polygon.
 */

namespace Drarevex.Common.Animation {

	public class RegularShape : Shape {
	}
}
