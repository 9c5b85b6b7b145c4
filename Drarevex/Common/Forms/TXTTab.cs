/*
 * An editor tab for plain text. SetEvent loads the text that an owner keeps under one of its
 * events (or properties) into the editor, and edits are written back to that owner.
 */
using System;
using Drarevex.Common.Controls;

namespace Drarevex.Common.Forms {
	public class TXTTab : MultiTabControl {
		/// <summary>
		/// Shows the text held by NewOwner under NewEvent; NewOwnerName is the owner's name in the
		/// library. A later call with another owner or event replaces what the tab edits.
		/// </summary>
		public void SetEvent(Object NewOwner, String NewOwnerName, String NewEvent) {
			throw new NotImplementedException();
		}
	}
}
