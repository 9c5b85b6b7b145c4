/*
 * The font of a text item (text, text box, link, input, button, HTML block, loader text):
 * family kind, size, decoration and alignment, and the CSS that gives the same look in an exported page.
 */
using Drarevex.Core;
using System;
using System.Drawing;

namespace Drarevex.Common.Animation {

	public class TextFont {
		public FontTypes FontType { get; set; }
		/// <summary>
		/// The family name of a web font loaded from Google Fonts, when FontType is GoogleFont.
		/// </summary>
		public string GoogleFont { get; set; }
		public int FontSize { get; set; }
		public bool Underline { get; set; }
		public bool Strikeout { get; set; }
		public HAligns Align { get; set; }
		public VAligns VerticalAlign { get; set; }

		/// <summary>
		/// The family name the text is drawn with.
		/// </summary>
		public string GetFontName() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Bold, italic, underline and strikeout as a System.Drawing font style.
		/// </summary>
		public FontStyle GetFontStyle() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The CSS declarations of the whole font: family, size, style, decoration and alignment.
		/// </summary>
		public string ToCSS() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The CSS declarations of the font alone, without the text alignment.
		/// </summary>
		public string ToFontCSS() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The CSS declarations of the text alignment alone.
		/// </summary>
		public string ToAlignCSS() {
			throw new NotImplementedException();
		}
	}
}
