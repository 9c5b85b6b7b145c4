/*
 * A row of tabs over a page area: each page is a MultiTabControl with a title and an icon, the
 * selected page is shown, and closable pages have a close button. OnClosing lets the owner keep
 * a page open; OnClosed and OnSelectedIndexChanged report the changes.
 */
using System;
using Drarevex.Core.Languages;
using Drarevex.Common.Controls;

namespace Drarevex.Core {
	public class HCTab : HCControl {
		/// <summary>
		/// Gets the page's control and id; returning false keeps the page open.
		/// </summary>
		public event BoolObjectString OnClosing;
		public event VObjectString OnClosed;
		public event VObject OnSelectedIndexChanged;

		public HCTabPage this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int Count {
			get { throw new NotImplementedException(); }
		}

		public int SelectedIndex {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The id of the selected page.
		/// </summary>
		public string SelectedId {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The control of the selected page, or null.
		/// </summary>
		public MultiTabControl CurrentControl {
			get { throw new NotImplementedException(); }
		}

		public HCTabPage AddPage(LangText Text, string Id, string Icon, bool Closable, MultiTabControl Control) {
			throw new NotImplementedException();
		}

		public void ClosePage(int Index) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The index of the first page with the id Id, or -1.
		/// </summary>
		public int FindIndex(string Id) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The index of the page with the title Text and the id Id, or -1.
		/// </summary>
		public int FindTitle(LangText Text, string Id) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects the page that shows Control.
		/// </summary>
		public void Show(MultiTabControl Control) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the selected page's control.
		/// </summary>
		public void SelectPage() {
			throw new NotImplementedException();
		}
	}
}
