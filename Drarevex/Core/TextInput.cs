/*
 * The Windows Forms text box that the framework's inputs hold: Ctrl+A selects its whole text
 * before the key can run a command of the toolbar, and so does a triple click.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core {
	public class TextInput : TextBox {
		/// <summary>
		/// When the last double click was; a press soon after it is the third click.
		/// </summary>
		DateTime MyDoubleClick;

		protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData) {
			if (keyData == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)) {
				SelectAll();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if (e.Clicks == 2)
				MyDoubleClick = DateTime.Now;
			else if ((DateTime.Now - MyDoubleClick).TotalMilliseconds < System.Windows.Forms.SystemInformation.DoubleClickTime)
				SelectAll();
		}
	}
}
