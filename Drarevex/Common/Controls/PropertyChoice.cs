/*
 * A labelled drop-down that picks one of a list of texts. Value is the key of the chosen text
 * (the text without its leading "~"); a Value written without the spaces of its text (as enum
 * names are) finds that text too. OnChanged reports a choice made by the user, with the new Value.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.Controls {
	public class PropertyChoice : PropertyInput {
		public event VObject OnChanged;

		LangText[] MyChoice = new LangText[0];
		string MyValue;
		bool MySort;
		bool MyShowName = true;
		/// <summary>
		/// The keys of the listed texts, in the order of the drop-down.
		/// </summary>
		List<string> Keys = new List<string>();
		ComboBox MyBox = new ComboBox();
		/// <summary>
		/// Set while the drop-down is changed by code, so only the user's choices are reported.
		/// </summary>
		bool Setting;

		public PropertyChoice() {
			MyBox.DropDownStyle = ComboBoxStyle.DropDownList;
			MyBox.FlatStyle = FlatStyle.Flat;
			MyBox.SelectedIndexChanged += new System.EventHandler(MyBox_SelectedIndexChanged);
			Controls.Add(MyBox);
		}

		public LangText[] Choice {
			get { return MyChoice; }
			set {
				MyChoice = value;
				Fill();
			}
		}

		public string Value {
			get { return MyValue; }
			set {
				MyValue = value;
				Setting = true;
				MyBox.SelectedIndex = FindKey(value);
				Setting = false;
			}
		}

		/// <summary>
		/// Lists the choices in alphabetical order of their shown texts.
		/// </summary>
		public bool Sort {
			get { return MySort; }
			set {
				MySort = value;
				Fill();
			}
		}

		/// <summary>
		/// When false only the drop-down is drawn, without the name in front of it.
		/// </summary>
		public bool ShowName {
			get { return MyShowName; }
			set {
				MyShowName = value;
				OnResize();
				Invalidate();
			}
		}

		protected override bool ShowsName {
			get { return MyShowName; }
		}

		static string KeyOf(LangText Text) {
			if (Text == null || Text.Value == null) {
				return "";
			}
			return Text.Value.StartsWith("~") ? Text.Value.Substring(1) : Text.Value;
		}

		int FindKey(string Key) {
			if (Key == null) {
				return -1;
			}
			int Index = Keys.IndexOf(Key);
			if (Index == -1) {
				Index = Keys.FindIndex(K => K.Replace(" ", "") == Key);
			}
			return Index;
		}

		/// <summary>
		/// Lists the choices again, in their own or alphabetical order, and shows the value.
		/// </summary>
		void Fill() {
			List<LangText> Texts = new List<LangText>(MyChoice);
			if (MySort) {
				Texts.Sort((A, B) => string.Compare(A.Text, B.Text, System.StringComparison.CurrentCulture));
			}
			Setting = true;
			Keys.Clear();
			MyBox.Items.Clear();
			foreach (LangText Text in Texts) {
				Keys.Add(KeyOf(Text));
				MyBox.Items.Add(Text.Text ?? "");
			}
			MyBox.SelectedIndex = FindKey(MyValue);
			Setting = false;
		}

		void MyBox_SelectedIndexChanged(object Sender, System.EventArgs e) {
			if (!Setting && MyBox.SelectedIndex >= 0 && Keys[MyBox.SelectedIndex] != MyValue) {
				MyValue = Keys[MyBox.SelectedIndex];
				if (OnChanged != null) {
					OnChanged(MyValue);
				}
			}
		}

		protected override void OnResize() {
			PlaceInput(MyBox, InputBounds);
		}
	}
}
