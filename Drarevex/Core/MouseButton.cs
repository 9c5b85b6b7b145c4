/*
 * Mouse button values to compare with HCMouseEvent.Button.
 */
namespace Drarevex.Core {
	public static class MouseButton {
		public const int Right = MouseButtons.Right;
	}
}
