/*
 * A text link: a line of text that runs its click script, coloured differently while the mouse is
 * over it or pressing it.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Link : LibraryItem {
		public Link() {
		}

		/// <summary>
		/// A link showing Content.
		/// </summary>
		public Link(string Content) {
			this.Content = Content;
		}

		/// <summary>
		/// The text the item shows.
		/// </summary>
		public string Content { get; set; }

		public TextFont Font { get; set; }
		public HCColor Color { get; set; }
		public HCColor OverColor { get; set; }
		public HCColor PressColor { get; set; }
		public TextScaleTypes TextScale { get; set; }
		public bool UseMouseOver { get; set; }
		public string Tooltip { get; set; }
		public Script OnClick { get; set; }

		/// <summary>
		/// Whether Other has the same font and colours, so an exported page can share one text style.
		/// </summary>
		public bool MatchesStyle(Link Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other has the same alignment, so an exported page can share one cell style.
		/// </summary>
		public bool MatchesTableStyle(Link Other) {
			throw new NotImplementedException();
		}
	}
}
