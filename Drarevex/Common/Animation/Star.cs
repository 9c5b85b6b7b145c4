/*
 * A shape drawn as a star.
 */

namespace Drarevex.Common.Animation {

	public class Star : Shape {
	}
}
