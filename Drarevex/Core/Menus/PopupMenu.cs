/*
 * The list of entries of a popup menu, shown by the host form's ShowPopup. Each Show builds a
 * Windows Forms context menu from the entries as they are then (hidden ones left out).
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Drarevex.Core.Menus {
	public class PopupMenu {
		List<HCMenuItem> MyItems = new List<HCMenuItem>();
		ContextMenuStrip MyStrip;

		public HCMenuItem this[int Index] {
			get { return MyItems[Index]; }
		}

		public int Count {
			get { return MyItems.Count; }
		}

		public void AddItem(HCMenuItem Item) {
			MyItems.Add(Item);
		}

		public void Clear() {
			MyItems.Clear();
		}

		/// <summary>
		/// Opens the menu at Location, in the client coordinates of Owner. The menu shown before
		/// is disposed first.
		/// </summary>
		internal void Show(HCControl Owner, HCPoint Location) {
			if (MyStrip != null)
				MyStrip.Dispose();
			MyStrip = new ContextMenuStrip();
			foreach (HCMenuItem Item in MyItems)
				MyStrip.Items.Add(Item.CreateItem());
			MyStrip.Show(Owner, new Point(Location.X, Location.Y));
		}
	}
}
