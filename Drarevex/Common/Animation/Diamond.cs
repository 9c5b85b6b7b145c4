/*
 * A shape drawn as a diamond.
 */

namespace Drarevex.Common.Animation {

	public class Diamond : Shape {
	}
}
