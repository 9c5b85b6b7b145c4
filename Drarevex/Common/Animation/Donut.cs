/*
 * A shape drawn as a ring.
 */

namespace Drarevex.Common.Animation {

	public class Donut : Shape {
	}
}
