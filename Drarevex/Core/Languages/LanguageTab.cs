/*
 * The tab for editing the translation of the interface texts; SetID shows the text of one key.
 * Each row holds a key, its English text and its text in the chosen language; the box below the
 * list edits the chosen row's text, and Return keeps it in the user's language file, which Lang
 * reads over the shipped table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Common.Controls;
using Drarevex.Core.Utilities;

namespace Drarevex.Core.Languages {
	public class LanguageTab : MultiTabControl {
		ListView MyList = new ListView();
		TextBox MyText = new TextBox();
		/// <summary>
		/// The row whose text the box edits.
		/// </summary>
		ListViewItem MyRow;

		public LanguageTab() {
			MyList.View = View.Details;
			MyList.FullRowSelect = true;
			MyList.HideSelection = false;
			MyList.MultiSelect = false;
			MyList.Columns.Add("Key", 200);
			MyList.Columns.Add(LanguageNames.English.ToString(), 300);
			MyList.Columns.Add(DrarevexSettings.Language.ToString(), 300);
			Dictionary<string, string> English = Lang.Read(LanguageNames.English, false);
			Dictionary<string, string> Chosen = Lang.Read(DrarevexSettings.Language, true);
			List<string> Keys = new List<string>(English.Keys);
			Keys.Sort(StringComparer.Ordinal);
			List<ListViewItem> Rows = new List<ListViewItem>();
			foreach (string Key in Keys)
				Rows.Add(new ListViewItem(new string[] { Key, English[Key], Chosen.ContainsKey(Key) ? Chosen[Key] : "" }) { Name = Key });
			MyList.Items.AddRange(Rows.ToArray());
			MyList.SelectedIndexChanged += delegate {
				if (MyList.SelectedItems.Count > 0)
					Choose(MyList.SelectedItems[0]);
			};
			MyText.KeyDown += MyText_KeyDown;
			Controls.Add(MyList);
			Controls.Add(MyText);
		}

		/// <summary>
		/// Return keeps the box's text as the chosen row's text.
		/// </summary>
		void MyText_KeyDown(object Sender, KeyEventArgs e) {
			if (e.KeyCode != System.Windows.Forms.Keys.Return || MyRow == null)
				return;
			MyRow.SubItems[2].Text = MyText.Text;
			Lang.Save(MyRow.Name, MyText.Text);
			e.SuppressKeyPress = true;
		}

		protected override void OnResize() {
			MyText.SetBounds(Art.Gap, Height - MyText.Height - Art.Gap, Width - Art.Gap * 2, MyText.Height);
			MyList.SetBounds(0, 0, Width, MyText.Top - Art.Gap);
			base.OnResize();
		}

		/// <summary>
		/// Shows the entry of the key.
		/// </summary>
		public void SetID(string Key) {
			Choose(MyList.Items[Key]);
			MyRow.Selected = true;
			MyRow.EnsureVisible();
			MyText.Focus();
		}

		void Choose(ListViewItem Row) {
			MyRow = Row;
			MyText.Text = Row.SubItems[2].Text;
		}
	}
}
