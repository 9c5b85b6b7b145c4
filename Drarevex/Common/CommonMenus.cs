/*
 * The standard menu entries that every program has (file, edit and settings commands). ToolBar.Add
 * turns one into an entry with its usual text, icon, shortcut and id (the name here).
 */
namespace Drarevex.Common {
	public enum CommonMenus {
		New,
		Open,
		Save,
		SaveAs,
		Preferences,
		Undo,
		Redo,
		SelectAll,
		SelectNone,
		Align,
		Cut,
		Copy,
		Paste,
		Duplicate,
		Delete,
		Rename,
		Transform,
		ProSettings
	}
}
