/*
 * The base of the tabs that edit a text an owner keeps under one of its properties (ScriptTab,
 * CSSTab, XMLTab, TXTTab and HTMLTab): a text box in a fixed-width font over the whole tab.
 * SetEvent reads the property into it; each change is written back to the property at once, as
 * a new value of the property's kind (a string, or a Script, CSS, XMLSource or HTMLSource
 * holding the text), announced with GlobalChange and marked unsaved, so the text is saved with
 * the movie. The Edit menu's Undo, Redo, Cut, Copy, Paste, Select all, Select none, Indent and
 * Unindent act on the text, and the toolbar's search selects the next match.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Common.Controls;

namespace Drarevex.Common.Forms {
	public class SourceTab : MultiTabControl {
		protected RichTextBox MyBox = new RichTextBox();
		/// <summary>
		/// The owner whose property is edited; null while the text is being loaded.
		/// </summary>
		object MyOwner;
		PropertyInfo MyProperty;

		public SourceTab() {
			MyBox.Dock = DockStyle.Fill;
			MyBox.AcceptsTab = true;
			MyBox.WordWrap = false;
			MyBox.DetectUrls = false;
			MyBox.HideSelection = false;
			MyBox.ScrollBars = RichTextBoxScrollBars.Both;
			MyBox.Font = new Font(FontFamily.GenericMonospace, 10);
			MyBox.TextChanged += MyBox_TextChanged;
			// The tab is the focused control while its text box has the focus, so the toolbar
			// offers its keys to the tab and not to a control focused before.
			MyBox.GotFocus += delegate { Tools.ActiveControl = this; };
			Controls.Add(MyBox);
		}

		/// <summary>
		/// Shows the text held by NewOwner under NewEvent; NewOwnerName is the owner's name in the
		/// library. A later call with another owner or event replaces what the tab edits.
		/// </summary>
		public void SetEvent(Object NewOwner, String NewOwnerName, String NewEvent) {
			MyOwner = null;
			MyProperty = NewOwner.GetType().GetProperty(NewEvent);
			MyBox.Text = Convert.ToString(MyProperty.GetValue(NewOwner, null));
			MyBox.ClearUndo();
			MyOwner = NewOwner;
		}

		void MyBox_TextChanged(object Sender, EventArgs e) {
			if (MyOwner == null)
				return;
			object Value = MyBox.Text;
			if (MyProperty.PropertyType != typeof(string)) {
				Value = Activator.CreateInstance(MyProperty.PropertyType);
				MyProperty.PropertyType.GetProperty("Value").SetValue(Value, MyBox.Text, null);
			}
			MyProperty.SetValue(MyOwner, Value, null);
			LocalChange.Saved = false;
			GlobalChange.ChangeValue(MyOwner, MyProperty.Name);
		}

		public override void OnToolBarSelect(object Value1, string NewId) {
			switch (NewId) {
				case "Undo":
					MyBox.Undo();
					break;
				case "Redo":
					MyBox.Redo();
					break;
				case "Cut":
					MyBox.Cut();
					break;
				case "Copy":
					MyBox.Copy();
					break;
				case "Paste":
					MyBox.Paste(DataFormats.GetFormat(DataFormats.Text));
					break;
				case "SelectAll":
					MyBox.SelectAll();
					break;
				case "SelectNone":
					MyBox.SelectionLength = 0;
					break;
				case "Indent":
					ChangeLines(Line => "\t" + Line);
					break;
				case "Unindent":
					// One tab, or else up to four spaces, comes off the start of each line.
					ChangeLines(Line => Line.StartsWith("\t") ? Line.Substring(1) : Line.Substring(Math.Min(4, Line.Length - Line.TrimStart(' ').Length)));
					break;
			}
		}

		/// <summary>
		/// Puts Change(line) in place of each line that the selection touches, as one edit that
		/// Undo takes back, and selects the changed lines. A selection that ends at the start of a
		/// line leaves that line out.
		/// </summary>
		protected void ChangeLines(Func<string, string> Change) {
			string Text = MyBox.Text;
			int Start = MyBox.SelectionStart;
			int End = Start + MyBox.SelectedText.Length;
			if (End > Start && Text[End - 1] == '\n')
				End--;
			Start = Start == 0 ? 0 : Text.LastIndexOf('\n', Start - 1) + 1;
			End = Text.IndexOf('\n', End);
			if (End < 0)
				End = Text.Length;
			string[] Lines = Text.Substring(Start, End - Start).Split('\n');
			for (int i = 0; i < Lines.Length; i++)
				Lines[i] = Change(Lines[i]);
			string Changed = string.Join("\n", Lines);
			MyBox.Select(Start, End - Start);
			MyBox.SelectedText = Changed;
			MyBox.Select(Start, Changed.Length);
		}

		/// <summary>
		/// Selects the next match of Query (in any case) after the selection, starting again at
		/// the top after the last one; returns the number of matches in the text.
		/// </summary>
		public override int Search(string Query) {
			if (string.IsNullOrEmpty(Query))
				return 0;
			string Text = MyBox.Text;
			int Count = 0;
			for (int At = Text.IndexOf(Query, StringComparison.OrdinalIgnoreCase); At >= 0; At = Text.IndexOf(Query, At + Query.Length, StringComparison.OrdinalIgnoreCase))
				Count++;
			if (Count > 0) {
				int Next = Text.IndexOf(Query, MyBox.SelectionStart + MyBox.SelectedText.Length, StringComparison.OrdinalIgnoreCase);
				MyBox.Select(Next < 0 ? Text.IndexOf(Query, StringComparison.OrdinalIgnoreCase) : Next, Query.Length);
				MyBox.ScrollToCaret();
			}
			return Count;
		}
	}
}
