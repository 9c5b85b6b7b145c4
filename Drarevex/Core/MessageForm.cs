/*
 * A modal message window with a title, an icon named by Art, a text and a set of buttons; it
 * returns the button pressed. Return presses the first button; closing the window answers
 * Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	/// <summary>
	/// Builds a fixed-size modal dialog anew on each call, shows it, and returns the pressed
	/// button's result. The shorter overloads fill in a null owner, a null icon or the OK buttons,
	/// and each passes to the five-argument Show. The layout is worked out by hand: an optional
	/// 32-pixel icon at the left, a wrapping label beside it, and a row of buttons right-aligned
	/// below the taller of the two. AddButton makes the first button added the accept button.
	/// </summary>
	public static class MessageForm {
		public static DialogResult Show(string Text, string Title) {
			return Show(null, Text, Title, null, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string Text, string Title, string Icon, MessageBoxButtons Buttons) {
			return Show(null, Text, Title, Icon, Buttons);
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Title, string Icon) {
			return Show(Owner, Text, Title, Icon, MessageBoxButtons.OK);
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Title, string Icon, MessageBoxButtons Buttons) {
			using (Form Dialog = new Form()) {
				Dialog.Text = Title;
				Dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				Dialog.MaximizeBox = false;
				Dialog.MinimizeBox = false;
				Dialog.ShowInTaskbar = false;
				// CenterParent needs an owner, so a dialog without one is centred on the screen.
				Dialog.StartPosition = Owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;

				int Gap = 12;
				int Left = Gap;
				if (Icon != null) {
					PictureBox Picture = new PictureBox();
					Picture.Image = ImageManager.Get(Icon).Bitmap;
					Picture.SizeMode = PictureBoxSizeMode.Zoom;
					Picture.Bounds = new Rectangle(Gap, Gap, 32, 32);
					Dialog.Controls.Add(Picture);
					Left += 32 + Gap;
				}
				Label Message = new Label();
				Message.Text = Text;
				Message.AutoSize = true;
				Message.UseMnemonic = false;
				// Width 480 caps the line length so long text wraps; height 0 leaves the height
				// unbounded.
				Message.MaximumSize = new Size(480, 0);
				Message.Location = new Point(Left, Gap);
				Dialog.Controls.Add(Message);
				// The size is measured with the same 480 cap, so TextSize matches what AutoSize
				// gives the label.
				Size TextSize = Message.GetPreferredSize(new Size(480, 0));

				FlowLayoutPanel Row = new FlowLayoutPanel();
				Row.FlowDirection = FlowDirection.LeftToRight;
				Row.AutoSize = true;
				Row.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				switch (Buttons) {
					case MessageBoxButtons.YesNo:
						AddButton(Dialog, Row, "Yes", System.Windows.Forms.DialogResult.Yes);
						AddButton(Dialog, Row, "No", System.Windows.Forms.DialogResult.No);
						break;
					case MessageBoxButtons.YesNoCancel:
						AddButton(Dialog, Row, "Yes", System.Windows.Forms.DialogResult.Yes);
						AddButton(Dialog, Row, "No", System.Windows.Forms.DialogResult.No);
						// Only YesNoCancel and OK get a cancel button, which Escape presses; YesNo
						// and AbortIgnore get none.
						Dialog.CancelButton = AddButton(Dialog, Row, "Cancel", System.Windows.Forms.DialogResult.Cancel);
						break;
					case MessageBoxButtons.AbortIgnore:
						AddButton(Dialog, Row, "Abort", System.Windows.Forms.DialogResult.Abort);
						AddButton(Dialog, Row, "Ignore", System.Windows.Forms.DialogResult.Ignore);
						break;
					default:
						Dialog.CancelButton = AddButton(Dialog, Row, "Ok", System.Windows.Forms.DialogResult.OK);
						break;
				}
				Dialog.Controls.Add(Row);
				Size RowSize = Row.GetPreferredSize(Size.Empty);

				// The buttons sit one gap below the taller of the text and the icon: text 50 high
				// with an icon gives 12 + 50 + 12 = 74.
				int Top = Gap + System.Math.Max(TextSize.Height, Icon == null ? 0 : 32) + Gap;
				// With an icon Left is 56, so 300-wide text gives 56 + 300 + 12 = 368; a 170-wide
				// row needs 194, so the width is 368.
				int Width = System.Math.Max(Left + TextSize.Width + Gap, RowSize.Width + Gap + Gap);
				// This right-aligns the row: 368 - 12 - 170 = 186.
				Row.Location = new Point(Width - Gap - RowSize.Width, Top);
				Dialog.ClientSize = new Size(Width, Top + RowSize.Height + Gap);
				return (DialogResult)Dialog.ShowDialog(Owner);
			}
		}

		/// <summary>
		/// Adds the button named by the text of Key, answering Result; the first one added is the
		/// one Return presses.
		/// </summary>
		static Button AddButton(Form Dialog, FlowLayoutPanel Row, string Key, System.Windows.Forms.DialogResult Result) {
			Button NewButton = new Button();
			NewButton.Text = Lang.Get(Key);
			NewButton.DialogResult = Result;
			Row.Controls.Add(NewButton);
			if (Dialog.AcceptButton == null)
				Dialog.AcceptButton = NewButton;
			return NewButton;
		}
	}
}
