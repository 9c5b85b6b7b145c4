/*
 * A rectangle with rounded corners of the library.
 */

namespace Drarevex.Common.Animation {

	public class RoundBox : LibraryItem {
	}
}
