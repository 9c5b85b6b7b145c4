/*
 * The program's toolbar and top menus. Entries are added once, under a top menu ("~TopFile") or
 * under another entry (".Id"), optionally into a drop-down group; each has an id that Run and
 * the host form's OnToolBarSelect receive, an icon, a help text and shortcut keys. Show, Enable,
 * SetCheck and Highlight change entries by id. It also holds the recent files list and the
 * search boxes (OnSearch asks the current page to search, OnShowSearch to show its own box).
 */
using System;
using Drarevex.Core.Menus;
using Drarevex.Common;

namespace Drarevex.Core {
	public static class ToolBar {
		/// <summary>
		/// Gets the search box and the query; returns the number of matches.
		/// </summary>
		public static event IntObjectString OnSearch;
		/// <summary>
		/// Gets the search box and its index.
		/// </summary>
		public static event VObjectInt OnShowSearch;

		/// <summary>
		/// Adds a standard entry under Parent.
		/// </summary>
		public static HCToolbarButton Add(CommonMenus Item, string Parent) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds an entry under Parent. InToolbar also shows it as a toolbar button; Pro marks an
		/// entry of the paid version.
		/// </summary>
		public static HCToolbarButton Add(string Text, string Id, string Help, string Icon, string Parent, ShortcutKey Key = null, bool InToolbar = true, bool Pro = false) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds an entry with a shortcut key and a second, alternative one.
		/// </summary>
		public static HCToolbarButton Add(string Text, string Id, string Help, string Icon, string Parent, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro = false) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds an entry under Parent in the menus and into the group Group, the drop-down button
		/// made by AddDrop(Group, ...), on the toolbar.
		/// </summary>
		public static HCToolbarButton Add(string Text, string Id, string Help, string Icon, string Parent, string Group, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro = false) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds a menu entry with a check mark.
		/// </summary>
		public static void AddCheckMenu(string Text, string Id, string Icon, string Parent, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the drop-down button Id, which shows the entries added with Group set to Id.
		/// </summary>
		public static HCToolbarButton AddDrop(string Id, string Help) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the list of recently opened files under Parent.
		/// </summary>
		public static void AddRecentList(string Parent) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the help menu entries.
		/// </summary>
		public static void AddAllHelp() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds a search box; there is one for text editors (true) and one for the other pages (false).
		/// </summary>
		public static void AddSearch(bool TextEditor) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Puts Control on the toolbar under the id Id.
		/// </summary>
		public static void AddControl(string Id, HCControl Control) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Sets the favourite entries (comma separated ids) shown first in the drop-down Id.
		/// </summary>
		public static void SetFavs(string Id, string Favs) {
			throw new NotImplementedException();
		}

		public static void Show(string Id, bool Visible) {
			throw new NotImplementedException();
		}

		public static void Enable(string Id, bool Enabled) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Sets the check mark of Id; Run says whether the entry's command is run as well.
		/// </summary>
		public static void SetCheck(string Id, bool Checked, bool Run) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Draws the entry Id highlighted (for example Save while there are unsaved changes).
		/// </summary>
		public static void Highlight(string Id, bool Highlighted) {
			throw new NotImplementedException();
		}

		public static void ShowControl(string Id, bool Visible) {
			throw new NotImplementedException();
		}

		public static void ShowSearch(bool TextEditor, bool Visible) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Puts Query into the search box and selects the next match.
		/// </summary>
		public static void Search(string Query) {
			throw new NotImplementedException();
		}

		public static void NextSearch() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Runs the entry Id as if it was clicked.
		/// </summary>
		public static void Run(string Id) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Runs the entry whose shortcut is keyData; returns true when there is one.
		/// </summary>
		public static bool RunShortcut(ShortcutKey keyData) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Rebuilds the recent files list from the settings.
		/// </summary>
		public static void UpdateRecent() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Redraws the toolbar after entries were shown, hidden or changed.
		/// </summary>
		public static void RefreshToolbar() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Lays the toolbar out again, even when its size did not change.
		/// </summary>
		public static void ForceResize() {
			throw new NotImplementedException();
		}
	}
}
