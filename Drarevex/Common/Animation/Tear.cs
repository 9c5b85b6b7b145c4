/*
 * A shape drawn as a tear drop.
 */

namespace Drarevex.Common.Animation {

	public class Tear : Shape {
	}
}
