/*
 * A block of HTML code shown inside a box with its own fill, border, font and padding.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class HTMLItem : LibraryItem {
		public HTMLSource HTML { get; set; }
		public BasicFillTypes FillType { get; set; }
		public HCColor Color { get; set; }
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }
		public TextFont Font { get; set; }
		public HCColor FontColor { get; set; }
		public int Padding { get; set; }
		public bool ShowScrollbars { get; set; }

		/// <summary>
		/// Whether Other has the same fill, border, font and padding, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(HTMLItem Other) {
			throw new NotImplementedException();
		}
	}
}
