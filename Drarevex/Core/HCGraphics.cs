/*
 * Draws on a control or an image: lines, shapes, paths, images and text, with clipping, saved
 * states, rotation and three smoothing levels. Wraps a System.Drawing.Graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Drarevex.Core {
	public class HCGraphics {
		Stack<GraphicsState> MyStates = new Stack<GraphicsState>();
		/// <summary>
		/// The area being rendered, as the clip stood when this was made.
		/// </summary>
		Region MyRenderArea;

		/// <summary>
		/// The graphics drawing is done on.
		/// </summary>
		internal Graphics Graphics { get; private set; }

		internal HCGraphics(Graphics NewGraphics) {
			Graphics = NewGraphics;
			MyRenderArea = NewGraphics.Clip;
		}

		public static HCGraphics FromImage(HCImage Image) {
			return new HCGraphics(Graphics.FromImage(Image.Bitmap));
		}

		/// <summary>
		/// The area drawing is clipped to.
		/// </summary>
		public HCRectangle ClipBounds {
			get { return ToRectangle(Graphics.ClipBounds); }
		}

		static HCRectangle ToRectangle(RectangleF Box) {
			int Left = (int)Math.Floor(Box.Left);
			int Top = (int)Math.Floor(Box.Top);
			return new HCRectangle(Left, Top, (int)Math.Ceiling(Box.Right) - Left, (int)Math.Ceiling(Box.Bottom) - Top);
		}

		static Rectangle ToRectangle(HCRectangle Box) {
			return new Rectangle(Box.X, Box.Y, Box.Width, Box.Height);
		}

		public void Dispose() {
			MyRenderArea.Dispose();
			Graphics.Dispose();
		}

		public void Clear(HCColor Color) {
			Graphics.Clear(Color.ToColor());
		}

		/// <summary>
		/// No anti-aliasing, nearest-neighbour image scaling.
		/// </summary>
		public void Rough() {
			Graphics.SmoothingMode = SmoothingMode.None;
			Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			Graphics.PixelOffsetMode = PixelOffsetMode.Half;
			Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
		}

		/// <summary>
		/// Anti-aliased shapes.
		/// </summary>
		public void Smooth() {
			Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Graphics.InterpolationMode = InterpolationMode.Bilinear;
			Graphics.PixelOffsetMode = PixelOffsetMode.Default;
			Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
		}

		/// <summary>
		/// Anti-aliased shapes and text, high-quality image scaling.
		/// </summary>
		public void VerySmooth() {
			Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			Graphics.PixelOffsetMode = PixelOffsetMode.Default;
			Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		}

		public void SaveState() {
			MyStates.Push(Graphics.Save());
		}

		public void RestoreState() {
			Graphics.Restore(MyStates.Pop());
		}

		public void ClipRectangle(HCRectangle Box, GraphicsClipTypes Type) {
			switch (Type) {
				case GraphicsClipTypes.Replace:
					Graphics.SetClip(ToRectangle(Box), CombineMode.Replace);
					break;
				case GraphicsClipTypes.Intersect:
					Graphics.SetClip(ToRectangle(Box), CombineMode.Intersect);
					break;
				case GraphicsClipTypes.Exclude:
					Graphics.SetClip(ToRectangle(Box), CombineMode.Exclude);
					break;
				case GraphicsClipTypes.Render:
					Graphics.SetClip(ToRectangle(Box), CombineMode.Replace);
					Graphics.SetClip(MyRenderArea, CombineMode.Intersect);
					break;
			}
		}

		public void ClipPath(HCPath Path, GraphicsClipTypes Type) {
			switch (Type) {
				case GraphicsClipTypes.Replace:
					Graphics.SetClip(Path.Path, CombineMode.Replace);
					break;
				case GraphicsClipTypes.Intersect:
					Graphics.SetClip(Path.Path, CombineMode.Intersect);
					break;
				case GraphicsClipTypes.Exclude:
					// Mono leaves an unclipped canvas whole when a path is excluded from it, so
					// the clip is first bounded by what is visible.
					Graphics.SetClip(Graphics.VisibleClipBounds, CombineMode.Intersect);
					Graphics.SetClip(Path.Path, CombineMode.Exclude);
					break;
				case GraphicsClipTypes.Render:
					Graphics.SetClip(Path.Path, CombineMode.Replace);
					Graphics.SetClip(MyRenderArea, CombineMode.Intersect);
					break;
			}
		}

		/// <summary>
		/// Rotates what is drawn next by Angle degrees clockwise around (X, Y).
		/// </summary>
		public void RotateTransformAt(double Angle, double X, double Y) {
			Graphics.TranslateTransform((float)X, (float)Y);
			Graphics.RotateTransform((float)Angle);
			Graphics.TranslateTransform((float)-X, (float)-Y);
		}

		public void DrawLine(HCPen Pen, int X1, int Y1, int X2, int Y2) {
			Graphics.DrawLine(Pen.Pen, X1, Y1, X2, Y2);
		}

		public void DrawLine(HCPen Pen, HCPoint A, HCPoint B) {
			Graphics.DrawLine(Pen.Pen, A.X, A.Y, B.X, B.Y);
		}

		public void DrawLineD(HCPen Pen, double X1, double Y1, double X2, double Y2) {
			Graphics.DrawLine(Pen.Pen, (float)X1, (float)Y1, (float)X2, (float)Y2);
		}

		public void DrawLineD(HCPen Pen, HCPointD A, HCPointD B) {
			DrawLineD(Pen, A.X, A.Y, B.X, B.Y);
		}

		public void DrawRectangle(HCPen Pen, HCRectangle Box) {
			Graphics.DrawRectangle(Pen.Pen, Box.X, Box.Y, Box.Width, Box.Height);
		}

		public void FillRectangle(HCBrush Brush, HCRectangle Box) {
			Graphics.FillRectangle(Brush.Brush, Box.X, Box.Y, Box.Width, Box.Height);
		}

		public void FillRectangleD(HCBrush Brush, double X, double Y, double Width, double Height) {
			Graphics.FillRectangle(Brush.Brush, (float)X, (float)Y, (float)Width, (float)Height);
		}

		/// <summary>
		/// Fills without anti-aliasing, so the edges stay on whole pixels.
		/// </summary>
		public void FillFlatRectangle(HCBrush Brush, HCRectangle Box) {
			FillFlatRectangle(Brush, Box.X, Box.Y, Box.Width, Box.Height);
		}

		public void FillFlatRectangle(HCBrush Brush, int X, int Y, int Width, int Height) {
			SmoothingMode Smoothing = Graphics.SmoothingMode;
			PixelOffsetMode Offset = Graphics.PixelOffsetMode;
			Graphics.SmoothingMode = SmoothingMode.None;
			Graphics.PixelOffsetMode = PixelOffsetMode.Default;
			Graphics.FillRectangle(Brush.Brush, X, Y, Width, Height);
			Graphics.SmoothingMode = Smoothing;
			Graphics.PixelOffsetMode = Offset;
		}

		public void DrawEllipse(HCPen Pen, double X, double Y, double Width, double Height) {
			Graphics.DrawEllipse(Pen.Pen, (float)X, (float)Y, (float)Width, (float)Height);
		}

		public void FillEllipse(HCBrush Brush, HCRectangle Box) {
			Graphics.FillEllipse(Brush.Brush, ToRectangle(Box));
		}

		public void FillEllipseD(HCBrush Brush, HCRectangleD Box) {
			Graphics.FillEllipse(Brush.Brush, (float)Box.X, (float)Box.Y, (float)Box.Width, (float)Box.Height);
		}

		public void DrawArc(HCPen Pen, HCRectangle Box, double StartAngle, double SweepAngle) {
			Graphics.DrawArc(Pen.Pen, ToRectangle(Box), (float)StartAngle, (float)SweepAngle);
		}

		public void DrawPath(HCPen Pen, HCPath Path) {
			Graphics.DrawPath(Pen.Pen, Path.Path);
		}

		public void FillPath(HCBrush Brush, HCPath Path) {
			Graphics.FillPath(Brush.Brush, Path.Path);
		}

		public void DrawImage(HCImage Image, double X, double Y, double Width, double Height) {
			Graphics.DrawImage(Image.Bitmap, (float)X, (float)Y, (float)Width, (float)Height);
		}

		/// <summary>
		/// Draws the part Source of Image into Box, inside the current clip.
		/// </summary>
		public void DrawImageWithClip(HCImage Image, HCRectangle Box, HCRectangle Source) {
			Graphics.DrawImage(Image.Bitmap, ToRectangle(Box), ToRectangle(Source), GraphicsUnit.Pixel);
		}

		public void DrawString(string Text, HCFont Font, HCBrush Brush, double X, double Y, StringFormat Format) {
			Graphics.DrawString(Text, Font.Font, Brush.Brush, (float)X, (float)Y, Format);
		}

		public void DrawString(string Text, HCFont Font, HCBrush Brush, HCRectangle Box, StringFormat Format) {
			Graphics.DrawString(Text, Font.Font, Brush.Brush, ToRectangle(Box), Format);
		}

		/// <summary>
		/// The size Text takes in Font when wrapped at Width.
		/// </summary>
		public HCSizeD MeasureString(string Text, HCFont Font, int Width, StringFormat Format) {
			SizeF Size = Graphics.MeasureString(Text, Font.Font, Width, Format);
			return new HCSizeD { Width = Size.Width, Height = Size.Height };
		}
	}
}
