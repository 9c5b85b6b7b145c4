/*
 * A tab that shows the program's help pages, read from an embedded help document and its images.
 * Links between pages are followed in the tab; a search link asks the main window to search.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Controls;

namespace Drarevex.Common.Help {
	public class HelpTab : MultiTabControl {
		/// <summary>
		/// HelpName names the resource that holds the help XML and ImagesName the resource folder of
		/// its images.
		/// </summary>
		public HelpTab(HCForm NewParent, String HelpName, String ImagesName) {
		}

		/// <summary>
		/// Asks the main window to search for the given text.
		/// </summary>
		public event VObjectString OnRequestSearch;
		/// <summary>
		/// Asks the main window to go to the next match of the current search.
		/// </summary>
		public event VObject OnNextSearch;

		/// <summary>
		/// Searches the help pages for Query and lists the pages found; returns their number.
		/// </summary>
		public override int Search(String Query) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the help page with the given name.
		/// </summary>
		public void ShowPage(String Name) {
			throw new NotImplementedException();
		}
	}
}
