/*
 * A text input field of a form (single line, multi-line or password), with its own colours
 * while the mouse is over it and while it has the focus, and scripts for its events.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputText : LibraryItem {
		/// <summary>
		/// A white field with a grey border and black Arial of 14 pixels, in the browser's own look.
		/// </summary>
		public InputText() {
			OnFocus = new Script();
			OnBlur = new Script();
			OnKeyPress = new Script();
			Font = new WebFont { FontSize = 14, VerticalAlign = VAligns.Center };
			TextScale = TextScaleTypes.Full;
			FontColor = new HCColor(0, 0, 0);
			FontOverColor = new HCColor(0, 0, 0);
			FontFocusColor = new HCColor(0, 0, 0);
			BackColor = new HCColor(255, 255, 255);
			BackOverColor = new HCColor(245, 248, 255);
			BackFocusColor = new HCColor(255, 255, 255);
			BorderType = BorderTypes.Solid;
			BorderWidth = 1;
			BorderColor = new HCColor(169, 169, 169);
			BorderOverColor = new HCColor(120, 120, 120);
			BorderFocusColor = new HCColor(51, 153, 255);
			UseNativeStyle = true;
			PlaceHolder = "";
			MaxLength = -1;
		}

		/// <summary>
		/// An input holding Content at first.
		/// </summary>
		public InputText(string Content) : this() {
			this.Content = Content;
		}

		/// <summary>
		/// The text in the field.
		/// </summary>
		[Editable]
		public string Content { get; set; }

		[Editable]
		public WebFont Font { get; set; }
		[Editable]
		public TextScaleTypes TextScale { get; set; }
		[Editable]
		public HCColor FontColor { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public HCColor FontOverColor { get; set; }
		[Editable(Requires = new string[] { "UseFocus" })]
		public HCColor FontFocusColor { get; set; }
		[Editable(AllowAlpha = true)]
		public HCColor BackColor { get; set; }
		[Editable(AllowAlpha = true, Requires = new string[] { "UseMouseOver" })]
		public HCColor BackOverColor { get; set; }
		[Editable(AllowAlpha = true, Requires = new string[] { "UseFocus" })]
		public HCColor BackFocusColor { get; set; }
		[Editable]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "BorderType", "!None" })]
		public int BorderWidth { get; set; }
		[Editable(RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderColor { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderOverColor { get; set; }
		[Editable(Requires = new string[] { "UseFocus" }, RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderFocusColor { get; set; }
		[Editable]
		public bool UseNativeStyle { get; set; }
		[Editable]
		public bool UseMouseOver { get; set; }
		[Editable]
		public bool UseFocus { get; set; }
		[Editable]
		public string PlaceHolder { get; set; }
		/// <summary>
		/// The most characters the field takes; -1 for no limit.
		/// </summary>
		[Editable(Min = -1, Max = 100000)]
		public int MaxLength { get; set; }
		public bool Multiline { get; set; }
		public bool Password { get; set; }
		[Editable]
		public bool ReadOnly { get; set; }
		[Editable]
		public Script OnFocus { get; set; }
		[Editable]
		public Script OnBlur { get; set; }
		[Editable]
		public Script OnKeyPress { get; set; }

		/// <summary>
		/// InputPassword for a password field, InputTextArea for a multi-line one.
		/// </summary>
		public override LibraryItemTypes Type {
			get { return Password ? LibraryItemTypes.InputPassword : Multiline ? LibraryItemTypes.InputTextArea : LibraryItemTypes.InputText; }
		}

		public override object Value {
			get { return Content; }
		}

		public override HCSize DefaultSize {
			get { return Multiline ? new HCSize(200, 80) : new HCSize(150, 24); }
		}

		internal override string Kind {
			get { return Password ? "InputPassword" : Multiline ? "InputMultilineText" : "InputText"; }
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
		/// The text the field starts with.
		/// </summary>
		public string GetContent() {
			return Content ?? "";
		}

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(InputText Other) {
			return Font.Matches(Other.Font) && TextScale == Other.TextScale && FontColor == Other.FontColor && BackColor == Other.BackColor
				&& BorderType == Other.BorderType && BorderWidth == Other.BorderWidth && BorderColor == Other.BorderColor && UseNativeStyle == Other.UseNativeStyle;
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(InputText Other) {
			return UseMouseOver == Other.UseMouseOver && FontOverColor == Other.FontOverColor && BackOverColor == Other.BackOverColor && BorderOverColor == Other.BorderOverColor;
		}

		/// <summary>
		/// Whether Other looks the same while focused.
		/// </summary>
		public bool MatchesFocusStyle(InputText Other) {
			return UseFocus == Other.UseFocus && FontFocusColor == Other.FontFocusColor && BackFocusColor == Other.BackFocusColor && BorderFocusColor == Other.BorderFocusColor;
		}

		/// <summary>
		/// The field at rest: its background, border and text (dots for a password, the place
		/// holder in grey when it is empty); a multi-line field starts at the top.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.PaintBox(Graphics, Bounds, true, BackColor, BorderType, BorderWidth, BorderColor, Scale);
			int Inside = (int)Math.Round(((ItemPainter.HasBorder(BorderType, BorderWidth) ? BorderWidth : 0) + 3) * Scale);
			WebFont Shown = Font;
			if (Multiline) {
				Shown = Font.Copy();
				Shown.VerticalAlign = VAligns.Top;
			}
			string Text = GetContent();
			HCColor Color = FontColor;
			if (Text.Length == 0) {
				Text = PlaceHolder;
				Color = new HCColor(FontColor.A / 2, FontColor);
			} else if (Password) {
				Text = new string('\u2022', Text.Length);
			}
			ItemPainter.DrawText(Graphics, Text, Shown, Color, ItemPainter.Inset(Bounds, Inside), Scale, Multiline);
		}
	}
}
