/*
 * Faults where a rule can break: a movie saved with Save As is listed as a usable
 * recent movie; a save that fails at the unsaved-changes prompt keeps the movie; the library
 * panel shows the items of a movie that is opened, and a file that cannot be read is reported;
 * an error that a handler of the window's thread lets escape is shown and saving is offered.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;
using Label = System.Windows.Forms.Label;
using ToolStripItem = System.Windows.Forms.ToolStripItem;
using DalraNia.Controls;
using Drarevex.Common.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Xunit;
using DialogResult = System.Windows.Forms.DialogResult;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	[Collection("Program")]
	public class FaultsTests {
		/// <summary>
		/// Runs Job while a timer answers each dialog that opens with Answer, until Job returns;
		/// gives the texts of the dialogs answered, in order.
		/// </summary>
		static string[] Answering(Action Job, Func<Form, bool> Answer) {
			var Answered = new System.Collections.Generic.List<Form>();
			var Texts = new System.Collections.Generic.List<string>();
			Timer Clock = new Timer { Interval = 100 };
			Clock.Tick += (Sender, Args) => {
				Form Dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(Item => Item.Visible && Item.Modal && !Answered.Contains(Item));
				if (Dialog == null)
					return;
				string Text = string.Join("\n", AllControls(Dialog).OfType<Label>().Select(Item => Item.Text));
				if (Answer(Dialog)) {
					Answered.Add(Dialog);
					Texts.Add(Text);
				}
			};
			Clock.Start();
			try {
				Job();
			} finally {
				Clock.Dispose();
			}
			return Texts.ToArray();
		}

		static Control[] AllControls(Control Parent) {
			return Parent.Controls.Cast<Control>().SelectMany(Child => new[] { Child }.Concat(AllControls(Child))).ToArray();
		}

		/// <summary>
		/// Presses the button of Dialog that answers Result.
		/// </summary>
		static bool Press(Form Dialog, DialogResult Result) {
			AllControls(Dialog).OfType<Button>().First(Item => Item.DialogResult == Result).PerformClick();
			return true;
		}

		[Fact]
		public void SaveAsListsTheSavedFileAsARecentMovie() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			string Filename = Path.Combine(Path.GetTempPath(), "SaveAsTest" + Guid.NewGuid().ToString("N") + ".hani");
			Answering(() => ToolBar.Run("SaveAs"), Dialog => {
				ComboBox Name = AllControls(Dialog).OfType<ComboBox>().FirstOrDefault(Item => Item.Text == Lang.Get("Untitled"));
				if (Name == null)
					return false;
				Name.Text = Filename;
				AllControls(Dialog).OfType<Button>().First(Item => Item.Text.Replace("&", "") == "Save").PerformClick();
				return true;
			});

			Assert.Equal(Filename, Tab.Movie.Filename);
			Assert.True(File.Exists(Filename));
			HCToolbarButton Recent = (HCToolbarButton)typeof(ToolBar).GetField("MyRecent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Assert.True(Recent.IsActive);
			Assert.Contains(Filename, Recent.MenuItem.DropDownItems.Cast<ToolStripItem>().Select(Item => (string)Item.Tag));
		}

		[Fact]
		public void FailedSaveAtThePromptKeepsTheMovie() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Tab.OnToolBarSelect(null, "AddText");
			Tab.Movie.Filename = Path.Combine(Path.GetTempPath(), "Missing" + Guid.NewGuid().ToString("N"), "Movie.hani");
			LocalChange.Saved = false;

			// The user answers Yes to saving; the save fails and its error is acknowledged.
			string[] Dialogs = Answering(() => ToolBar.Run("New"), Dialog => Press(Dialog, AllControls(Dialog).OfType<Button>().Any(Item => Item.DialogResult == DialogResult.Yes) ? DialogResult.Yes : DialogResult.OK));

			Assert.Equal(2, Dialogs.Length);
			Assert.Equal(1, Tab.Movie.Library.Count);
			Assert.False(LocalChange.Saved);
		}

		[Fact]
		public void OpenedMovieShowsItsItemsInTheLibraryPanel() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Tab.OnToolBarSelect(null, "AddText");
			string Filename = Path.Combine(Path.GetTempPath(), "LibraryTest" + Guid.NewGuid().ToString("N") + ".hani");
			Tab.Movie.Filename = Filename;
			ToolBar.Run("Save");
			ToolBar.Run("New");
			LocalChange.Saved = true;

			TheProgram.Form.OpenFiles(new[] { Filename });

			LibraryViewer Viewer = TheProgram.Field<LibraryViewer>(Tab, "MyLibrary");
			Assert.NotNull(Viewer.FindObject(Tab.Movie.Library[Tab.Movie.Library[0]]));

			// A file that cannot be read is reported.
			File.WriteAllText(Filename, "Not a movie");
			string[] Dialogs = Answering(() => TheProgram.Form.OpenFiles(new[] { Filename }), Dialog => Press(Dialog, DialogResult.OK));
			Assert.Single(Dialogs);
			Assert.StartsWith(Lang.Get("ErrorFile"), Dialogs[0]);
		}

		[Fact]
		public void HandlerErrorIsShownAndSavingOffered() {
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Application.ThreadException += ErrorForm.Show;
			try {
				string[] Dialogs = Answering(() => Application.OnThreadException(new InvalidOperationException("Broken")), Dialog => Press(Dialog, Dialog.Controls.OfType<Label>().Any(Item => Item.Text == "Broken") ? DialogResult.OK : DialogResult.No));

				Assert.Equal(new[] { "Broken", Lang.Get("SaveWarning") }, Dialogs);
			} finally {
				Application.ThreadException -= ErrorForm.Show;
			}
		}
	}
}
