/*
 * An entry of a popup menu: a text, an id passed to the click handler, an icon, shortcut keys,
 * a check mark and optional sub-entries. Entries can be hidden without being removed.
 */
using System;

namespace Drarevex.Core.Menus {
	public class HCMenuItem {
		/// <summary>
		/// Text is a text key ("~Name") or a plain text; OnClick gets the entry and Id when it is chosen.
		/// </summary>
		public HCMenuItem(string Text, string Id, string Icon, VObjectString OnClick, params ShortcutKey[] Keys) {
			this.Id = Id;
		}

		public string Id { get; set; }
		public bool Visible { get; set; } = true;
		public bool Checked { get; set; }

		/// <summary>
		/// Adds a sub-entry; an entry with sub-entries opens a submenu.
		/// </summary>
		public void AddItem(HCMenuItem Item) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Removes all sub-entries.
		/// </summary>
		public void Clear() {
			throw new NotImplementedException();
		}
	}
}
