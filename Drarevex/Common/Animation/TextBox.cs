/*
 * A block of text that wraps inside its box and may scroll.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class TextBox : LibraryItem {
		public TextBox() {
		}

		/// <summary>
		/// A text box showing Content.
		/// </summary>
		public TextBox(string Content) {
			this.Content = Content;
		}

		/// <summary>
		/// The text the item shows.
		/// </summary>
		public string Content { get; set; }

		public TextFont Font { get; set; }
		public HCColor Color { get; set; }
		public TextScaleTypes TextScale { get; set; }
		public bool AllowWrap { get; set; }
		public bool Scroll { get; set; }

		/// <summary>
		/// Whether Other looks the same (font, colour, scaling, scrolling), so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(TextBox Other) {
			throw new NotImplementedException();
		}
	}
}
