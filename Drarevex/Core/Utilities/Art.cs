/*
 * The look of the interface: sizes that follow the interface size setting (text, rows, gaps),
 * fonts and string formats, and helpers that draw buttons, images and text into a rectangle.
 * Dialogs draw their header through OnDrawDialogBack, which the program supplies.
 */
using System;
using System.Drawing;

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

		/// <summary>
		/// Where the toolbar sits: Left, Right, Top or Bottom.
		/// </summary>
		public static string ToolbarPosition { get; set; }
		public static string FontName { get; set; }
		public static bool ShowNestIcons { get; set; }

		/// <summary>
		/// The interface size in percent.
		/// </summary>
		public static int InterfaceSize {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		public static float TextHeight {
			get { throw new NotImplementedException(); }
		}
		public static int Gap {
			get { throw new NotImplementedException(); }
		}
		public static int ShadowOffset {
			get { throw new NotImplementedException(); }
		}
		public static int MenuItemHeight {
			get { throw new NotImplementedException(); }
		}
		public static int NestItemHeight {
			get { throw new NotImplementedException(); }
		}
		public static int PanelTitleHeight {
			get { throw new NotImplementedException(); }
		}
		public static int PropertyMediumHeight {
			get { throw new NotImplementedException(); }
		}
		public static int DialogButtonHeight {
			get { throw new NotImplementedException(); }
		}
		public static int TimelineItemHeight {
			get { throw new NotImplementedException(); }
		}
		public static int TimelineSmallItemHeight {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// The pen that marks a drop place while dragging.
		/// </summary>
		public static HCPen DropPen {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// Format for text that starts at the left and wraps.
		/// </summary>
		public static StringFormat SFormat {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// Format for text centred both ways.
		/// </summary>
		public static StringFormat SCFormat {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Sizes every control again after InterfaceSize or ToolbarPosition changed.
		/// </summary>
		public static void ResizeInterface() {
			throw new NotImplementedException();
		}
		public static HCFont GetFont(float Height) {
			throw new NotImplementedException();
		}
		public static HCFont GetFontBold(float Height) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The colour made lighter (positive Amount) or darker (negative Amount).
		/// </summary>
		public static HCColor Adjust(HCColor Color, int Amount) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// A brush going from Color at the centre to GradientColor at the edge of Bounds; CenterX and
		/// CenterY move the centre, from -1 to 1.
		/// </summary>
		public static HCBrush CreateRadialGradient(HCRectangle Bounds, HCColor Color, HCColor GradientColor, double CenterX, double CenterY) {
			throw new NotImplementedException();
		}
		public static void DrawButton(HCGraphics Graphics, HCRectangle Bounds, PushButtonState State) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// DrawButton with square corners.
		/// </summary>
		public static void DrawRecButton(HCGraphics Graphics, HCRectangle Bounds, PushButtonState State) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Draws the image as large as fits in Bounds, keeping its shape, in the middle.
		/// </summary>
		public static void DrawImageInCentre(HCGraphics Graphics, HCImage Image, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// DrawImageInCentre inside Bounds made smaller by Padding on each side.
		/// </summary>
		public static void DrawImageInCentre(HCGraphics Graphics, HCImage Image, HCRectangle Bounds, int Padding) {
			throw new NotImplementedException();
		}
		public static void DrawImageInCentreLeft(HCGraphics Graphics, HCImage Image, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Draws the image faded to Opacity (0 to 1) and without colour.
		/// </summary>
		public static void DrawImageDisabled(HCGraphics Graphics, HCImage Image, HCRectangle Bounds, float Opacity) {
			throw new NotImplementedException();
		}
		public static void DrawTextInCenter(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
		public static void DrawTextInCenterLeft(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
		public static void DrawBoldTextInCenter(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
		public static void DrawBoldTextInCenterLeft(HCGraphics Graphics, string Text, float Height, HCBrush Brush, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Draws text from (X, Y), wrapped to Width when Wrap is true. RTL makes the text run right to
		/// left.
		/// </summary>
		public static void RenderText(HCGraphics Graphics, string Text, HCFont Font, HCBrush Brush, int X, int Y, int Width, HAligns Align, bool Wrap, bool RTL) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The size RenderText takes for the text wrapped to Width.
		/// </summary>
		public static HCSizeD MeasureRenderText(HCGraphics Graphics, string Text, HCFont Font, int Width) {
			throw new NotImplementedException();
		}
	}
}
