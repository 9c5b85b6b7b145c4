/*
 * Mouse button values to compare with HCMouseEvent.Button.
 */
namespace Drarevex.Core {
	public static class HCMouseButtons {
		public const int Right = MouseButtons.Right;
	}
}
