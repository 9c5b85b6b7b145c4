/*
 * A labelled folder path with a button that opens a folder picker, with a help text. A typed path
 * is taken when Return is pressed or the box loses the focus; a folder picked in the picker is
 * taken at once. OnChanged reports a change made by the user, with the new path.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public class PropertyFolder : PropertyInput {
		public event VObject OnChanged;

		string MyValue;
		TextInput MyBox = new TextInput();
		Button MyBrowse = new Button();

		public PropertyFolder() {
			MyBox.KeyDown += new KeyEventHandler(MyBox_KeyDown);
			MyBox.Leave += new System.EventHandler(MyBox_Leave);
			MyBrowse.Text = "...";
			MyBrowse.FlatStyle = FlatStyle.Flat;
			MyBrowse.Click += new System.EventHandler(MyBrowse_Click);
			Controls.Add(MyBox);
			Controls.Add(MyBrowse);
		}

		public string Value {
			get { return MyValue; }
			set {
				MyValue = value;
				MyBox.Text = value ?? "";
			}
		}

		void SetUserValue(string NewValue) {
			if (NewValue != (MyValue ?? "")) {
				Value = NewValue;
				if (OnChanged != null) {
					OnChanged(MyValue);
				}
			}
		}

		void MyBrowse_Click(object Sender, System.EventArgs e) {
			FolderBrowserDialog Dialog = new FolderBrowserDialog();
			Dialog.SelectedPath = MyValue ?? "";
			if (Dialog.ShowDialog(FindForm()) == System.Windows.Forms.DialogResult.OK) {
				SetUserValue(Dialog.SelectedPath);
			}
			Dialog.Dispose();
		}

		void MyBox_KeyDown(object Sender, KeyEventArgs e) {
			if (e.KeyCode == System.Windows.Forms.Keys.Return) {
				e.SuppressKeyPress = true;
				SetUserValue(MyBox.Text);
			} else if (e.KeyCode == System.Windows.Forms.Keys.Escape) {
				e.SuppressKeyPress = true;
				MyBox.Text = MyValue ?? "";
			}
		}

		void MyBox_Leave(object Sender, System.EventArgs e) {
			SetUserValue(MyBox.Text);
		}

		protected override void OnResize() {
			HCRectangle Input = InputBounds;
			PlaceInput(MyBox, new HCRectangle(Input.X, Input.Y, Input.Width - Input.Height, Input.Height));
			MyBrowse.SetBounds(Input.Right - Input.Height + 2, MyBox.Top, Input.Height - 2, MyBox.Height);
			MyBrowse.BackColor = MyBox.BackColor;
			MyBrowse.ForeColor = MyBox.ForeColor;
		}
	}
}
