/*
 * A shape drawn as a pie segment.
 */

namespace Drarevex.Common.Animation {

	public class Segment : Shape {
	}
}
