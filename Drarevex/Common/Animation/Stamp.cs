/*
 * A shape drawn as a stamp with a jagged edge.
 */

namespace Drarevex.Common.Animation {

	public class Stamp : Shape {
	}
}
