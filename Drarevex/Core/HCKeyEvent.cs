/*
 * A key event: the key pressed or released, with its modifiers.
 */
using Drarevex.Core.Menus;

namespace Drarevex.Core {
	public class HCKeyEvent {
		public ShortcutKey Key { get; set; }
	}
}
