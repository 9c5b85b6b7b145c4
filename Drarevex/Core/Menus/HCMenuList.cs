/*
 * The control that shows an open popup menu's entries. While it has the focus, key presses
 * move in the menu rather than run shortcuts.
 */
namespace Drarevex.Core.Menus {
	public class HCMenuList : HCControl {
	}
}
