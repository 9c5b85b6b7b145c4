/*
 * The font of a text item (text, text box, link, input, button, HTML block, loader text), which
 * may be a web font loaded by its family name: family kind, size, decoration and alignment, and
 * the CSS that gives the same look in an exported page. GetFontName gives the family name the
 * stage draws with, the search reads and the exports measure with. Its [Editable] properties are
 * the rows the property editor shows for a font property.
 */
using Drarevex.Common.Animation;
using Drarevex.Core;
using System;
using System.Drawing;
using System.Globalization;

namespace Drarevex.Common.CustomValues {

	public class WebFont {
		/// <summary>
		/// Arial at 20 pixels, left and top aligned.
		/// </summary>
		public WebFont() {
			FontType = FontTypes.Arial;
			GoogleFont = "Roboto";
			FontSize = 20;
			Align = HAligns.Left;
			VerticalAlign = VAligns.Top;
		}

		[Editable(Help = "~FontTypeHelp")]
		public FontTypes FontType { get; set; }
		/// <summary>
		/// The family name of a web font loaded from Google Fonts, when FontType is GoogleFont.
		/// </summary>
		[Editable(Help = "~GoogleFontHelp", RequiresValue = new string[] { "FontType", "GoogleFont" })]
		public string GoogleFont { get; set; }
		/// <summary>
		/// The height of the font in pixels of the movie.
		/// </summary>
		[Editable(Min = 1, Max = 1000, Help = "~FontSizeHelp")]
		public int FontSize { get; set; }
		[Editable(Help = "~BoldHelp")]
		public bool Bold { get; set; }
		[Editable(Help = "~ItalicHelp")]
		public bool Italic { get; set; }
		[Editable(Help = "~UnderlineHelp")]
		public bool Underline { get; set; }
		[Editable(Help = "~StrikeoutHelp")]
		public bool Strikeout { get; set; }
		[Editable(Help = "~AlignTextHelp")]
		public HAligns Align { get; set; }
		[Editable(Help = "~VerticalAlignHelp")]
		public VAligns VerticalAlign { get; set; }

		/// <summary>
		/// The family name the text is drawn with.
		/// </summary>
		public string GetFontName() {
			switch (FontType) {
				case FontTypes.ArialBlack:
					return "Arial Black";
				case FontTypes.ComicSansMS:
					return "Comic Sans MS";
				case FontTypes.CourierNew:
					return "Courier New";
				case FontTypes.LucidaConsole:
					return "Lucida Console";
				case FontTypes.TimesNewRoman:
					return "Times New Roman";
				case FontTypes.TrebuchetMS:
					return "Trebuchet MS";
				case FontTypes.GoogleFont:
					return string.IsNullOrEmpty(GoogleFont) ? "Arial" : GoogleFont;
				default:
					return FontType.ToString();
			}
		}

		/// <summary>
		/// Bold, italic, underline and strikeout as a System.Drawing font style.
		/// </summary>
		public FontStyle GetFontStyle() {
			FontStyle Style = FontStyle.Regular;
			if (Bold)
				Style |= FontStyle.Bold;
			if (Italic)
				Style |= FontStyle.Italic;
			if (Underline)
				Style |= FontStyle.Underline;
			if (Strikeout)
				Style |= FontStyle.Strikeout;
			return Style;
		}

		/// <summary>
		/// The CSS declarations of the whole font: family, size, style, decoration and alignment.
		/// </summary>
		public string ToCSS() {
			return ToFontCSS() + ToAlignCSS();
		}

		/// <summary>
		/// The CSS declarations of the font alone, without the text alignment.
		/// </summary>
		public string ToFontCSS() {
			string CSS = "font-family:" + GetCSSFamily() + ";font-size:" + FontSize.ToString(CultureInfo.InvariantCulture) + "px;";
			CSS += "font-weight:" + (Bold ? "bold" : "normal") + ";font-style:" + (Italic ? "italic" : "normal") + ";";
			if (Underline || Strikeout)
				CSS += "text-decoration:" + (Underline ? "underline" : "") + (Underline && Strikeout ? " " : "") + (Strikeout ? "line-through" : "") + ";";
			else
				CSS += "text-decoration:none;";
			return CSS;
		}

		/// <summary>
		/// The CSS declarations of the text alignment alone.
		/// </summary>
		public string ToAlignCSS() {
			string Vertical = VerticalAlign == VAligns.Center ? "middle" : VerticalAlign.ToString().ToLowerInvariant();
			return "text-align:" + Align.ToString().ToLowerInvariant() + ";vertical-align:" + Vertical + ";";
		}

		/// <summary>
		/// Whether Other gives the same look: family, size, style, decoration and alignment.
		/// </summary>
		public bool Matches(WebFont Other) {
			return Other != null && ToCSS() == Other.ToCSS();
		}

		/// <summary>
		/// A font of its own with the same settings.
		/// </summary>
		public WebFont Copy() {
			return (WebFont)MemberwiseClone();
		}

		/// <summary>
		/// The family in quotes with a generic family behind it, as CSS takes it.
		/// </summary>
		string GetCSSFamily() {
			string Generic;
			switch (FontType) {
				case FontTypes.CourierNew:
				case FontTypes.LucidaConsole:
					Generic = "monospace";
					break;
				case FontTypes.Georgia:
				case FontTypes.TimesNewRoman:
					Generic = "serif";
					break;
				case FontTypes.ComicSansMS:
					Generic = "cursive";
					break;
				default:
					Generic = "sans-serif";
					break;
			}
			return "'" + GetFontName().Replace("'", "") + "'," + Generic;
		}
	}
}
