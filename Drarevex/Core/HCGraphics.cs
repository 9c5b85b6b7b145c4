/*
 * Draws on a control or an image: lines, shapes, paths, images and text, with clipping, saved
 * states, rotation and three smoothing levels. Wraps a System.Drawing.Graphics.
 */
using System;
using System.Drawing;

namespace Drarevex.Core {
	public class HCGraphics {
		public static HCGraphics FromImage(HCImage Image) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The area drawing is clipped to.
		/// </summary>
		public HCRectangle ClipBounds {
			get { throw new NotImplementedException(); }
		}

		public void Dispose() {
			throw new NotImplementedException();
		}

		public void Clear(HCColor Color) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// No anti-aliasing, nearest-neighbour image scaling.
		/// </summary>
		public void Rough() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Anti-aliased shapes.
		/// </summary>
		public void Smooth() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Anti-aliased shapes and text, high-quality image scaling.
		/// </summary>
		public void VerySmooth() {
			throw new NotImplementedException();
		}

		public void SaveState() {
			throw new NotImplementedException();
		}

		public void RestoreState() {
			throw new NotImplementedException();
		}

		public void ClipRectangle(HCRectangle Box, GraphicsClipTypes Type) {
			throw new NotImplementedException();
		}

		public void ClipPath(HCPath Path, GraphicsClipTypes Type) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Rotates what is drawn next by Angle degrees clockwise around (X, Y).
		/// </summary>
		public void RotateTransformAt(double Angle, double X, double Y) {
			throw new NotImplementedException();
		}

		public void DrawLine(HCPen Pen, int X1, int Y1, int X2, int Y2) {
			throw new NotImplementedException();
		}

		public void DrawLine(HCPen Pen, HCPoint A, HCPoint B) {
			throw new NotImplementedException();
		}

		public void DrawLineD(HCPen Pen, double X1, double Y1, double X2, double Y2) {
			throw new NotImplementedException();
		}

		public void DrawLineD(HCPen Pen, HCPointD A, HCPointD B) {
			throw new NotImplementedException();
		}

		public void DrawRectangle(HCPen Pen, HCRectangle Box) {
			throw new NotImplementedException();
		}

		public void FillRectangle(HCBrush Brush, HCRectangle Box) {
			throw new NotImplementedException();
		}

		public void FillRectangleD(HCBrush Brush, double X, double Y, double Width, double Height) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Fills without anti-aliasing, so the edges stay on whole pixels.
		/// </summary>
		public void FillFlatRectangle(HCBrush Brush, HCRectangle Box) {
			throw new NotImplementedException();
		}

		public void FillFlatRectangle(HCBrush Brush, int X, int Y, int Width, int Height) {
			throw new NotImplementedException();
		}

		public void DrawEllipse(HCPen Pen, double X, double Y, double Width, double Height) {
			throw new NotImplementedException();
		}

		public void FillEllipse(HCBrush Brush, HCRectangle Box) {
			throw new NotImplementedException();
		}

		public void FillEllipseD(HCBrush Brush, HCRectangleD Box) {
			throw new NotImplementedException();
		}

		public void DrawArc(HCPen Pen, HCRectangle Box, double StartAngle, double SweepAngle) {
			throw new NotImplementedException();
		}

		public void DrawPath(HCPen Pen, HCPath Path) {
			throw new NotImplementedException();
		}

		public void FillPath(HCBrush Brush, HCPath Path) {
			throw new NotImplementedException();
		}

		public void DrawImage(HCImage Image, double X, double Y, double Width, double Height) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Draws the part Source of Image into Box, inside the current clip.
		/// </summary>
		public void DrawImageWithClip(HCImage Image, HCRectangle Box, HCRectangle Source) {
			throw new NotImplementedException();
		}

		public void DrawString(string Text, HCFont Font, HCBrush Brush, double X, double Y, StringFormat Format) {
			throw new NotImplementedException();
		}

		public void DrawString(string Text, HCFont Font, HCBrush Brush, HCRectangle Box, StringFormat Format) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The size Text takes in Font when wrapped at Width.
		/// </summary>
		public HCSizeD MeasureString(string Text, HCFont Font, int Width, StringFormat Format) {
			throw new NotImplementedException();
		}
	}
}
