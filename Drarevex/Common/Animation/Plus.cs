/*
 * A shape drawn as a plus sign.
 */

namespace Drarevex.Common.Animation {

	public class Plus : Shape {
	}
}
