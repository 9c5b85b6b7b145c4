/*
 * A tab that searches a clip art site and shows the pictures found. Picking one raises OnDownload
 * with its address, and the main window downloads and imports it. SiteChoice names the site the
 * searches go to; the main window sets it from its toolbar choice, and it is kept in the setting
 * ClipArtSite. OpenClipArt.org answers with an RSS feed, Google with JSON (read by JElement);
 * each result becomes a ClipArtButton. A page holds PageSize results; NextListButtons before and
 * after them go to the previous page and, when the page was full, the next one.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Core.Xml;
using Drarevex.Common.Controls;
using DalraNia.Controls;
using Newtonsoft.Json.Linq;

namespace DalraNia.Forms {
	internal class ClipArtTab : MultiTabControl {
		public event VObjectString OnDownload;

		const int PageSize = 8;
		const int ButtonSize = 160;
		string MyQuery;

		public String SiteChoice {
			get { return SoftwareSettings.GetString("ClipArtSite", "OpenClipArt.org"); }
			set { SoftwareSettings.SetString("ClipArtSite", value); }
		}

		public ClipArtTab() {
			Fill = true;
			ImageCache.OnImageLoaded += ImageCache_OnImageLoaded;
		}

		/// <summary>
		/// A picture that arrived shows in its button; the notice may come from another thread.
		/// </summary>
		void ImageCache_OnImageLoaded(string Url) {
			if (InvokeRequired) {
				BeginInvoke((VEmpty)delegate { Invalidate(true); });
			} else {
				Invalidate(true);
			}
		}

		/// <summary>
		/// Shows the first page of pictures found for Query; returns how many it holds.
		/// </summary>
		public override int Search(string Query) {
			MyQuery = Query;
			return ShowPage(1);
		}

		/// <summary>
		/// Asks the chosen site for page Page of the query's results and shows them; a site that
		/// can't be reached shows none.
		/// </summary>
		int ShowPage(int Page) {
			Controls.Clear();
			if (Page > 1) {
				AddNext(Page - 1, false);
			}
			int Count = 0;
			try {
				if (SiteChoice == "Google") {
					JToken Answer = JObject.Parse(Tools.DownloadText("http://ajax.googleapis.com/ajax/services/search/images?v=1.0&rsz=" + PageSize + "&start=" + (Page - 1) * PageSize + "&q=" + Uri.EscapeDataString(MyQuery)));
					foreach (JToken Result in Answer["responseData"]["results"]) {
						AddPicture(new ClipArtButton(new JElement(Result)));
						Count++;
					}
				} else {
					XmlDocument Feed = new XmlDocument();
					Feed.LoadXml(Tools.DownloadText("http://openclipart.org/media/feed/rss/" + Uri.EscapeDataString(MyQuery) + "?page=" + Page));
					foreach (XmlNode Item in Feed.GetElementsByTagName("item")) {
						AddPicture(new ClipArtButton(Item));
						Count++;
					}
				}
			} catch (Exception Error) {
				Tools.TrackError("ClipArt " + Error.Message);
			}
			if (Count == PageSize) {
				AddNext(Page + 1, true);
			}
			OnResize();
			Invalidate();
			return Count;
		}

		void AddPicture(ClipArtButton Picture) {
			Picture.Click += delegate {
				if (OnDownload != null) {
					OnDownload(this, Picture.Url);
				}
			};
			Controls.Add(Picture);
		}

		void AddNext(int Page, bool Forwards) {
			NextListButton Next = new NextListButton(Page, Forwards);
			Next.Click += delegate { ShowPage(Page); };
			Controls.Add(Next);
		}

		/// <summary>
		/// Puts the buttons in rows of squares across the tab.
		/// </summary>
		protected override void OnResize() {
			int Columns = Math.Max(1, (Width - Art.Gap) / (ButtonSize + Art.Gap));
			for (int a = 0; a < Controls.Count; a++) {
				((HCControl)Controls[a]).Bounds = new HCRectangle(Art.Gap + (a % Columns) * (ButtonSize + Art.Gap), Art.Gap + (a / Columns) * (ButtonSize + Art.Gap), ButtonSize, ButtonSize);
			}
		}
	}
}
