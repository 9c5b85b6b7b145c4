/*
 * A shape drawn as the border of a regular polygon.
 */

namespace Drarevex.Common.Animation {

	public class RegularBorder : Shape {
	}
}
