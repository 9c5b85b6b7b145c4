/*
 * The toolbar search lists what a movie holds and a click on a result reaches it;
 * the help tab shows its pages, follows links and searches them; About names the free version;
 * a text changed in the language editor is the text that Lang gives; Print and Print all, answered
 * OK in the print dialog, print the shown page and every page to the printer stand-in (CUPS-PDF).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.Help;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class HelpTests {
		/// <summary>
		/// Paints a control as the window would, so its OnRender runs.
		/// </summary>
		static void Paint(Control Page) {
			using (Bitmap Shot = new Bitmap(800, 600))
				Page.DrawToBitmap(Shot, new Rectangle(0, 0, 800, 600));
		}

		[Fact]
		public void SearchFindsNamesAndTextsAndAClickReachesThem() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Tab.OnToolBarSelect(null, "AddText");
			Tab.Movie.Library.RenameItem(Tab.Movie.Library[0], "Zebra crossing");
			Tab.OnToolBarSelect(null, "AddText");
			Text Striped = (Text)Tab.Movie.Library[Tab.Movie.Library[1]];
			Striped.Content = "A zebra runs";
			ScriptFrame Call = new ScriptFrame { Time = 5, Script = new Drarevex.Common.CustomValues.Script { Value = "play('zebra');" }, ParentScene = Tab.Movie[0] };
			Tab.Movie[0].Scripts.Add(Call);
			ToolBar.Search("zebra");
			Assert.Equal("Search", TheProgram.Tabs.SelectedId);
			SearchTab Found = TheProgram.Field<SearchTab>(TheProgram.Form, "MySearchTab");
			Paint(Found);
			SearchResult[] Results = TheProgram.Field<List<SearchResult>>(TheProgram.Field<SearchViewer>(Found, "MyViewer"), "MyItems").ToArray();
			Assert.Equal(new[] { SearchResultTypes.Item, SearchResultTypes.Item, SearchResultTypes.ScriptFrame, SearchResultTypes.Help }, Results.Select(Result => Result.Type).ToArray());
			foreach (SearchResult Result in Results.Take(2)) {
				ToolBar.Run("Help");
				Result.OnMouseUp(new HCMouseEvent());
				Assert.Equal("Movie", TheProgram.Tabs.SelectedId);
				Assert.Same(Result.Value, TheProgram.Field<PropertyEditor>(Tab, "MyProperties").GetObject());
			}
			Results[2].OnMouseUp(new HCMouseEvent());
			Assert.Same(Call, LocalChange.Get(Tab.Movie).SelectedFrame);

			ToolBar.Search("giraffe");
			Paint(Found);
			Assert.Single(TheProgram.Field<List<SearchResult>>(TheProgram.Field<SearchViewer>(Found, "MyViewer"), "MyItems"));
		}

		[Fact]
		public void HelpShowsItsPagesFollowsLinksAndSearches() {
			ToolBar.Run("Help");
			HelpTab Help = TheProgram.Field<HelpTab>(TheProgram.Form, "MyHelpTab");
			Assert.Equal("Help", TheProgram.Tabs.SelectedId);
			Paint(Help);
			Assert.Equal(Lang.Get("Help"), TheProgram.Field<string>(Help, "MyTitle"));
			// The first link on the first page leads to the first tutorial.
			int Link = TheProgram.Field<List<List<string>>>(Help, "MyLinks").FindIndex(Links => Links.Count > 0);
			Help.OnMouseUp(new HCMouseEvent { Y = TheProgram.Field<List<int>>(Help, "MyTops")[Link] + 2 });
			Assert.Equal(Lang.Get("HelpTutorial1Title"), TheProgram.Field<string>(Help, "MyTitle"));

			Assert.Equal(1, Help.Search("canvas"));
			Assert.Equal(new[] { "{HelpTutorial4Title}" }, TheProgram.Field<List<string>>(Help, "MyParagraphs"));
			Assert.Equal(0, Help.Search("giraffe"));
		}

		/// <summary>
		/// The output of a program run with Arguments.
		/// </summary>
		static string Run(string Program, string Arguments) {
			Process Started = Process.Start(new ProcessStartInfo(Program, Arguments) { UseShellExecute = false, RedirectStandardOutput = true });
			string Output = Started.StandardOutput.ReadToEnd();
			Started.WaitForExit();
			return Output;
		}

		/// <summary>
		/// Runs the entry Id with the print dialog answered OK; gives the words of each sheet of the
		/// PDF that the default printer PDF (CUPS-PDF) writes to ~/PDF.
		/// </summary>
		static string[] Printed(string Id) {
			string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			string[] Before = Directory.Exists(Folder) ? Directory.GetFiles(Folder) : new string[0];
			Timer Clock = new Timer { Interval = 100 };
			Clock.Tick += (Sender, Args) => {
				Form Dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(Item => Item.Visible && Item.Modal);
				if (Dialog != null)
					Dialog.AcceptButton.PerformClick();
			};
			Clock.Start();
			ToolBar.Run(Id);
			Clock.Dispose();
			string Written = null;
			for (DateTime Give = DateTime.Now.AddSeconds(60); Written == null || Run("lpstat", "-o").Length > 0; System.Threading.Thread.Sleep(500)) {
				Assert.True(DateTime.Now < Give);
				Written = Directory.Exists(Folder) ? Directory.GetFiles(Folder).Except(Before).FirstOrDefault() : null;
			}
			return Run("pdftotext", "\"" + Written + "\" -").TrimEnd('\f').Split('\f').Select(Sheet => Regex.Replace(Sheet, @"\s+", " ").Trim()).ToArray();
		}

		[Fact]
		public void PrintPrintsTheShownPageAndPrintAllEveryPage() {
			DalraNia.AnimatorForm Main = TheProgram.Form;
			ToolBar.Run("Help");
			HelpTab Help = TheProgram.Field<HelpTab>(Main, "MyHelpTab");
			string Shown = TheProgram.Field<string>(Help, "MyTitle") + " " + string.Join(" ", TheProgram.Field<List<string>>(Help, "MyParagraphs"));
			Assert.Equal(new[] { Regex.Replace(Shown, @"\{(\w+)\}", Link => Lang.Get(Link.Groups[1].Value)) }, Printed("Print"));

			string[] Titles = TheProgram.Field<XmlDocument>(Help, "MyDocument").SelectNodes("/Help/Page").Cast<XmlElement>().Select(Page => Lang.Get(Page.GetAttribute("Name"))).ToArray();
			string[] Sheets = Printed("PrintAll");
			Assert.Equal(Titles.Length, Sheets.Length);
			for (int i = 0; i < Titles.Length; i++)
				Assert.StartsWith(Titles[i] + " ", Sheets[i]);
		}

		[Fact]
		public void AboutNamesTheFreeVersion() {
			Form About = Drarevex.Common.Forms.SpriteCache.Create(true);
			Assert.Contains(Lang.Get("FreeVersion"), About.Controls.OfType<Label>().Single().Text);
		}

		[Fact]
		public void ALanguageEditIsTheTextLangGives() {
			ToolBar.Run("LanguageEditor");
			LanguageTab Editor = TheProgram.Field<LanguageTab>(TheProgram.Form, "MyLanguageTab");
			Editor.SetID("Untitled");
			TextBox Box = TheProgram.Field<TextBox>(Editor, "MyText");
			string Old = Box.Text;
			TheProgram.Type(Box, "Nameless");
			Assert.Equal("Nameless", Lang.Get("Untitled"));
			Assert.Equal("Nameless", Lang.Read(LanguageNames.English, true)["Untitled"]);
			TheProgram.Type(Box, Old);
		}
	}
}
