/*
 * A tab that lists the demo movies offered online. Picking one raises OnDownload with its address,
 * and the main window downloads and opens it. The list is the vendor's demo feed (RSS: each item
 * has a title, a description, a media:thumbnail and an enclosure, the movie's address), read when
 * the tab is made; each demo is a row with its thumbnail, title and description.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Drarevex.Common.Controls;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class DemosTab : MultiTabControl {
		public event VObjectString OnDownload;

		List<XmlElement> MyDemos = new List<XmlElement>();

		public DemosTab() {
			Fill = true;
			Cursor = HCCursor.Hand;
			ImageCache.OnImageLoaded += ImageCache_OnImageLoaded;
			try {
				XmlDocument Feed = new XmlDocument();
				Feed.LoadXml(Tools.DownloadText("http://www.vendor.example/?S=Demos&P=" + Uri.EscapeDataString(SoftwareSettings.SoftwareName) + "&Language=" + DrarevexSettings.Language));
				foreach (XmlElement Item in Feed.GetElementsByTagName("item")) {
					MyDemos.Add(Item);
				}
			} catch (Exception Error) {
				Tools.TrackError("Demos " + Error.Message);
			}
		}

		int RowHeight {
			get { return Art.NestItemHeight * 4; }
		}

		void ImageCache_OnImageLoaded(string Url) {
			if (InvokeRequired) {
				BeginInvoke((VEmpty)Invalidate);
			} else {
				Invalidate();
			}
		}

		public override void OnRender(HCEvent e) {
			base.OnRender(e);
			int ImageWidth = RowHeight * 3 / 2;
			for (int a = 0; a < MyDemos.Count; a++) {
				int Top = Art.Gap + a * RowHeight;
				HCImage Image = ImageCache.GetImage(MyDemos[a].GetElementsByTagName("media:thumbnail")[0].Attributes["url"].Value, CacheTypes.Download);
				if (Image != null) {
					Art.DrawImageInCentre(e.Graphics, Image, new HCRectangle(Art.Gap, Top, ImageWidth, RowHeight - Art.Gap), 2);
				}
				Art.RenderText(e.Graphics, MyDemos[a]["title"].InnerText, Art.GetFontBold(Art.TextHeight), ArtColors.GetTextBrush(false, false, false), ImageWidth + Art.Gap * 2, Top, Width - ImageWidth - Art.Gap * 3, HAligns.Left, true, false);
				Art.RenderText(e.Graphics, MyDemos[a]["description"].InnerText, Art.GetFont(Art.TextHeight), ArtColors.GetTextBrush(false, false, false), ImageWidth + Art.Gap * 2, Top + Art.NestItemHeight, Width - ImageWidth - Art.Gap * 3, HAligns.Left, true, false);
			}
		}

		/// <summary>
		/// A click on a demo's row raises OnDownload with the address of its movie.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e) {
			int Index = (e.Y - Art.Gap) / RowHeight;
			if (e.Y >= Art.Gap && Index < MyDemos.Count && OnDownload != null) {
				OnDownload(this, MyDemos[Index]["enclosure"].Attributes["url"].Value);
			}
		}
	}
}
