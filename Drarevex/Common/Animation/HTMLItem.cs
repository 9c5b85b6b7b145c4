/*
 * A block of HTML code shown inside a box with its own fill, border, font and padding.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Drarevex.Common.Animation {

	public class HTMLItem : LibraryItem {
		/// <summary>
		/// A paragraph of HTML in black Arial of 14 pixels, with no fill or border and 4 pixels of padding.
		/// </summary>
		public HTMLItem() {
			HTML = new HTMLSource { Value = "<p>HTML</p>" };
			FillType = BasicFillTypes.None;
			Color = new HCColor(255, 255, 255);
			BorderType = BorderTypes.None;
			BorderWidth = 1;
			BorderColor = new HCColor(0, 0, 0);
			Font = new WebFont { FontSize = 14 };
			FontColor = new HCColor(0, 0, 0);
			Padding = 4;
		}

		[Editable]
		public HTMLSource HTML { get; set; }
		[Editable]
		public BasicFillTypes FillType { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "Solid" })]
		public HCColor Color { get; set; }
		[Editable]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "BorderType", "!None" })]
		public int BorderWidth { get; set; }
		[Editable(RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderColor { get; set; }
		[Editable]
		public WebFont Font { get; set; }
		[Editable]
		public HCColor FontColor { get; set; }
		[Editable(Min = 0, Max = 1000)]
		public int Padding { get; set; }
		[Editable]
		public bool ShowScrollbars { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.HTML; }
		}

		public override object Value {
			get { return HTML; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(200, 100); }
		}

		internal override string Kind {
			get { return "HTML"; }
		}

		public override int RotateDivision {
			get { return 90; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		public override bool HasOuterBorder {
			get { return ItemPainter.HasBorder(BorderType, BorderWidth); }
		}

		/// <summary>
		/// Whether Other has the same fill, border, font and padding, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(HTMLItem Other) {
			return FillType == Other.FillType && Color == Other.Color && BorderType == Other.BorderType && BorderWidth == Other.BorderWidth && BorderColor == Other.BorderColor
				&& Font.Matches(Other.Font) && FontColor == Other.FontColor && Padding == Other.Padding && ShowScrollbars == Other.ShowScrollbars;
		}

		/// <summary>
		/// The box with its fill and border, and the text of the code (its tags left out) inside the padding.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.PaintBox(Graphics, Bounds, FillType == BasicFillTypes.Solid, Color, BorderType, BorderWidth, BorderColor, Scale);
			int Inside = (int)Math.Round(((ItemPainter.HasBorder(BorderType, BorderWidth) ? BorderWidth : 0) + Padding) * Scale);
			ItemPainter.DrawText(Graphics, GetText(), Font, FontColor, ItemPainter.Inset(Bounds, Inside), Scale, true);
		}

		/// <summary>
		/// The text of the HTML as a page would show it, roughly: tags out, line breaks for
		/// paragraphs and breaks, entities decoded.
		/// </summary>
		string GetText() {
			if (HTML == null || string.IsNullOrEmpty(HTML.Value))
				return null;
			string Text = Regex.Replace(HTML.Value, @"\s+", " ");
			Text = Regex.Replace(Text, @"<(br|/p|/div|/h\d|/li|/tr)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
			Text = Regex.Replace(Text, @"<(script|style)\b.*?</\1>", "", RegexOptions.IgnoreCase);
			Text = Regex.Replace(Text, "<[^>]*>", "");
			return WebUtility.HtmlDecode(Text).Trim();
		}
	}
}
