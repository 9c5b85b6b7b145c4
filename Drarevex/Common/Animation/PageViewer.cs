/*
 * Shows a web page that a playing movie opened. This program has no browser engine to draw
 * pages with, so the viewer shows the page's address (and the values posted to it) on a plain
 * page; the bar above offers going back to the movie.
 */
using Drarevex.Core;
using Drarevex.Core.Utilities;
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class PageViewer : HCControl {
		public PageViewer(string Url) {
			IsSolid = true;
			this.Url = Url;
		}

		public string Url { get; private set; }
		public Dictionary<string, string> Values { get; private set; }
		public bool ShowScrollbars { get; set; }
		/// <summary>
		/// The name of the frame the page was opened in.
		/// </summary>
		public string FrameName { get; set; }

		public void ForceUrl(string Url) {
			ForceUrl(Url, null);
		}

		/// <summary>
		/// Opens the address, posting the form values when there are any.
		/// </summary>
		public void ForceUrl(string Url, Dictionary<string, string> Values) {
			this.Url = Url;
			this.Values = Values;
			Invalidate();
		}

		public void Reload() {
			Invalidate();
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.Clear(new HCColor(255, 255, 255));
			string Text = Url ?? "";
			if (Values != null)
				foreach (KeyValuePair<string, string> Item in Values)
					Text += "\n" + Item.Key + " = " + Item.Value;
			Art.RenderText(e.Graphics, Text, Art.GetFont(Art.TextHeight), HCBrush.Black, Art.Gap, Art.Gap, Math.Max(1, Width - 2 * Art.Gap), HAligns.Left, true, false);
		}
	}
}
