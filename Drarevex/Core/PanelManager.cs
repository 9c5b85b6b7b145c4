/*
 * Splits an editor page into four EditPanels with movable dividers, and keeps the divider
 * positions in the settings under the manager's name.
 */
using System;

namespace Drarevex.Core {
	public class PanelManager : HCControl {
		/// <summary>
		/// Name keys the stored divider positions; null uses the default key.
		/// </summary>
		public PanelManager(string Name) {
		}

		/// <summary>
		/// Places the panels; the argument order gives each its place. A null panel leaves its
		/// place to the others.
		/// </summary>
		public void SetControls(EditPanel Panel1, EditPanel Panel2, EditPanel Panel3, EditPanel Panel4) {
			throw new NotImplementedException();
		}
	}
}
