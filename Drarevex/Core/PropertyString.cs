/*
 * A labelled one-line text box, with a help text; with Password set the text is hidden. The typed
 * text is taken when Return is pressed or the box loses the focus (Escape shows the value again).
 * OnChanged reports a change made by the user, with the new text.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public class PropertyString : PropertyInput {
		public event VObject OnChanged;

		string MyValue;
		TextInput MyBox = new TextInput();

		public PropertyString() {
			MyBox.KeyDown += new KeyEventHandler(MyBox_KeyDown);
			MyBox.Leave += new System.EventHandler(MyBox_Leave);
			Controls.Add(MyBox);
		}

		public string Value {
			get { return MyValue; }
			set {
				MyValue = value;
				MyBox.Text = value ?? "";
			}
		}

		public bool Password {
			get { return MyBox.PasswordChar != '\0'; }
			set { MyBox.PasswordChar = value ? '*' : '\0'; }
		}

		void Apply() {
			if (MyBox.Text != (MyValue ?? "")) {
				MyValue = MyBox.Text;
				if (OnChanged != null) {
					OnChanged(MyValue);
				}
			}
		}

		void MyBox_KeyDown(object Sender, KeyEventArgs e) {
			if (e.KeyCode == System.Windows.Forms.Keys.Return) {
				e.SuppressKeyPress = true;
				Apply();
			} else if (e.KeyCode == System.Windows.Forms.Keys.Escape) {
				e.SuppressKeyPress = true;
				MyBox.Text = MyValue ?? "";
			}
		}

		void MyBox_Leave(object Sender, System.EventArgs e) {
			Apply();
		}

		protected override void OnResize() {
			PlaceInput(MyBox, InputBounds);
		}
	}
}
