/*
 * A labelled box for a whole number kept between Min and Max, with a help text. The typed number
 * is taken when Return is pressed or the box loses the focus; text that is no number, or a number
 * outside Min to Max, is refused and the box shows the value again (Escape does the same).
 * OnChanged reports a change made by the user, with the new value. A value set by code is not
 * checked against Min and Max.
 */
using System.Globalization;
using System.Windows.Forms;

namespace Drarevex.Core {
	public class PropertyInteger : PropertyInput {
		public event VObject OnChanged;

		int MyValue;
		TextInput MyBox = new TextInput();

		public PropertyInteger() {
			Max = int.MaxValue;
			MyBox.Text = "0";
			MyBox.KeyDown += new KeyEventHandler(MyBox_KeyDown);
			MyBox.Leave += new System.EventHandler(MyBox_Leave);
			Controls.Add(MyBox);
		}

		public int Value {
			get { return MyValue; }
			set {
				MyValue = value;
				MyBox.Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The smallest number the user may enter; 0 unless set.
		/// </summary>
		public int Min { get; set; }

		/// <summary>
		/// The largest number the user may enter; no limit unless set.
		/// </summary>
		public int Max { get; set; }

		/// <summary>
		/// Takes the typed number when it is valid, else shows the value again.
		/// </summary>
		void Apply() {
			int NewValue;
			if (!int.TryParse(MyBox.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out NewValue) || NewValue < Min || NewValue > Max) {
				MyBox.Text = MyValue.ToString(CultureInfo.InvariantCulture);
				return;
			}
			if (NewValue != MyValue) {
				Value = NewValue;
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
				MyBox.Text = MyValue.ToString(CultureInfo.InvariantCulture);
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
