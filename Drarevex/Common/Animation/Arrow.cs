/*
 * A shape drawn as an arrow.
 */

namespace Drarevex.Common.Animation {

	public class Arrow : Shape {
	}
}
