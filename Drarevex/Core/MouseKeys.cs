/*
 * Mouse button values for switching on HCMouseEvent.Button.
 */
namespace Drarevex.Core {
	public static class MouseKeys {
		public const int Right = MouseButtons.Right;
	}
}
