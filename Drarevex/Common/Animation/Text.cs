/*
 * A line of text placed on the stage, in a font and colour; exported as styled text or, when
 * ConvertToImage is set, as a picture of itself.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Text : LibraryItem {
		public Text() {
		}

		/// <summary>
		/// A text showing Content.
		/// </summary>
		public Text(string Content) {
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
		public bool ConvertToImage { get; set; }
		/// <summary>
		/// Whether the exported picture of the text goes into the page itself instead of a file.
		/// </summary>
		public bool Embed { get; set; }

		/// <summary>
		/// Whether Other looks the same (font, colour, scaling), so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(Text Other) {
			throw new NotImplementedException();
		}
	}
}
