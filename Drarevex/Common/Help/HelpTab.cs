/*
 * A tab that shows the program's help pages, read from an embedded help document and its images.
 * Links between pages are followed in the tab; a search link asks the main window to search.
 * The document is <Help> holding <Page Name="Key"> elements: the page's title is the text of its
 * name in the text table, and each <P> in it is a paragraph, where a word {Key} links to page Key.
 * The first page is shown when the tab opens. Print prints the shown page and Print all every
 * page, after the print dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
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
			foreach (string Paragraph in Paragraphs(Page))
				foreach (string Word in Paragraph.Split(' '))
					Words.Add(Word.StartsWith("{") && Word.EndsWith("}") ? Lang.Get(Word.Trim('{', '}')) : Word);
			return String.Join(" ", Words);
		}

		/// <summary>
		/// Shows the help page with the given name.
		/// </summary>
		public void ShowPage(String Name) {
			XmlElement Page = (XmlElement)MyDocument.DocumentElement.SelectSingleNode("Page[@Name='" + Name + "']");
			MyTitle = Lang.Get(Name);
			MyParagraphs = Paragraphs(Page);
			Invalidate();
		}

		/// <summary>
		/// The texts of a page's paragraphs.
		/// </summary>
		static List<string> Paragraphs(XmlElement Page) {
			List<string> Result = new List<string>();
			foreach (XmlNode Paragraph in Page.SelectNodes("P"))
				Result.Add(Paragraph.InnerText);
			return Result;
		}

		public override void OnToolBarSelect(object Value1, string NewId) {
			if (NewId == "Print" || NewId == "PrintAll")
				Print(NewId == "PrintAll");
			if (NewId == "ZoomPlus")
				MyZoom += 25;
			if (NewId == "ZoomMinus" && MyZoom > 50)
				MyZoom -= 25;
			Invalidate();
		}

		/// <summary>
		/// After the print dialog, prints the shown page, or every help page when All, as the tab
		/// draws it at its first zoom. Each help page starts a sheet; a paragraph that does not fit
		/// on the rest of a sheet goes on the next.
		/// </summary>
		void Print(bool All) {
			List<string> Titles = new List<string>() { MyTitle };
			List<List<string>> Pages = new List<List<string>>() { MyParagraphs };
			if (All) {
				Titles.Clear();
				Pages.Clear();
				foreach (XmlElement Page in MyDocument.DocumentElement.SelectNodes("Page")) {
					Titles.Add(Lang.Get(Page.GetAttribute("Name")));
					Pages.Add(Paragraphs(Page));
				}
			}
			PrintDocument Document = new PrintDocument();
			System.Windows.Forms.PrintDialog Dialog = new System.Windows.Forms.PrintDialog();
			Dialog.Document = Document;
			if (Dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			// The help page and paragraph to print next; paragraph -1 is the title.
			int PageIndex = 0, ParagraphIndex = -1;
			Document.PrintPage += (Sender, e) => {
				// Mono draws printed text in points whatever the page unit, so the sheet is laid out
				// in points; the margins are in hundredths of an inch.
				e.Graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
				HCGraphics G = new HCGraphics(e.Graphics);
				HCFont Font = Art.GetFont(16);
				int Left = e.MarginBounds.Left * 72 / 100, Right = e.MarginBounds.Right * 72 / 100, Top = e.MarginBounds.Top * 72 / 100;
				int X = Left, Y = Top;
				if (ParagraphIndex == -1) {
					HelpArt.DrawText(G, Titles[PageIndex], Art.GetFontBold(32), ArtColors.InputTextBrush, Left, Right, ref X, ref Y, false, new List<string>());
					Y += 32;
					ParagraphIndex = 0;
				}
				for (; ParagraphIndex < Pages[PageIndex].Count; ParagraphIndex++) {
					int EndX = Left, EndY = Y + 16;
					HelpArt.MeasureText(G, Pages[PageIndex][ParagraphIndex], Font, Left, Right, ref EndX, ref EndY);
					if (EndY + 20 > e.MarginBounds.Bottom * 72 / 100 && Y > Top) {
						e.HasMorePages = true;
						return;
					}
					X = Left;
					Y += 16;
					HelpArt.DrawText(G, Pages[PageIndex][ParagraphIndex], Font, ArtColors.InputTextBrush, Left, Right, ref X, ref Y, false, new List<string>());
					Y += 20;
				}
				PageIndex++;
				ParagraphIndex = -1;
				e.HasMorePages = PageIndex < Titles.Count;
			};
			Document.Print();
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
