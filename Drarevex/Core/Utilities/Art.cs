/*
 * The look of the interface: sizes that follow the interface size setting (text, rows, gaps),
 * fonts and string formats, and helpers that draw buttons, images and text into a rectangle.
 * Dialogs draw their header through OnDrawDialogBack, which the program supplies.
 * InterfaceSize runs from 1 to 10 (the setting "InterfaceSize", 3 when unset); every size is its
 * size at 3 times 0.7 + InterfaceSize / 10, so 3 gives 24-pixel rows and 12-pixel text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Drarevex.Core.Utilities {
	public static class Art {
		public static event VEmpty OnInterfaceSizeChanged;
		/// <summary>
		/// Draws the header of a dialog and returns the rectangle left for its body.
		/// </summary>
		public static event Func<HCEvent, HCRectangle, HCRectangle> OnDrawDialogBack;
		/// <summary>
		/// Returns the body rectangle of a dialog without drawing.
		/// </summary>
		public static event Func<HCRectangle, HCRectangle> OnMeasureDialogMenu;

		static int MyInterfaceSize = 0;
		static readonly object Lock = new object();
		static Dictionary<float, HCFont> Fonts = new Dictionary<float, HCFont>();
		static Dictionary<float, HCFont> BoldFonts = new Dictionary<float, HCFont>();
		static StringFormat CenterLeftFormat = new StringFormat();

		static Art() {
			SFormat = new StringFormat();
			SCFormat = new StringFormat();
			SCFormat.Alignment = StringAlignment.Center;
			SCFormat.LineAlignment = StringAlignment.Center;
			CenterLeftFormat.LineAlignment = StringAlignment.Center;
			CenterLeftFormat.FormatFlags = StringFormatFlags.NoWrap;
			CenterLeftFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Where the toolbar sits: Left, Right, Top or Bottom. Kept in the setting
		/// "ToolbarPosition" (Top when unset), saved when set.
		/// </summary>
		public static string ToolbarPosition {
			get { return SoftwareSettings.GetString("ToolbarPosition", "Top"); }
			set {
				SoftwareSettings.SetString("ToolbarPosition", value);
				SoftwareSettings.Save();
			}
		}
		public static string FontName { get; set; } = "Arial";
		public static bool ShowNestIcons { get; set; } = true;

		/// <summary>
		/// The interface size, from 1 to 10. Setting it stores it (unsaved) and sizes the
		/// interface again.
		/// </summary>
		public static int InterfaceSize {
			get {
				if (MyInterfaceSize == 0) {
					MyInterfaceSize = SoftwareSettings.GetInteger("InterfaceSize", 3);
				}
				return MyInterfaceSize;
			}
			set {
				MyInterfaceSize = value;
				SoftwareSettings.SetInteger("InterfaceSize", value);
				ResizeInterface();
			}
		}
		static float Scale {
			get { return 0.7f + InterfaceSize / 10f; }
		}
		static int Scaled(int Pixels) {
			return (int)Math.Round(Pixels * Scale);
		}
		public static float TextHeight {
			get { return 12 * Scale; }
		}
		public static int Gap {
			get { return Scaled(4); }
		}
		public static int ShadowOffset {
			get { return Scaled(2); }
		}
		public static int MenuItemHeight {
			get { return Scaled(20); }
		}
		public static int NestItemHeight {
			get { return Scaled(24); }
		}
		public static int PanelTitleHeight {
			get { return Scaled(24); }
		}
		public static int PropertyMediumHeight {
			get { return Scaled(24); }
		}
		public static int DialogButtonHeight {
			get { return Scaled(30); }
		}
		public static int TimelineItemHeight {
			get { return Scaled(20); }
		}
		public static int TimelineSmallItemHeight {
			get { return Scaled(14); }
		}
		/// <summary>
		/// The pen that marks a drop place while dragging.
		/// </summary>
		public static HCPen DropPen {
			get {
				if (MyDropPen == null || MyDropPenColor != ArtColors.Highlight) {
					MyDropPenColor = ArtColors.Highlight;
					MyDropPen = new HCPen(MyDropPenColor, 2);
				}
				return MyDropPen;
			}
		}
		static HCPen MyDropPen;
		static HCColor MyDropPenColor;
		/// <summary>
		/// Format for text that starts at the left and wraps.
		/// </summary>
		public static StringFormat SFormat { get; private set; }
		/// <summary>
		/// Format for text centred both ways.
		/// </summary>
		public static StringFormat SCFormat { get; private set; }

		/// <summary>
		/// Sizes every control again after InterfaceSize or ToolbarPosition changed: raises
		/// OnInterfaceSizeChanged, then lays out and paints every open window again.
		/// </summary>
		public static void ResizeInterface() {
			if (OnInterfaceSizeChanged != null) {
				OnInterfaceSizeChanged();
			}
			foreach (Form Window in Application.OpenForms) {
				Window.PerformLayout();
				Window.Invalidate(true);
			}
		}

		/// <summary>
		/// Draws the dialog header through OnDrawDialogBack and gives the body rectangle; with no
		/// handler nothing is drawn and the body is all of Bounds.
		/// </summary>
		internal static HCRectangle DrawDialogBack(HCEvent e, HCRectangle Bounds) {
			if (OnDrawDialogBack != null) {
				return OnDrawDialogBack(e, Bounds);
			}
			return Bounds;
		}
		/// <summary>
		/// The body rectangle of a dialog through OnMeasureDialogMenu; all of Bounds with no
		/// handler.
		/// </summary>
		internal static HCRectangle MeasureDialogMenu(HCRectangle Bounds) {
			if (OnMeasureDialogMenu != null) {
				return OnMeasureDialogMenu(Bounds);
			}
			return Bounds;
		}

		static HCFont GetFont(Dictionary<float, HCFont> Cache, float Height, FontStyle Style) {
			lock (Lock) {
				HCFont Font;
				if (!Cache.TryGetValue(Height, out Font)) {
					Font = new HCFont(FontName, Height, Style);
					Cache[Height] = Font;
				}
				return Font;
			}
		}
		/// <summary>
		/// The interface font at Height pixels; one font is kept for each height.
		/// </summary>
		public static HCFont GetFont(float Height) {
			return GetFont(Fonts, Height, FontStyle.Regular);
		}
		public static HCFont GetFontBold(float Height) {
			return GetFont(BoldFonts, Height, FontStyle.Bold);
		}
		/// <summary>
		/// The colour made lighter (positive Amount) or darker (negative Amount): Amount is added
		/// to red, green and blue, kept within 0 to 255.
		/// </summary>
		public static HCColor Adjust(HCColor Color, int Amount) {
			return new HCColor(Color.A, new HCColor(Clip(Color.R + Amount), Clip(Color.G + Amount), Clip(Color.B + Amount)));
		}
		static int Clip(int Value) {
			return Math.Max(0, Math.Min(255, Value));
		}
		/// <summary>
		/// The colour Amount (0 to 1) of the way from A to B.
		/// </summary>
		static HCColor Mix(HCColor A, HCColor B, double Amount) {
			return new HCColor((int)(A.R + (B.R - A.R) * Amount), (int)(A.G + (B.G - A.G) * Amount), (int)(A.B + (B.B - A.B) * Amount));
		}
		/// <summary>
		/// A brush going from Color at the centre to GradientColor at the edge of Bounds; CenterX and
		/// CenterY move the centre, from -1 to 1.
		/// </summary>
		public static HCBrush CreateRadialGradient(HCRectangle Bounds, HCColor Color, HCColor GradientColor, double CenterX, double CenterY) {
			// The ellipse through the corners of Bounds, so the gradient covers all of it.
			float W = Bounds.Width * 1.4143f;
			float H = Bounds.Height * 1.4143f;
			float X = Bounds.Left + Bounds.Width / 2f;
			float Y = Bounds.Top + Bounds.Height / 2f;
			GraphicsPath Ellipse = new GraphicsPath();
			Ellipse.AddEllipse(X - W / 2, Y - H / 2, W, H);
			PathGradientBrush Brush = new PathGradientBrush(Ellipse);
			Brush.CenterPoint = new PointF(X + (float)CenterX * Bounds.Width / 2, Y + (float)CenterY * Bounds.Height / 2);
			Brush.CenterColor = Color.ToColor();
			Brush.SurroundColors = new Color[] { GradientColor.ToColor() };
			Ellipse.Dispose();
			return new HCBrush(Brush, Color);
		}

		/// <summary>
		/// The fill and border colours of a button in State: the highlight colour when pressed,
		/// shades of it when selected, focused (or default) and under the mouse, the plain button
		/// colour otherwise.
		/// </summary>
		static void GetButtonColors(PushButtonState State, out HCColor Fill, out HCColor Border) {
			HCColor Window = ArtColors.WindowBrush.Color;
			HCColor Highlight = ArtColors.Highlight;
			if ((State & PushButtonState.Pressed) != 0) {
				Fill = Highlight;
				Border = Adjust(Highlight, -30);
			} else if ((State & PushButtonState.Selected) != 0) {
				Fill = Mix(Window, Highlight, 0.35);
				Border = Highlight;
			} else if ((State & (PushButtonState.Focused | PushButtonState.Default)) != 0) {
				Fill = Mix(Window, Highlight, 0.25);
				Border = Highlight;
			} else if ((State & PushButtonState.Over) != 0) {
				Fill = Mix(Window, Highlight, 0.15);
				Border = Mix(Window, Highlight, 0.6);
			} else {
				Fill = ArtColors.ButtonColor;
				Border = Adjust(ArtColors.ButtonColor, -40);
			}
		}
		/// <summary>
		/// A button with rounded corners filling Bounds.
		/// </summary>
		public static void DrawButton(HCGraphics Graphics, HCRectangle Bounds, PushButtonState State) {
			HCColor Fill, Border;
			GetButtonColors(State, out Fill, out Border);
			double D = Math.Min(6, Math.Min(Bounds.Width, Bounds.Height) - 1);
			if (D < 2) {
				// Too small for round corners.
				DrawRecButton(Graphics, Bounds, State);
				return;
			}
			double L = Bounds.Left, T = Bounds.Top, R = Bounds.Right - 1, B = Bounds.Bottom - 1;
			HCPath Path = new HCPath();
			Path.AddArc(L, T, D, D, 180, 90);
			Path.AddArc(R - D, T, D, D, 270, 90);
			Path.AddArc(R - D, B - D, D, D, 0, 90);
			Path.AddArc(L, B - D, D, D, 90, 90);
			Path.CloseFigure();
			HCBrush FillBrush = new HCBrush(Fill);
			HCPen BorderPen = new HCPen(Border);
			Graphics.FillPath(FillBrush, Path);
			Graphics.DrawPath(BorderPen, Path);
			FillBrush.Dispose();
			BorderPen.Dispose();
		}
		/// <summary>
		/// DrawButton with square corners.
		/// </summary>
		public static void DrawRecButton(HCGraphics Graphics, HCRectangle Bounds, PushButtonState State) {
			HCColor Fill, Border;
			GetButtonColors(State, out Fill, out Border);
			HCBrush FillBrush = new HCBrush(Fill);
			HCPen BorderPen = new HCPen(Border);
			Graphics.FillRectangle(FillBrush, Bounds);
			Graphics.DrawRectangle(BorderPen, new HCRectangle(Bounds.Left, Bounds.Top, Bounds.Width - 1, Bounds.Height - 1));
			FillBrush.Dispose();
			BorderPen.Dispose();
		}
		/// <summary>
		/// Draws the image as large as fits in Bounds, keeping its shape, in the middle.
		/// </summary>
		public static void DrawImageInCentre(HCGraphics Graphics, HCImage Image, HCRectangle Bounds) {
			double Zoom = Math.Min((double)Bounds.Width / Image.Width, (double)Bounds.Height / Image.Height);
			double W = Image.Width * Zoom;
			double H = Image.Height * Zoom;
			Graphics.DrawImage(Image, Bounds.Left + (Bounds.Width - W) / 2, Bounds.Top + (Bounds.Height - H) / 2, W, H);
		}
		/// <summary>
		/// DrawImageInCentre inside Bounds made smaller by Padding on each side.
		/// </summary>
		public static void DrawImageInCentre(HCGraphics Graphics, HCImage Image, HCRectangle Bounds, int Padding) {
			DrawImageInCentre(Graphics, Image, new HCRectangle(Bounds.Left + Padding, Bounds.Top + Padding, Bounds.Width - Padding - Padding, Bounds.Height - Padding - Padding));
		}
		/// <summary>
		/// Draws the image as large as fits in Bounds, keeping its shape, at the left and
		/// in the middle from top to bottom.
		/// </summary>
		public static void DrawImageInCentreLeft(HCGraphics Graphics, HCImage Image, HCRectangle Bounds) {
			double Zoom = Math.Min((double)Bounds.Width / Image.Width, (double)Bounds.Height / Image.Height);
			double W = Image.Width * Zoom;
			double H = Image.Height * Zoom;
			Graphics.DrawImage(Image, Bounds.Left, Bounds.Top + (Bounds.Height - H) / 2, W, H);
		}
		/// <summary>
		/// Draws the image into Bounds faded to Opacity (0 to 1) and without colour.
		/// </summary>
		public static void DrawImageDisabled(HCGraphics Graphics, HCImage Image, HCRectangle Bounds, float Opacity) {
			// Each of red, green and blue becomes the same mix of the three (the eye's weights),
			// and alpha is multiplied by Opacity.
			ColorMatrix Matrix = new ColorMatrix(new float[][] {
				new float[] { .3f, .3f, .3f, 0, 0 },
				new float[] { .59f, .59f, .59f, 0, 0 },
				new float[] { .11f, .11f, .11f, 0, 0 },
				new float[] { 0, 0, 0, Opacity, 0 },
				new float[] { 0, 0, 0, 0, 1 }
			});
			using (ImageAttributes Attributes = new ImageAttributes()) {
				Attributes.SetColorMatrix(Matrix);
				Graphics.Graphics.DrawImage(Image.Bitmap, new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, Attributes);
			}
		}
		public static void DrawTextInCenter(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			Graphics.DrawString(Text, GetFont(Height), Brush, Bounds, SCFormat);
		}
		/// <summary>
		/// Draws one line of text at the left of Bounds, in the middle from top to bottom, cut
		/// short with an ellipsis when it does not fit.
		/// </summary>
		public static void DrawTextInCenterLeft(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			Graphics.DrawString(Text, GetFont(Height), Brush, Bounds, CenterLeftFormat);
		}
		public static void DrawBoldTextInCenter(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			Graphics.DrawString(Text, GetFontBold(Height), Brush, Bounds, SCFormat);
		}
		public static void DrawBoldTextInCenterLeft(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			Graphics.DrawString(Text, GetFontBold(Height), Brush, Bounds, CenterLeftFormat);
		}
		/// <summary>
		/// Draws text from (X, Y), wrapped to Width when Wrap is true. RTL makes the text run right to
		/// left. Align is the side the lines keep to.
		/// </summary>
		public static void RenderText(HCGraphics Graphics, string Text, HCFont Font, HCBrush Brush, int X, int Y, int Width, HAligns Align, bool Wrap, bool RTL) {
			if (string.IsNullOrEmpty(Text)) {
				return;
			}
			StringFormat Format = new StringFormat();
			// Near is the right side when the text runs right to left.
			Format.Alignment = (Align == HAligns.Right) != RTL ? StringAlignment.Far : StringAlignment.Near;
			if (RTL) {
				Format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}
			if (!Wrap) {
				Format.FormatFlags |= StringFormatFlags.NoWrap;
			}
			HCSizeD Size = Graphics.MeasureString(Text, Font, Width, Format);
			Graphics.DrawString(Text, Font, Brush, new HCRectangle(X, Y, Width, (int)Math.Ceiling(Size.Height) + 1), Format);
			Format.Dispose();
		}
		/// <summary>
		/// The size RenderText takes for the text wrapped to Width.
		/// </summary>
		public static HCSizeD MeasureRenderText(HCGraphics Graphics, string Text, HCFont Font, int Width) {
			return Graphics.MeasureString(Text, Font, Width, SFormat);
		}
	}
}
