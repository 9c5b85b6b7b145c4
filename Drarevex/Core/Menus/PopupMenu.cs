/*
 * The list of entries of a popup menu, shown by the host form's ShowPopup.
 */
using System;

namespace Drarevex.Core.Menus {
	public class PopupMenu {
		public HCMenuItem this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int Count {
			get { throw new NotImplementedException(); }
		}

		public void AddItem(HCMenuItem Item) {
			throw new NotImplementedException();
		}

		public void Clear() {
			throw new NotImplementedException();
		}
	}
}
