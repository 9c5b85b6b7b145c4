/*
 * A modal message window with a title, an icon named by Art, a text and a set of buttons; it
 * returns the button pressed.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class MessageForm {
		public static DialogResult Show(string Text, string Title) {
			throw new NotImplementedException();
		}

		public static DialogResult Show(string Text, string Title, string Icon, MessageBoxButtons Buttons) {
			throw new NotImplementedException();
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Title, string Icon) {
			throw new NotImplementedException();
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Title, string Icon, MessageBoxButtons Buttons) {
			throw new NotImplementedException();
		}
	}
}
