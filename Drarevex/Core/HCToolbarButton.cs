/*
 * A button of the ToolBar. A Hold button stays pressed while HoldValue is true (a tool choice);
 * Gap puts a space after it; Pro marks an entry of the paid version. It is one entry of the
 * toolbar: it keeps the entry's id, texts, icon and keys, its place in the menus (ParentEntry),
 * and the Windows Forms items that show it: the menu item, the toolbar button (or the item in a
 * drop-down), the favourite button and the gap. Apply puts its state on those items; an entry
 * is shown and enabled only while the entries above it are.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;

namespace Drarevex.Core {
	public class HCToolbarButton : HCControl {
		bool MyHoldValue;
		bool MyGap;

		public bool Hold { get; set; }
		public bool HoldValue {
			get { return MyHoldValue; }
			set {
				MyHoldValue = value;
				Apply();
			}
		}
		public bool Gap {
			get { return MyGap; }
			set {
				MyGap = value;
				ToolBar.SetGap(this);
			}
		}
		public bool Pro { get; set; }

		internal string Id;
		internal string Caption;
		internal string HelpText;
		internal string IconName;
		internal ShortcutKey Key;
		internal ShortcutKey Key2;
		/// <summary>
		/// An address the toolbar opens itself instead of passing the id to the form.
		/// </summary>
		internal string Link;
		internal HCToolbarButton ParentEntry;
		/// <summary>
		/// The drop-down button whose list holds this entry's toolbar item.
		/// </summary>
		internal HCToolbarButton Drop;
		internal List<HCToolbarButton> Children = new List<HCToolbarButton>();
		internal bool Shown = true;
		internal bool Active = true;
		public bool Checked { get; internal set; }
		internal bool Checkable;
		internal bool Highlighted;
		internal ToolStripMenuItem MenuItem;
		internal ToolStripItem Button;
		internal ToolStripButton FavButton;
		internal ToolStripSeparator GapItem;

		internal bool IsShown {
			get { return Shown && (ParentEntry == null || ParentEntry.IsShown); }
		}

		internal bool IsActive {
			get { return Active && (ParentEntry == null || ParentEntry.IsActive); }
		}

		/// <summary>
		/// True when the entry, an entry above it or its drop-down belongs to the paid version.
		/// </summary>
		internal bool IsPro {
			get { return Pro || (ParentEntry != null && ParentEntry.IsPro) || (Drop != null && Drop.Pro); }
		}

		/// <summary>
		/// Puts the texts in the current language on the entry's items.
		/// </summary>
		internal void SetTexts() {
			// A control put on the toolbar has no text of its own.
			if (Caption == null)
				return;
			string Text = new LangText(Caption).Text;
			string Help = HelpText == null ? Text : new LangText(HelpText).Text;
			foreach (ToolStripItem Item in new ToolStripItem[] { MenuItem, Button, FavButton }) {
				if (Item != null) {
					Item.Text = Text;
					Item.ToolTipText = Help;
				}
			}
		}

		/// <summary>
		/// Shows the entry's state on its items, and that of the entries below it.
		/// </summary>
		internal void Apply() {
			bool Visible = IsShown;
			bool Enabled = IsActive;
			bool Pressed = Checked || MyHoldValue;
			foreach (ToolStripItem Item in new ToolStripItem[] { MenuItem, Button, FavButton, GapItem }) {
				if (Item != null) {
					Item.Available = Visible;
					Item.Enabled = Enabled;
					if (Item is ToolStripMenuItem)
						((ToolStripMenuItem)Item).Checked = Pressed;
					else if (Item is ToolStripButton)
						((ToolStripButton)Item).Checked = Pressed;
					if (!(Item is ToolStripControlHost))
						Item.BackColor = Highlighted ? ProfessionalColors.ButtonSelectedHighlight : Color.Empty;
				}
			}
			foreach (HCToolbarButton Child in Children)
				Child.Apply();
		}
	}
}
