/*
 * A shape drawn as a part of a ring.
 */

namespace Drarevex.Common.Animation {

	public class DonutSegment : Shape {
	}
}
