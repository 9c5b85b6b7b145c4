/*
 * A button: a text, colour, CSS or picture face for each of its states (at rest, under the
 * mouse, pressed), the cursor it shows and the scripts it runs.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Common.Exporters;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Button : LibraryItem {
		/// <summary>
		/// A blue button with white Arial of 14 pixels in its middle, lighter under the mouse and
		/// darker when pressed.
		/// </summary>
		public Button() {
			OnClick = new Script();
			OnRelease = new Script();
			OnOver = new Script();
			OnOut = new Script();
			FillType = ButtonFillTypes.Color;
			Font = new WebFont { FontSize = 14, VerticalAlign = VAligns.Center };
			FontColor = new HCColor(255, 255, 255);
			FontOverColor = new HCColor(255, 255, 255);
			FontPressColor = new HCColor(255, 255, 255);
			Color = new HCColor(51, 122, 183);
			OverColor = new HCColor(40, 96, 144);
			PressColor = new HCColor(32, 77, 116);
			BorderType = BorderTypes.Solid;
			BorderWidth = 1;
			BorderColor = new HCColor(46, 109, 164);
			BorderOverColor = new HCColor(32, 77, 116);
			BorderPressColor = new HCColor(18, 44, 66);
			CSS = new CSS();
			OverCSS = new CSS();
			PressCSS = new CSS();
			UseMouseOver = true;
			ExportWidth = 100;
			ExportHeight = 100;
		}

		/// <summary>
		/// A button showing Content; a toggle button stays pressed until pressed again.
		/// </summary>
		public Button(string Content, bool Toggle) : this() {
			this.Content = Content;
			this.Toggle = Toggle;
		}

		public bool Toggle { get; set; }

		[Editable]
		public ButtonFillTypes FillType { get; set; }
		[Editable]
		public string Content { get; set; }
		[Editable]
		public WebFont Font { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "!CSS3Style" })]
		public HCColor FontColor { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "FillType", "!CSS3Style" })]
		public HCColor FontOverColor { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "!CSS3Style" })]
		public HCColor FontPressColor { get; set; }
		[Editable(AllowAlpha = true, RequiresValue = new string[] { "FillType", "Color" })]
		public HCColor Color { get; set; }
		[Editable(AllowAlpha = true, Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "FillType", "Color" })]
		public HCColor OverColor { get; set; }
		[Editable(AllowAlpha = true, RequiresValue = new string[] { "FillType", "Color" })]
		public HCColor PressColor { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "Color" })]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "FillType", "Color", "BorderType", "!None" })]
		public int BorderWidth { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "Color", "BorderType", "!None" })]
		public HCColor BorderColor { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "FillType", "Color", "BorderType", "!None" })]
		public HCColor BorderOverColor { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "Color", "BorderType", "!None" })]
		public HCColor BorderPressColor { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "CSS3Style" })]
		public CSS CSS { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "FillType", "CSS3Style" })]
		public CSS OverCSS { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "CSS3Style" })]
		public CSS PressCSS { get; set; }
		/// <summary>
		/// The name of the library image shown at rest when FillType is Image; OverImage and PressImage likewise.
		/// </summary>
		[Editable(RequiresValue = new string[] { "FillType", "!System", "FillType", "!Color", "FillType", "!Text", "FillType", "!CSS3Style" })]
		public string Image { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "FillType", "Images" })]
		public string OverImage { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "Images" })]
		public string PressImage { get; set; }
		[Editable]
		public bool UseMouseOver { get; set; }
		[Editable]
		public bool UseRelease { get; set; }
		[Editable]
		public string Tooltip { get; set; }
		[Editable]
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		[Editable(RequiresValue = new string[] { "Cursor", "Custom" })]
		public string CustomCursor { get; set; }
		[Editable]
		public bool Embed { get; set; }
		public ExportSizeTypes ExportSize { get; set; }
		/// <summary>
		/// The exported picture width in percent of the item, when ExportSize is Zoom; ExportHeight likewise.
		/// </summary>
		public int ExportWidth { get; set; }
		public int ExportHeight { get; set; }
		[Editable]
		public Script OnClick { get; set; }
		[Editable(Requires = new string[] { "UseRelease" })]
		public Script OnRelease { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public Script OnOver { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public Script OnOut { get; set; }

		/// <summary>
		/// ToggleButton for a button that stays pressed.
		/// </summary>
		public override LibraryItemTypes Type {
			get { return Toggle ? LibraryItemTypes.ToggleButton : LibraryItemTypes.Button; }
		}

		public override object Value {
			get { return Content; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(100, 30); }
		}

		internal override string Kind {
			get { return Toggle ? "ToggleButton" : "Button"; }
		}

		public override bool ContainsImages {
			get { return FillType == ButtonFillTypes.Image || FillType == ButtonFillTypes.Images || FillType == ButtonFillTypes.Advanced; }
		}

		public override bool HasVerticalText {
			get { return FillType == ButtonFillTypes.CSS3Style; }
		}

		public override bool HasOuterBorder {
			get { return FillType == ButtonFillTypes.CSS3Style; }
		}

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(Button Other) {
			return FillType == Other.FillType && Font.Matches(Other.Font) && FontColor == Other.FontColor && Color == Other.Color
				&& BorderType == Other.BorderType && BorderWidth == Other.BorderWidth && BorderColor == Other.BorderColor && Image == Other.Image
				&& (CSS == null ? null : CSS.Value) == (Other.CSS == null ? null : Other.CSS.Value);
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(Button Other) {
			return MatchesStyle(Other) && UseMouseOver == Other.UseMouseOver && FontOverColor == Other.FontOverColor && OverColor == Other.OverColor
				&& BorderOverColor == Other.BorderOverColor && OverImage == Other.OverImage && (OverCSS == null ? null : OverCSS.Value) == (Other.OverCSS == null ? null : Other.OverCSS.Value);
		}

		/// <summary>
		/// Whether Other looks the same pressed.
		/// </summary>
		public bool MatchesPressStyle(Button Other) {
			return MatchesStyle(Other) && FontPressColor == Other.FontPressColor && PressColor == Other.PressColor
				&& BorderPressColor == Other.BorderPressColor && PressImage == Other.PressImage && (PressCSS == null ? null : PressCSS.Value) == (Other.PressCSS == null ? null : Other.PressCSS.Value);
		}

		/// <summary>
		/// The button at rest: the system look (a grey rounded face), its colour and border, text
		/// alone, a rounded face for a CSS style, or its picture; the text on top of all but pictures,
		/// centred unless the font keeps it to the right.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			HCColor TextColor = FontColor;
			switch (FillType) {
				case ButtonFillTypes.System:
					DrawRounded(Graphics, Bounds, new HCBrush(new HCRectangle(Bounds.X, Bounds.Y - 1, Bounds.Width, Bounds.Height + 2), new HCColor(250, 250, 250), new HCColor(221, 221, 221), 90), new HCColor(160, 160, 160), 1, 3 * Scale);
					TextColor = new HCColor(0, 0, 0);
					break;
				case ButtonFillTypes.CSS3Style:
					DrawRounded(Graphics, Bounds, new HCBrush(new HCRectangle(Bounds.X, Bounds.Y - 1, Bounds.Width, Bounds.Height + 2), new HCColor(74, 144, 217), new HCColor(45, 108, 168), 90), new HCColor(37, 90, 140), Math.Max(1, Scale), 6 * Scale);
					TextColor = new HCColor(255, 255, 255);
					break;
				case ButtonFillTypes.Text:
					break;
				case ButtonFillTypes.Image:
				case ButtonFillTypes.Images:
				case ButtonFillTypes.Advanced:
					HCImage Picture = ItemPainter.FindImage(Items, Image);
					if (Picture != null) {
						ItemPainter.DrawImage(Graphics, Picture, Bounds, ImageViewScale.Fit, 1, 1);
						return;
					}
					ItemPainter.DrawEditArea(Graphics, Bounds, new HCColor(120, 120, 120), NameIn(Items), Image, Scale);
					return;
				default:
					ItemPainter.PaintBox(Graphics, Bounds, true, Color, BorderType, BorderWidth, BorderColor, Scale);
					break;
			}
			ItemPainter.DrawText(Graphics, Content, Font, TextColor, Bounds, Scale, true, Font.Align != HAligns.Right);
		}

		static void DrawRounded(HCGraphics Graphics, HCRectangle Bounds, HCBrush Fill, HCColor Border, double Width, double Radius) {
			double D = Math.Min(Radius * 2, Math.Min(Bounds.Width, Bounds.Height) - Width);
			double L = Bounds.X + Width / 2, T = Bounds.Y + Width / 2, R = Bounds.Right - Width / 2, B = Bounds.Bottom - Width / 2;
			HCPath Path = new HCPath();
			if (D > 1) {
				Path.AddArc(L, T, D, D, 180, 90);
				Path.AddArc(R - D, T, D, D, 270, 90);
				Path.AddArc(R - D, B - D, D, D, 0, 90);
				Path.AddArc(L, B - D, D, D, 90, 90);
				Path.CloseFigure();
			} else {
				Path.AddRectangle(L, T, R - L, B - T);
			}
			ItemPainter.PaintPath(Graphics, Path, Fill, new HCPen(Border, Width));
		}
	}
}
