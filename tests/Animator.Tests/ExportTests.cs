/*
 * The Export dialog writes an animated GIF that a reader takes frame by frame, each frame a
 * twelfth of a second long, refuses an empty output folder and a reversed range with its own
 * messages, and keeps the widget tab closed in the free version; behind the licence check (set
 * paid here, among the tests alone) it writes a widget zip holding the page and its media. The
 * loader's settings reach the exported page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using DalraNia.Controls;
using DalraNia.Exporters;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.ZipLib.Zip;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Xunit;
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;
using Label = System.Windows.Forms.Label;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	[Collection("Program")]
	public class ExportTests {
		/// <summary>
		/// A new 400 by 300 movie of two scenes of ten frames; in each a red box, 100 wide, moves
		/// from (100, 100) at frame 0 to (300, 100) at frame 9, and a text box in the web font Lobster
		/// stands still.
		/// </summary>
		static Movie MakeMovie() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Movie MyMovie = Tab.Movie;
			MyMovie.Width = 400;
			MyMovie.Height = 300;
			string BoxName;
			MyMovie.Library.AddBox(out BoxName).Color = new HCColor(220, 40, 40);
			string TextName;
			TextBox Words = MyMovie.Library.AddTextBox("Hello", out TextName);
			Words.Font.FontType = FontTypes.GoogleFont;
			Words.Font.GoogleFont = "Lobster";
			Layer Layer = MyMovie.CurrentScene[0];
			Sprite Moving = new Sprite(Layer) { ItemName = BoxName };
			Layer.AddSprite(Moving);
			Moving.AddFrame(new Frame(Moving) { Time = 0, X = 100, Y = 100 });
			Moving.AddFrame(new Frame(Moving) { Time = 9, X = 300, Y = 100 });
			Sprite Still = new Sprite(Layer) { ItemName = TextName };
			Layer.AddSprite(Still);
			Still.AddFrame(new Frame(Still) { Time = 0, X = 200, Y = 250 });
			MyMovie.SceneList.Duplicate(0);
			return MyMovie;
		}

		static string NewFolder() {
			return Path.Combine(Path.GetTempPath(), "AnimatorExport" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Opens the Export dialog through the Export command and, once it shows, selects the tab
		/// Id, lets Fill set its controls and presses Export. Every message window that shows is
		/// closed (by a second timer, as a timer's tick does not run again while it waits) and its
		/// text kept in Messages. Returns the dialog, closed here when it refused.
		/// </summary>
		static Export RunExport(string Id, Action<Export> Fill, List<string> Messages) {
			Export Dialog = null;
			Timer Clock = new Timer { Interval = 100 };
			Timer Closer = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(60);
			Closer.Tick += (Sender, Args) => {
				Form Message = Application.OpenForms.Cast<Form>().FirstOrDefault(Item => Item.Visible && Item.GetType() == typeof(Form));
				if (Message != null) {
					Messages.Add(Message.Controls.OfType<Label>().Single().Text);
					Message.Close();
				}
			};
			Clock.Tick += (Sender, Args) => {
				Export Window = Application.OpenForms.OfType<Export>().FirstOrDefault(Item => Item.Visible);
				if (Window == null || Dialog != null || DateTime.Now > Give) {
					if (Window != null)
						Window.Close();
					return;
				}
				Dialog = Window;
				HCTab Tabs = TheProgram.Field<HCTab>(Window, "MyTabs");
				Tabs.SelectedIndex = Tabs.FindIndex(Id);
				Tabs.SelectPage();
				Fill(Window);
				Window.OnDialogButton("Export");
			};
			Clock.Start();
			Closer.Start();
			TheProgram.Form.RunToolBarSelect(null, "Export");
			Clock.Dispose();
			Closer.Dispose();
			Assert.NotNull(Dialog);
			return Dialog;
		}

		static void Set<T>(Export Dialog, string Name, T Value) {
			object Control = TheProgram.Field<object>(Dialog, Name);
			Control.GetType().GetProperty("Value").SetValue(Control, Value, null);
		}

		[Fact]
		public void GifOfAllFramesHoldsEveryFrameOfBothScenes() {
			Movie MyMovie = MakeMovie();
			string Folder = NewFolder();
			var Messages = new List<string>();
			RunExport("GIF", Dialog => {
				Set(Dialog, "MyGIFAll", true);
				Set(Dialog, "MyGIFPlay", false);
				Set(Dialog, "MyGIFOutput", Folder);
			}, Messages);
			Assert.Empty(Messages);

			byte[] Data = File.ReadAllBytes(Path.Combine(Folder, "Untitled.gif"));
			Assert.Equal(0x3B, Data[Data.Length - 1]);
			using (Bitmap Gif = new Bitmap(new MemoryStream(Data))) {
				Assert.Equal(20, Gif.GetFrameCount(FrameDimension.Time));
				// A frame lasts a twelfth of a second, in the GIF's hundredths.
				Assert.Equal(8, BitConverter.ToInt32(Gif.GetPropertyItem(0x5100).Value, 0));
				// The box is at its first place at frame 0 and has left it by frame 9.
				Gif.SelectActiveFrame(FrameDimension.Time, 0);
				Assert.True(Gif.GetPixel(90, 100).R > 200 && Gif.GetPixel(90, 100).G < 80);
				Gif.SelectActiveFrame(FrameDimension.Time, 9);
				Assert.True(Gif.GetPixel(90, 100).G > 200);
				Assert.True(Gif.GetPixel(310, 100).R > 200 && Gif.GetPixel(310, 100).G < 80);
			}
		}

		[Fact]
		public void GifOfARangeHoldsItsFrames() {
			Movie MyMovie = MakeMovie();
			string Folder = NewFolder();
			string Page = null;
			Assert.True(GIFExporter.ToGIF(null, MyMovie, "Range", Folder, 8, 12, ref Page, false));
			using (Bitmap Gif = new Bitmap(Path.Combine(Folder, "Range.gif")))
				Assert.Equal(5, Gif.GetFrameCount(FrameDimension.Time));
			// At speed 2 the positions run 0, 2, 4, so a range from 9 starts at 10.
			MyMovie.Speed = 2;
			Assert.True(GIFExporter.ToGIF(null, MyMovie, "Fast", Folder, 9, 12, ref Page, false));
			using (Bitmap Gif = new Bitmap(Path.Combine(Folder, "Fast.gif")))
				Assert.Equal(2, Gif.GetFrameCount(FrameDimension.Time));
		}

		[Fact]
		public void AnEmptyFolderAndAReversedRangeAreRefused() {
			MakeMovie();
			var Messages = new List<string>();
			RunExport("GIF", Dialog => {
				Set(Dialog, "MyGIFOutput", "");
				Set(Dialog, "MyGIFPlay", false);
			}, Messages);
			Assert.Equal(new[] { Lang.Get("ErrorOutputFolder") }, Messages);
			Assert.False(File.Exists(Path.DirectorySeparatorChar + "Untitled.gif"));

			Messages.Clear();
			RunExport("Image", Dialog => {
				Set(Dialog, "MyImageAll", false);
				Set(Dialog, "MyImageStartFrame", 6);
				Set(Dialog, "MyImageEndFrame", 2);
				Set(Dialog, "MyImageOutput", NewFolder());
				Set(Dialog, "MyImagePlay", false);
			}, Messages);
			Assert.Equal(new[] { Lang.Get("FrameOrderWarning") }, Messages);
		}

		[Fact]
		public void WidgetTabOpensOnlyWhenPaidAndItsZipHoldsPageAndMedia() {
			Movie MyMovie = MakeMovie();
			MyMovie.AppId = "com.example.show";
			FieldInfo Shared = typeof(Export).GetField("MyForm", BindingFlags.NonPublic | BindingFlags.Static);
			PropertyInfo Paid = typeof(Keyboard).GetProperty("F5");
			string Folder = NewFolder();
			try {
				Export Free = Export.Create(MyMovie, "Show");
				Assert.Equal(-1, TheProgram.Field<HCTab>(Free, "MyTabs").FindIndex("Widget"));
				Free.Dispose();
				Paid.SetValue(null, true, null);
				var Messages = new List<string>();
				RunExport("Widget", Dialog => {
					Set(Dialog, "MyWidgetFileExtension", ".zip");
					Set(Dialog, "MyWidgetPlay", false);
					Set(Dialog, "MyWidgetOutput", Folder);
				}, Messages);
				Assert.Empty(Messages);
			} finally {
				Paid.SetValue(null, false, null);
				if (Shared.GetValue(null) != null)
					((Export)Shared.GetValue(null)).Dispose();
			}
			new FastZip().ExtractZip(Path.Combine(Folder, "Untitled.zip"), Path.Combine(Folder, "Out"), null);
			string Page = File.ReadAllText(Path.Combine(Folder, "Out", "index.html"));
			Assert.Contains("var MF=\"img/\"", Page);
			Assert.Contains("Vector_Box1.png", Page);
			Assert.True(File.Exists(Path.Combine(Folder, "Out", "img", "Vector_Box1.png")));
			Assert.Contains("com.example.show", File.ReadAllText(Path.Combine(Folder, "Out", "config.xml")));
		}

		[Fact]
		public void LoaderSettingsAndWebFontsReachThePage() {
			Movie MyMovie = MakeMovie();
			Loader Loader = MyMovie.Loader;
			Loader.LoaderType = LoaderTypes.Custom;
			Loader.ShowLoaderText = true;
			Loader.LoaderText = "Loading the show";
			Loader.LoaderTextColor = new HCColor(0x12, 0x34, 0x56);
			Loader.LoaderTextFont = new WebFont { FontType = FontTypes.GoogleFont, GoogleFont = "Lobster", FontSize = 18 };
			Loader.LoaderBarSize = new HCPointD(240, 12);
			string Folder = NewFolder();
			var Messages = new List<string>();
			RunExport("HTML", Dialog => {
				Set(Dialog, "MyHTMLPlay", false);
				Set(Dialog, "MyHTMLOutput", Folder);
			}, Messages);
			Assert.Empty(Messages);

			string Page = File.ReadAllText(Path.Combine(Folder, "Untitled.html"));
			Assert.Contains("class=\\\"LoaderText\\\">Loading the show</td>", Page);
			Assert.Contains(".LoaderText{font-family:'Lobster',sans-serif;font-size:18px;", Page);
			Assert.Contains("color:#123456;", Page);
			Assert.Contains(".LoaderBorder{width:240px;height:12px;", Page);
			Assert.Contains("//fonts.googleapis.com/css?family=Lobster&", Page);
		}
	}
}
