/*
 * The library's dialogs, the text editor tabs and dropped files: an SVG import asks
 * its quality, a shape becomes an image of the size asked, Swap puts the chosen item on a sprite,
 * a button's click script and a style sheet edited in their tabs come back when the saved movie is
 * dropped on the window, and the Edit menu's line commands and the search work on the text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.Forms;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Xunit;
using Button = Drarevex.Common.Animation.Button;
using MouseButtons = Drarevex.Core.MouseButtons;
using TextBox = System.Windows.Forms.TextBox;
using ToolBar = Drarevex.Core.ToolBar;
using DragDropEffects = System.Windows.Forms.DragDropEffects;

namespace Animator.Tests {
	[Collection("Program")]
	public class DialogsTests {
		static AnimatorTab Tab {
			get { return TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab"); }
		}

		/// <summary>
		/// Starts a new movie in the program's window.
		/// </summary>
		static void NewMovie() {
			Assert.NotNull(TheProgram.Form);
			LocalChange.Saved = true;
			ToolBar.Run("New");
		}

		/// <summary>
		/// Runs Start, during which the modal dialog T opens, and answers it with Answer once shown.
		/// </summary>
		static void Answer<T>(Action Start, Action<T> Answer) where T : Form {
			bool Done = false;
			Timer Clock = new Timer { Interval = 100 };
			Clock.Tick += (Sender, Args) => {
				T Window = Application.OpenForms.OfType<T>().FirstOrDefault(Item => Item.Visible);
				if (Window == null)
					return;
				Clock.Stop();
				try {
					Answer(Window);
					Done = true;
				} finally {
					if (!Done)
						Window.Close();
				}
			};
			Clock.Start();
			Start();
			Clock.Dispose();
			Assert.True(Done);
		}

		/// <summary>
		/// Right-clicks Row (a library row or a timeline sprite) and picks the entry Id of the menu
		/// that its owner keeps in the field MenuField.
		/// </summary>
		static void PickMenu(HCControl Row, HCControl Owner, string MenuField, string Id) {
			Row.OnMouseUp(new HCMouseEvent { X = 5, Y = 5, Button = new MouseButtons(MouseButtons.Right) });
			PopupMenu Menu = TheProgram.Field<PopupMenu>(Owner, MenuField);
			ContextMenuStrip Strip = TheProgram.Field<ContextMenuStrip>(Menu, "MyStrip");
			int Index = Enumerable.Range(0, Menu.Count).Single(I => Menu[I].Id == Id);
			Strip.Items[Index].PerformClick();
			Strip.Close();
		}

		static void Click(HCControl Row, int X) {
			HCMouseEvent Press = new HCMouseEvent { X = X, Y = 2, Button = new MouseButtons(MouseButtons.Left) };
			Row.OnMouseDown(Press);
			Row.OnMouseUp(Press);
		}

		static void TypeInto(Form Window, int Index, string Text) {
			TheProgram.Type(Window.Controls.OfType<PropertyInteger>().ElementAt(Index).Controls.OfType<TextBox>().Single(), Text);
		}

		static T Find<T>(Control Parent, Func<T, bool> Match) where T : Control {
			foreach (Control Child in Parent.Controls) {
				T Found = Child as T;
				if (Found == null || !Match(Found))
					Found = Find(Child, Match);
				if (Found != null)
					return Found;
			}
			return null;
		}

		/// <summary>
		/// Presses the Edit button of the property named Label in the property panel, for Owner
		/// named Name; returns the text box of the tab it opens.
		/// </summary>
		static RichTextBox EditText(object Owner, string Name, string Label) {
			Tab.SetPropertyObject(Owner, Name);
			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			PropertyButton Edit = Panel.Controls.OfType<PropertyButton>().Single(Row => Row.Visible && Row.Name.Text == Label);
			Click(Edit, Edit.Width - 4);
			return TheProgram.Tabs.CurrentControl.Controls.OfType<RichTextBox>().Single();
		}

		[Fact]
		public void SvgImportTakesTheQualityAsked() {
			NewMovie();
			string File = Path.Combine(Path.GetTempPath(), "Quality" + Guid.NewGuid().ToString("N") + ".svg");
			System.IO.File.WriteAllText(File, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\"><circle cx=\"50\" cy=\"50\" r=\"40\" fill=\"#3050ff\"/></svg>");
			int Quality = 0;
			Answer<ImportQualityForm>(() => TheProgram.Form.Import(new[] { File }), Window => {
				TypeInto(Window, 0, "40");
				Window.OnDialogButton("Ok");
				Quality = Window.NewQuality;
			});
			Assert.Equal(40, Quality);
			Assert.IsType<Shapes>(Tab.Movie.Library[Path.GetFileNameWithoutExtension(File)]);
		}

		[Fact]
		public void ShapeBecomesAnImageOfTheSizeAsked() {
			NewMovie();
			Tab.OnToolBarSelect(null, "AddStar");
			LibraryViewer Viewer = TheProgram.Field<LibraryViewer>(Tab, "MyLibrary");
			NestItem Row = Viewer.FindObject(Tab.Movie.Library[Tab.Movie.Library[0]]);
			// The new item's name is taken as it stands, as Return in its rename box does.
			TextBox Rename = Row.Controls.OfType<TextBox>().Single();
			TheProgram.Type(Rename, Rename.Text);
			Answer<ConvertToImageForm>(() => PickMenu(Row, Viewer, "MyMenu", "ConvertToImage"), Window => {
				TypeInto(Window, 0, "160");
				TypeInto(Window, 1, "90");
				Window.OnDialogButton("Ok");
			});
			HCImage Image = Tab.Movie.Library.Items.Values.OfType<BitmapItem>().Single().Bitmap;
			Assert.Equal(160, Image.Width);
			Assert.Equal(90, Image.Height);
		}

		[Fact]
		public void SwapPutsTheChosenItemOnTheSprite() {
			NewMovie();
			Tab.OnToolBarSelect(null, "AddStar");
			Tab.OnToolBarSelect(null, "AddDiamond");
			string Star = Tab.Movie.Library.Items.Keys.Single(Name => Tab.Movie.Library[Name] is Star);
			string Diamond = Tab.Movie.Library.Items.Keys.Single(Name => Name != Star);
			Layer Row = Tab.Movie.CurrentScene[0];
			Sprite Placed = new Sprite(Row) { ItemName = Star };
			Row.AddSprite(Placed);
			Placed.AddFrame(new Frame(Placed) { X = 100, Y = 100 });
			TheProgram.Field<TimelineScroll>(Tab, "MyScrollTimeLine").TimeLine.Refresh();
			TimelineSprite Line = Find<TimelineSprite>(Tab, Item => Item.Sprite == Placed);
			Answer<SwapForm>(() => PickMenu(Line, Line, "MySpriteMenu", "Swap"), Window => {
				LibraryChooser Chooser = TheProgram.Field<LibraryChooser>(Window, "MyChooser");
				Click(Chooser.FindObject(Tab.Movie.Library[Diamond]), 40);
			});
			Assert.Equal(Diamond, Placed.ItemName);
		}

		[Fact]
		public void SwapOffersSoundsOnlyForASound() {
			Library Items = new Library();
			Items.AddSound("Beep", new byte[0], null);
			string Box, Style;
			Items.AddBox(out Box);
			Items.AddCSSFile(out Style);
			Func<bool, string[]> Offered = IsSound => TheProgram.Field<LibraryChooser>(SwapForm.Create(Items, IsSound, false), "MyChooser").Controls.OfType<NestItem>().Select(Row => Row.Id).ToArray();
			Assert.Equal(new[] { "Beep" }, Offered(true));
			// A style sheet is no sprite's item.
			Assert.Equal(new[] { Box }, Offered(false));
		}

		[Fact]
		public void ScriptAndStyleSheetEditedInTheirTabsComeBackWhenTheSavedFileIsDropped() {
			NewMovie();
			string Go, Style;
			Button Go1 = Tab.Movie.Library.AddButton("Go", out Go);
			CSSFile Sheet = Tab.Movie.Library.AddCSSFile(out Style);
			EditText(Go1, Go, "On click").Text = "play();";
			Assert.IsType<ScriptTab>(TheProgram.Tabs.CurrentControl);
			Assert.Equal("play();", Go1.OnClick.Value);
			Assert.False(LocalChange.Saved);
			EditText(Sheet, Style, "CSS").Text = "h1 { margin: 0; }";
			Assert.IsType<CSSTab>(TheProgram.Tabs.CurrentControl);
			string File = Path.Combine(Path.GetTempPath(), "Texts" + Guid.NewGuid().ToString("N") + ".hani");
			Tab.Movie.Filename = File;
			ToolBar.Run("Save");

			ToolBar.Run("New");
			LocalChange.Saved = true;
			DragEventArgs Drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { File }), 0, 0, 0, DragDropEffects.Copy | DragDropEffects.Link, DragDropEffects.None);
			foreach (string Step in new[] { "OnDragEnter", "OnDragDrop" })
				typeof(Control).GetMethod(Step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TheProgram.Form, new object[] { Drop });
			Assert.Equal(DragDropEffects.Copy, Drop.Effect);
			Assert.Equal(File, Tab.Movie.Filename);
			Assert.Equal("play();", ((Button)Tab.Movie.Library[Go]).OnClick.Value);
			Assert.Equal("h1 { margin: 0; }", ((CSSFile)Tab.Movie.Library[Style]).CSS.Value);
		}

		[Fact]
		public void LineCommandsTakeTheSelectedLinesAndSearchGoesRound() {
			NewMovie();
			string Go;
			Button Go1 = Tab.Movie.Library.AddButton("Go", out Go);
			RichTextBox Box = EditText(Go1, Go, "On click");
			Box.Text = "a();\n      b();\nc();";
			// From inside the first line to the start of the third: the third is left out.
			Box.Select(2, 14);
			ToolBar.Run("Comment");
			Assert.Equal("//a();\n//      b();\nc();", Go1.OnClick.Value);
			ToolBar.Run("Uncomment");
			ToolBar.Run("Indent");
			Assert.Equal("\ta();\n\t      b();\nc();", Go1.OnClick.Value);
			// One tab comes off, or else four spaces at most.
			ToolBar.Run("Unindent");
			ToolBar.Run("Unindent");
			Assert.Equal("a();\n  b();\nc();", Go1.OnClick.Value);

			// The search starts after the selection and goes round to the top after the last match.
			Box.Select(0, 0);
			ToolBar.Search("C(");
			Assert.Equal(Box.Text.IndexOf("c("), Box.SelectionStart);
			ToolBar.Search("A(");
			Assert.Equal(0, Box.SelectionStart);
			Assert.Equal(3, TheProgram.Tabs.CurrentControl.Search("();"));
			// A Script menu entry puts a call of its function in place of the selection.
			Box.Select(0, 4);
			ToolBar.Run("~GotoAndPlay");
			Assert.Equal("GotoAndPlay()\n  b();\nc();", Go1.OnClick.Value);
		}
	}
}
