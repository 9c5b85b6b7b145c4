/*
 * A rectangle of the library.
 */

namespace Drarevex.Common.Animation {

	public class Box : LibraryItem {
	}
}
