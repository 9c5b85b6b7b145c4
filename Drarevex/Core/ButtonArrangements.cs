/*
 * How a button lays out its icon and text.
 */
namespace Drarevex.Core {
	public enum ButtonArrangements {
		Icon
	}
}
