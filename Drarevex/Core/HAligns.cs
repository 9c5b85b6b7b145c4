/*
 * Horizontal alignment of text or content within a box.
 */
namespace Drarevex.Core {
	public enum HAligns {
		Left,
		Right
	}
}
