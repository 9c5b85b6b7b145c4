/*
 * Vertical alignment of text or content within a box.
 */
namespace Drarevex.Core {
	public enum VAligns {
		Top,
		Center,
		Bottom
	}
}
