/*
 * A drop-down list of a form: its options, its colours at rest, under the mouse and with the
 * focus, and scripts for its events.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputSelect : LibraryItem {
		/// <summary>
		/// An empty list, white with a grey border and black Arial of 14 pixels, in the browser's own look.
		/// </summary>
		public InputSelect() {
			OnFocus = new Script();
			OnBlur = new Script();
			OnKeyPress = new Script();
			OptionList = new OptionList();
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
		}

		[Editable]
		public OptionList OptionList { get; set; }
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
		public Script OnFocus { get; set; }
		[Editable]
		public Script OnBlur { get; set; }
		[Editable]
		public Script OnKeyPress { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.InputSelect; }
		}

		public override object Value {
			get { return OptionList; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(150, 24); }
		}

		/// <summary>
		/// An open list would show beside the turned box, so the list never turns.
		/// </summary>
		public override int RotateDivision {
			get { return 360; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		public override bool HasOuterBorder {
			get { return ItemPainter.HasBorder(BorderType, BorderWidth); }
		}

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(InputSelect Other) {
			return Font.Matches(Other.Font) && TextScale == Other.TextScale && FontColor == Other.FontColor && BackColor == Other.BackColor
				&& BorderType == Other.BorderType && BorderWidth == Other.BorderWidth && BorderColor == Other.BorderColor && UseNativeStyle == Other.UseNativeStyle;
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(InputSelect Other) {
			return UseMouseOver == Other.UseMouseOver && FontOverColor == Other.FontOverColor && BackOverColor == Other.BackOverColor && BorderOverColor == Other.BorderOverColor;
		}

		/// <summary>
		/// Whether Other looks the same while focused.
		/// </summary>
		public bool MatchesFocusStyle(InputSelect Other) {
			return UseFocus == Other.UseFocus && FontFocusColor == Other.FontFocusColor && BackFocusColor == Other.BackFocusColor && BorderFocusColor == Other.BorderFocusColor;
		}

		/// <summary>
		/// The closed list: background, border, the chosen option (else the first) and the arrow.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.PaintBox(Graphics, Bounds, true, BackColor, BorderType, BorderWidth, BorderColor, Scale);
			int Inside = (int)Math.Round(((ItemPainter.HasBorder(BorderType, BorderWidth) ? BorderWidth : 0) + 3) * Scale);
			HCRectangle Area = ItemPainter.Inset(Bounds, Inside);
			int Arrow = Math.Min(Area.Height, (int)Math.Round(16 * Scale));
			string Shown = null;
			if (OptionList != null && OptionList.Count > 0) {
				OptionListItem Chosen = OptionList.Value.Find(Item => Item.OptionSelected) ?? OptionList[0];
				Shown = Chosen.OptionText;
			}
			ItemPainter.DrawText(Graphics, Shown, Font, FontColor, new HCRectangle(Area.X, Area.Y, Math.Max(0, Area.Width - Arrow), Area.Height), Scale, false);
			if (Arrow > 2) {
				double CX = Area.Right - Arrow / 2.0, CY = Area.Y + Area.Height / 2.0, S = Arrow / 4.0;
				HCPath Path = new HCPath();
				Path.AddLine(CX - S, CY - S / 2, CX + S, CY - S / 2);
				Path.AddLine(CX + S, CY - S / 2, CX, CY + S / 2);
				Path.CloseFigure();
				ItemPainter.PaintPath(Graphics, Path, new HCBrush(FontColor), null);
			}
		}
	}
}
