/*
 * An entry of a popup menu: a text, an id passed to the click handler, an icon, shortcut keys,
 * a check mark and optional sub-entries. Entries can be hidden without being removed. The
 * popup builds a Windows Forms menu item from it each time it opens, so changes to Visible and
 * Checked show at the next opening.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core.Languages;

namespace Drarevex.Core.Menus {
	public class HCMenuItem {
		string MyText;
		string MyIcon;
		VObjectString MyOnClick;
		ShortcutKey[] MyKeys;
		List<HCMenuItem> MyItems = new List<HCMenuItem>();

		/// <summary>
		/// Text is a text key ("~Name") or a plain text; OnClick gets the entry and Id when it is chosen.
		/// </summary>
		public HCMenuItem(string Text, string Id, string Icon, VObjectString OnClick, params ShortcutKey[] Keys) {
			this.Id = Id;
			MyText = Text;
			MyIcon = Icon;
			MyOnClick = OnClick;
			MyKeys = Keys;
		}

		public string Id { get; set; }
		public bool Visible { get; set; } = true;
		public bool Checked { get; set; }

		/// <summary>
		/// Adds a sub-entry; an entry with sub-entries opens a submenu.
		/// </summary>
		public void AddItem(HCMenuItem Item) {
			MyItems.Add(Item);
		}

		/// <summary>
		/// Removes all sub-entries.
		/// </summary>
		public void Clear() {
			MyItems.Clear();
		}

		/// <summary>
		/// The Windows Forms item showing this entry and its sub-entries as they are now. An entry
		/// without sub-entries calls OnClick with itself and its Id when it is clicked.
		/// </summary>
		internal ToolStripMenuItem CreateItem() {
			ToolStripMenuItem Item = new ToolStripMenuItem(new LangText(MyText).Text, ToolBar.GetImage(MyIcon));
			Item.Checked = Checked;
			Item.Available = Visible;
			if (MyKeys.Length > 0)
				Item.ShortcutKeyDisplayString = MyKeys[0].ToString();
			foreach (HCMenuItem Child in MyItems)
				Item.DropDownItems.Add(Child.CreateItem());
			if (MyItems.Count == 0)
				Item.Click += Item_Click;
			return Item;
		}

		void Item_Click(object Sender, EventArgs e) {
			MyOnClick(this, Id);
		}
	}
}
