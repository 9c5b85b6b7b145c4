/*
 * A tab that shows the program's help pages, read from an embedded help document and its images.
 * Links between pages are followed in the tab; a search link asks the main window to search.
 * The document is <Help> holding <Page Name="Key"> elements: the page's title is the text of its
 * name in the text table, and each <P> in it is a paragraph, where a word {Key} links to page Key.
 * The first page is shown when the tab opens.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;

namespace Drarevex.Common.Help {
	public class HelpTab : MultiTabControl {
		XmlDocument MyDocument = new XmlDocument();
		string MyTitle;
		List<string> MyParagraphs = new List<string>();
		/// <summary>
		/// The top and bottom of each paragraph as last drawn, and the links met in it.
		/// </summary>
		List<int> MyTops = new List<int>(), MyBottoms = new List<int>();
		List<List<string>> MyLinks = new List<List<string>>();
		int MyZoom = 100;

		/// <summary>
		/// HelpName names the resource that holds the help XML and ImagesName the resource folder of
		/// its images.
		/// </summary>
		public HelpTab(HCForm NewParent, String HelpName, String ImagesName) {
			IsSolid = true;
			MyDocument.Load(typeof(HelpTab).Assembly.GetManifestResourceStream(HelpName));
			ShowPage(((XmlElement)MyDocument.DocumentElement.SelectSingleNode("Page")).GetAttribute("Name"));
		}

		/// <summary>
		/// Asks the main window to search for the given text.
		/// </summary>
		public event VObjectString OnRequestSearch;
		/// <summary>
		/// Asks the main window to go to the next match of the current search.
		/// </summary>
		public event VObject OnNextSearch;

		/// <summary>
		/// Searches the help pages for Query and lists the pages found; returns their number.
		/// </summary>
		public override int Search(String Query) {
			MyTitle = Lang.Get("Search") + ": " + Query;
			MyParagraphs.Clear();
			foreach (XmlElement Page in MyDocument.DocumentElement.SelectNodes("Page")) {
				string Name = Page.GetAttribute("Name");
				if ((Lang.Get(Name) + " " + PageText(Page)).IndexOf(Query, StringComparison.OrdinalIgnoreCase) >= 0)
					MyParagraphs.Add("{" + Name + "}");
			}
			Found = MyParagraphs.Count;
			if (Found == 0)
				MyParagraphs.Add(Lang.Get("SearchNotFound"));
			Invalidate();
			return Found;
		}

		/// <summary>
		/// The words of a page's paragraphs, with each link shown as the title of its page.
		/// </summary>
		static string PageText(XmlElement Page) {
			List<string> Words = new List<string>();
			foreach (XmlNode Paragraph in Page.SelectNodes("P"))
				foreach (string Word in Paragraph.InnerText.Split(' '))
					Words.Add(Word.StartsWith("{") && Word.EndsWith("}") ? Lang.Get(Word.Trim('{', '}')) : Word);
			return String.Join(" ", Words);
		}

		/// <summary>
		/// Shows the help page with the given name.
		/// </summary>
		public void ShowPage(String Name) {
			XmlElement Page = (XmlElement)MyDocument.DocumentElement.SelectSingleNode("Page[@Name='" + Name + "']");
			MyTitle = Lang.Get(Name);
			MyParagraphs.Clear();
			foreach (XmlNode Paragraph in Page.SelectNodes("P"))
				MyParagraphs.Add(Paragraph.InnerText);
			Invalidate();
		}

		public override void OnToolBarSelect(object Value1, string NewId) {
			if (NewId == "ZoomPlus")
				MyZoom += 25;
			if (NewId == "ZoomMinus" && MyZoom > 50)
				MyZoom -= 25;
			Invalidate();
		}

		public override void OnRender(HCEvent e) {
			float Scale = MyZoom / 100f;
			int Margin = (int)(30 * Scale);
			e.Graphics.Clear(ArtColors.Input);
			int X = Margin, Y = Margin;
			HelpArt.DrawText(e.Graphics, MyTitle, Art.GetFontBold(32 * Scale), ArtColors.InputTextBrush, Margin, Width - Margin, ref X, ref Y, false, new List<string>());
			MyTops.Clear();
			MyBottoms.Clear();
			MyLinks.Clear();
			HCFont Font = Art.GetFont(16 * Scale);
			Y += (int)(32 * Scale);
			foreach (string Paragraph in MyParagraphs) {
				X = Margin;
				Y += (int)(16 * Scale);
				MyTops.Add(Y);
				MyLinks.Add(new List<string>());
				HelpArt.DrawText(e.Graphics, Paragraph, Font, ArtColors.InputTextBrush, Margin, Width - Margin, ref X, ref Y, false, MyLinks[MyLinks.Count - 1]);
				Y += (int)(20 * Scale);
				MyBottoms.Add(Y);
			}
			base.OnRender(e);
		}

		/// <summary>
		/// A click on a paragraph that holds a link shows the page of its first link.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e) {
			for (int p = 0; p < MyLinks.Count; p++)
				if (e.Y >= MyTops[p] && e.Y < MyBottoms[p] && MyLinks[p].Count > 0) {
					ShowPage(MyLinks[p][0]);
					return;
				}
			base.OnMouseUp(e);
		}
	}
}
