/*
 * A small movie made in the program (a text, a circle, a button and an image, each placed on
 * the stage and moved to a second key frame) is saved, and `Animator.exe ExportHTML <file>`
 * writes the page and its media into an ExportHTML folder beside the file, with no window. The
 * button's click script and the colours of its Color fill reach the page.
 */
using System.Diagnostics;
using System.IO;
using DalraNia;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class ExportHTMLTests {
		/// <summary>
		/// Opens the menu of the selected library item, as the menu key does, and chooses Add to
		/// timeline in it.
		/// </summary>
		static void AddToTimeline(LibraryViewer Library) {
			Library.RaiseMenu(Library.Selected);
			PopupMenu Menu = TheProgram.Field<PopupMenu>(Library, "MyMenu");
			Assert.Equal("AddToTimeline", Menu[0].Id);
			Menu[0].CreateItem().PerformClick();
		}

		[Fact]
		public void ExportWritesThePageAndItsMedia() {
			AnimatorForm Form = TheProgram.Form;
			LocalChange.Saved = true;
			ToolBar.Run("New");
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(Form, "MyAnimatorTab");
			LibraryViewer Library = TheProgram.Field<LibraryViewer>(Tab, "MyLibrary");
			Movie MyMovie = Tab.Movie;
			foreach (string Command in new[] { "AddText", "AddCircle", "AddButton" }) {
				ToolBar.Run(Command);
				AddToTimeline(Library);
			}
			HCImage Picture = new HCImage(40, 30);
			HCGraphics Graphics = HCGraphics.FromImage(Picture);
			Graphics.Clear(new HCColor(220, 40, 40));
			Graphics.Dispose();
			BitmapItem Image = MyMovie.Library.AddImage(Picture, null);
			GlobalChange.ChangeItem("Library");
			Library.Select(Image, true);
			AddToTimeline(Library);

			// Each sprite moves 50 right and 100 down by frame 20.
			Scene Scene = MyMovie.CurrentScene;
			int Sprites = 0;
			for (int l = 0; l < Scene.LayerCount; l++)
				for (int s = 0; s < Scene[l].Count; s++) {
					Sprite Sprite = Scene[l][s];
					Frame First = Sprite[0];
					Sprite.AddFrame(new Frame(Sprite) { Time = 20, X = First.X + 50, Y = First.Y + 100, ZoomX = First.ZoomX, ZoomY = First.ZoomY, Opacity = First.Opacity, Visible = true });
					Sprites++;
				}
			Assert.Equal(4, Sprites);
			((Button)MyMovie.Library["Button1"]).OnClick.Value = "document.title = 'ClickedGo';";
			MyMovie.OnClick.Value = "document.title = \"Clicked \\\"Movie\\\"\";";

			string Folder = Path.Combine(Path.GetTempPath(), "AnimatorExport" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			MyMovie.Filename = Path.Combine(Folder, "Small.hani");
			ToolBar.Run("Save");
			Assert.True(File.Exists(MyMovie.Filename));

			ProcessStartInfo Start = new ProcessStartInfo("mono", "\"" + Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Animator.exe") + "\" ExportHTML \"" + MyMovie.Filename + "\"");
			Start.UseShellExecute = false;
			Start.RedirectStandardOutput = true;
			Start.RedirectStandardError = true;
			using (Process Export = Process.Start(Start)) {
				Export.StandardOutput.ReadToEnd();
				string Errors = Export.StandardError.ReadToEnd();
				Assert.True(Export.WaitForExit(120000));
				Assert.True(Export.ExitCode == 0, Errors);
			}

			string Page = File.ReadAllText(Path.Combine(Folder, "ExportHTML", "Small.html"));
			string Media = Path.Combine(Folder, "ExportHTML", "Small_Media");
			Assert.Contains("<title>Small</title>", Page);
			Assert.Contains("var MF=\"Small_Media/\"", Page);
			foreach (string File in new[] { "Image1.png", "Button_Button1.png", "Vector_Circle1.png" }) {
				Assert.Contains(File, Page);
				Assert.True(System.IO.File.Exists(Path.Combine(Media, File)), File);
			}
			// Every picture the page's loader waits for is one the export wrote.
			System.Text.RegularExpressions.MatchCollection Loads = System.Text.RegularExpressions.Regex.Matches(Page, @"\(MF\+\\""([^\\""]+)\\"",true");
			Assert.NotEmpty(Loads);
			foreach (System.Text.RegularExpressions.Match Load in Loads)
				Assert.True(System.IO.File.Exists(Path.Combine(Media, Load.Groups[1].Value)), Load.Groups[1].Value);
			// The text is written into the page as text, and the sprites move 50 right and 100
			// down between the two key frames.
			Assert.Contains(">Text</td>", Page);
			Assert.Contains("+(Pos*50);NY=", Page);
			Assert.Contains("+(Pos*100);", Page);
			// The circle, the third sprite, is shown at its stage size, 100 by 100.
			Assert.Contains(",C0L0S2,NX,NY,100,100,", Page);
			// The button's press calls a function that holds its click script, and its rules at rest
			// and pressed carry the colours of its Color fill, with no other fill's look.
			Assert.Contains("(){document.title = 'ClickedGo';}", Page);
			// An escaped quote in the movie's click script stays escaped inside the page's string.
			Assert.Contains("document.title = \\\"Clicked \\\\\\\"Movie\\\\\\\"\\\";", Page);
			Assert.Contains("{pointer-events:auto;background-color:#337AB7;", Page);
			Assert.Contains("{pointer-events:auto;background-color:#204D74;", Page);
			Assert.DoesNotContain("gradient", Page);
		}
	}
}
