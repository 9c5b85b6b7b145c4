/*
 * A text link: a line of text that runs its click script, coloured differently while the mouse is
 * over it or pressing it.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Link : LibraryItem {
		/// <summary>
		/// Underlined blue Arial of 16 pixels, red under the mouse.
		/// </summary>
		public Link() {
			OnClick = new Script();
			Font = new WebFont { FontSize = 16, Underline = true };
			Color = new HCColor(0, 0, 238);
			OverColor = new HCColor(220, 0, 0);
			PressColor = new HCColor(85, 26, 139);
			TextScale = TextScaleTypes.Full;
			UseMouseOver = true;
		}

		/// <summary>
		/// A link showing Content.
		/// </summary>
		public Link(string Content) : this() {
			this.Content = Content;
		}

		/// <summary>
		/// The text the item shows.
		/// </summary>
		[Editable]
		public string Content { get; set; }

		[Editable]
		public WebFont Font { get; set; }
		[Editable]
		public HCColor Color { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public HCColor OverColor { get; set; }
		[Editable]
		public HCColor PressColor { get; set; }
		[Editable]
		public TextScaleTypes TextScale { get; set; }
		[Editable]
		public bool UseMouseOver { get; set; }
		[Editable]
		public string Tooltip { get; set; }
		[Editable]
		public Script OnClick { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Link; }
		}

		public override object Value {
			get { return Content; }
		}

		public override HCSize DefaultSize {
			get { return ItemPainter.MeasureText(Content, Font, 0); }
		}

		public override bool HasVerticalText {
			get { return true; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		/// <summary>
		/// Whether Other has the same font and colours, so an exported page can share one text style.
		/// </summary>
		public bool MatchesStyle(Link Other) {
			return Font.ToFontCSS() == Other.Font.ToFontCSS() && Color == Other.Color && OverColor == Other.OverColor && PressColor == Other.PressColor && UseMouseOver == Other.UseMouseOver && TextScale == Other.TextScale;
		}

		/// <summary>
		/// Whether Other has the same alignment, so an exported page can share one cell style.
		/// </summary>
		public bool MatchesTableStyle(Link Other) {
			return Font.ToAlignCSS() == Other.Font.ToAlignCSS();
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawText(Graphics, Content, Font, Color, Bounds, Scale, false);
		}

		internal override void DrawPreview(HCGraphics Canvas, HCRectangle Area, Library Items) {
			DrawTextPreview(Canvas, Area, Content, Font, Color);
		}
	}
}
