/*
 * Paints the parts the library items share on the stage: fills (solid, linear or radial
 * gradient), borders of a style and width, text in a WebFont, pictures fitted to a box in the
 * ways an image viewer knows, and the plain placeholder box of items the stage does not play
 * (videos, web pages ...). Sizes given in movie pixels are multiplied by the drawing scale.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Drarevex.Common.Animation {

	internal static class ItemPainter {
		/// <summary>
		/// A graphics on a one-pixel image, for measuring text outside of any drawing.
		/// </summary>
		static HCGraphics Measurer;

		public static bool IsFilled(FillTypes Type) {
			return Type != FillTypes.None && Type != FillTypes.NoFill;
		}

		public static bool IsRadial(FillTypes Type) {
			return Type == FillTypes.Radial || Type == FillTypes.RadialFill || Type == FillTypes.RadialGradient;
		}

		public static bool HasBorder(BorderTypes Type, int Width) {
			return Type != BorderTypes.None && Type != BorderTypes.NoBorder && Width > 0;
		}

		/// <summary>
		/// The brush of a fill over Box, or null for no fill. A linear gradient runs from Color to
		/// GradientColor at Angle degrees; a radial one from Color in the middle (moved by CenterX and
		/// CenterY, -50 to 50 percent) to GradientColor at the edge.
		/// </summary>
		public static HCBrush CreateFill(FillTypes Type, HCColor Color, HCColor GradientColor, double Angle, double CenterX, double CenterY, HCRectangle Box) {
			if (!IsFilled(Type))
				return null;
			if (Box.Width < 1 || Box.Height < 1)
				return new HCBrush(Color);
			if (Type == FillTypes.Gradient)
				return new HCBrush(new HCRectangle(Box.X - 1, Box.Y - 1, Box.Width + 2, Box.Height + 2), Color, GradientColor, (float)Angle);
			if (IsRadial(Type))
				return Art.CreateRadialGradient(Box, Color, GradientColor, CenterX / 50, CenterY / 50);
			return new HCBrush(Color);
		}

		/// <summary>
		/// The pen of a border Width wide (already scaled), or null for no border.
		/// </summary>
		public static HCPen CreateBorder(BorderTypes Type, double Width, HCColor Color) {
			if (Type == BorderTypes.None || Type == BorderTypes.NoBorder || Width <= 0)
				return null;
			HCPen Pen = new HCPen(Color, Width);
			Pen.DashStyle = Type;
			return Pen;
		}

		/// <summary>
		/// Fills and outlines Path; either may be null.
		/// </summary>
		public static void PaintPath(HCGraphics Graphics, HCPath Path, HCBrush Fill, HCPen Border) {
			if (Fill != null) {
				Graphics.FillPath(Fill, Path);
				Fill.Dispose();
			}
			if (Border != null) {
				Graphics.DrawPath(Border, Path);
				Border.Dispose();
			}
		}

		/// <summary>
		/// Fills Box and draws a border of Width movie pixels inside its edge.
		/// </summary>
		public static void PaintBox(HCGraphics Graphics, HCRectangle Box, bool Filled, HCColor Color, BorderTypes BorderType, int BorderWidth, HCColor BorderColor, double Scale) {
			if (Filled) {
				HCBrush Fill = new HCBrush(Color);
				Graphics.FillRectangle(Fill, Box);
				Fill.Dispose();
			}
			if (HasBorder(BorderType, BorderWidth)) {
				double Width = Math.Max(1, BorderWidth * Scale);
				HCPath Path = new HCPath();
				Path.AddRectangle(Box.X + Width / 2, Box.Y + Width / 2, Box.Width - Width, Box.Height - Width);
				PaintPath(Graphics, Path, null, CreateBorder(BorderType, Width, BorderColor));
			}
		}

		/// <summary>
		/// Box made smaller by Amount on each side.
		/// </summary>
		public static HCRectangle Inset(HCRectangle Box, int Amount) {
			return new HCRectangle(Box.X + Amount, Box.Y + Amount, Math.Max(0, Box.Width - Amount * 2), Math.Max(0, Box.Height - Amount * 2));
		}

		/// <summary>
		/// The font at its size times Scale (one pixel at least).
		/// </summary>
		public static HCFont CreateFont(WebFont Font, double Scale) {
			return new HCFont(Font.GetFontName(), Math.Max(1, Font.FontSize * Scale), Font.GetFontStyle());
		}

		/// <summary>
		/// The layout of text in Font: its alignment in both directions and whether it wraps.
		/// </summary>
		public static StringFormat CreateFormat(WebFont Font, bool Wrap) {
			StringFormat Format = new StringFormat(StringFormat.GenericTypographic);
			Format.Alignment = Font.Align == HAligns.Left ? StringAlignment.Near : Font.Align == HAligns.Right ? StringAlignment.Far : StringAlignment.Center;
			Format.LineAlignment = Font.VerticalAlign == VAligns.Top ? StringAlignment.Near : Font.VerticalAlign == VAligns.Bottom ? StringAlignment.Far : StringAlignment.Center;
			Format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			if (!Wrap)
				Format.FormatFlags |= StringFormatFlags.NoWrap;
			Format.Trimming = StringTrimming.None;
			return Format;
		}

		/// <summary>
		/// Draws Text inside Box in Font and Color, aligned as the font says and wrapped at the
		/// box's width when Wrap is set; what falls outside the box is cut off.
		/// </summary>
		public static void DrawText(HCGraphics Graphics, string Text, WebFont Font, HCColor Color, HCRectangle Box, double Scale, bool Wrap) {
			DrawText(Graphics, Text, Font, Color, Box, Scale, Wrap, false);
		}

		/// <summary>
		/// DrawText, with the lines centred from side to side when Centre is set (as on a button).
		/// </summary>
		public static void DrawText(HCGraphics Graphics, string Text, WebFont Font, HCColor Color, HCRectangle Box, double Scale, bool Wrap, bool Centre) {
			if (string.IsNullOrEmpty(Text) || Box.Width < 1 || Box.Height < 1)
				return;
			HCFont DrawFont = CreateFont(Font, Scale);
			HCBrush Brush = new HCBrush(Color);
			StringFormat Format = CreateFormat(Font, Wrap);
			if (Centre)
				Format.Alignment = StringAlignment.Center;
			// The layout rectangle clips the text to the box.
			Graphics.Graphics.DrawString(Text, DrawFont.Font, Brush.Brush, new RectangleF(Box.X, Box.Y, Box.Width, Box.Height), Format);
			Format.Dispose();
			Brush.Dispose();
			DrawFont.Dispose();
		}

		/// <summary>
		/// The size Text takes in Font at its own size, unwrapped (or wrapped at Width when it is
		/// above 0), rounded up to whole pixels.
		/// </summary>
		public static HCSize MeasureText(string Text, WebFont Font, int Width) {
			if (Measurer == null)
				Measurer = HCGraphics.FromImage(new HCImage(1, 1));
			HCFont MeasureFont = CreateFont(Font, 1);
			StringFormat Format = CreateFormat(Font, Width > 0);
			SizeF Size = Measurer.Graphics.MeasureString(string.IsNullOrEmpty(Text) ? " " : Text, MeasureFont.Font, Width > 0 ? Width : 100000, Format);
			Format.Dispose();
			MeasureFont.Dispose();
			return new HCSize((int)Math.Ceiling(Size.Width) + 1, (int)Math.Ceiling(Size.Height) + 1);
		}

		/// <summary>
		/// The library image of that name, or null.
		/// </summary>
		public static HCImage FindImage(Library Items, string Name) {
			if (Items == null || string.IsNullOrEmpty(Name))
				return null;
			BitmapItem Item = Items[Name] as BitmapItem;
			return Item == null ? null : Item.Bitmap;
		}

		/// <summary>
		/// Draws Image into Box as Scale says: Fit stretches it over the box, FitCenter makes it as
		/// large as fits keeping its shape, Fill covers the whole box keeping its shape, Center
		/// shows it at its own size (times Zoom) in the middle. Opacity is from 0 to 1.
		/// </summary>
		public static void DrawImage(HCGraphics Graphics, HCImage Image, HCRectangle Box, ImageViewScale Scale, double Zoom, double Opacity) {
			if (Image == null || Box.Width < 1 || Box.Height < 1 || Opacity <= 0)
				return;
			double W = Box.Width, H = Box.Height;
			if (Scale == ImageViewScale.FitCenter || Scale == ImageViewScale.Fill) {
				double Ratio = (double)Box.Width / Image.Width;
				double RatioY = (double)Box.Height / Image.Height;
				Ratio = Scale == ImageViewScale.Fill ? Math.Max(Ratio, RatioY) : Math.Min(Ratio, RatioY);
				W = Image.Width * Ratio;
				H = Image.Height * Ratio;
			} else if (Scale == ImageViewScale.Center) {
				W = Image.Width * Zoom;
				H = Image.Height * Zoom;
			}
			RectangleF Target = new RectangleF((float)(Box.X + (Box.Width - W) / 2), (float)(Box.Y + (Box.Height - H) / 2), (float)W, (float)H);
			// Only the part of the image inside the box is drawn, with no clip: a clip path as
			// large as a big image is more than libgdiplus converts.
			RectangleF Shown = RectangleF.Intersect(Target, new RectangleF(Box.X, Box.Y, Box.Width, Box.Height));
			float PixelsX = Image.Width / Target.Width, PixelsY = Image.Height / Target.Height;
			RectangleF Source = new RectangleF((Shown.X - Target.X) * PixelsX, (Shown.Y - Target.Y) * PixelsY, Shown.Width * PixelsX, Shown.Height * PixelsY);
			if (Opacity >= 1) {
				Graphics.Graphics.DrawImage(Image.Bitmap, Shown, Source, GraphicsUnit.Pixel);
			} else {
				ColorMatrix Matrix = new ColorMatrix();
				Matrix.Matrix33 = (float)Opacity;
				using (ImageAttributes Attributes = new ImageAttributes()) {
					Attributes.SetColorMatrix(Matrix);
					Graphics.Graphics.DrawImage(Image.Bitmap, new PointF[] { Shown.Location, new PointF(Shown.Right, Shown.Top), new PointF(Shown.Left, Shown.Bottom) }, Source, GraphicsUnit.Pixel, Attributes);
				}
			}
		}

		/// <summary>
		/// The box that stands for an item the stage does not play: Back filled, a border, the
		/// item's kind and name in the middle.
		/// </summary>
		public static void DrawPlaceholder(HCGraphics Graphics, HCRectangle Box, HCColor Back, HCColor Fore, string Kind, string Name, double Scale) {
			if (Box.Width < 1 || Box.Height < 1)
				return;
			HCBrush Fill = new HCBrush(Back);
			Graphics.FillRectangle(Fill, Box);
			Fill.Dispose();
			HCPen Border = new HCPen(Fore, 1);
			Graphics.DrawRectangle(Border, new HCRectangle(Box.X, Box.Y, Box.Width - 1, Box.Height - 1));
			Border.Dispose();
			DrawLabel(Graphics, Box, Fore, Kind, Name, Scale);
		}

		/// <summary>
		/// The kind of the item and, below it, its name, in the middle of Box.
		/// </summary>
		public static void DrawLabel(HCGraphics Graphics, HCRectangle Box, HCColor Fore, string Kind, string Name, double Scale) {
			string Text = string.IsNullOrEmpty(Name) ? Kind : Kind + "\n" + Name;
			HCFont Font = new HCFont(Art.FontName, Math.Max(6, Math.Min(13 * Scale, Box.Height / 3.0)));
			HCBrush Brush = new HCBrush(Fore);
			StringFormat Format = new StringFormat();
			Format.Alignment = StringAlignment.Center;
			Format.LineAlignment = StringAlignment.Center;
			Format.Trimming = StringTrimming.EllipsisCharacter;
			Graphics.Graphics.DrawString(Text, Font.Font, Brush.Brush, new RectangleF(Box.X + 2, Box.Y + 2, Box.Width - 4, Box.Height - 4), Format);
			Format.Dispose();
			Brush.Dispose();
			Font.Dispose();
		}

		/// <summary>
		/// A dashed outline over a light wash, for the items that only show while the movie is
		/// edited (hot spots, hidden fields, sounds), with their kind and name.
		/// </summary>
		public static void DrawEditArea(HCGraphics Graphics, HCRectangle Box, HCColor Color, string Kind, string Name, double Scale) {
			if (Box.Width < 1 || Box.Height < 1)
				return;
			HCBrush Fill = new HCBrush(new HCColor(48, Color));
			Graphics.FillRectangle(Fill, Box);
			Fill.Dispose();
			HCPen Border = new HCPen(Color, 1);
			Border.DashStyle = BorderTypes.Dashed;
			Graphics.DrawRectangle(Border, new HCRectangle(Box.X, Box.Y, Box.Width - 1, Box.Height - 1));
			Border.Dispose();
			DrawLabel(Graphics, Box, Color, Kind, Name, Scale);
		}

		/// <summary>
		/// A path of straight lines through the points, given as fractions (0 to 1) of Box.
		/// </summary>
		public static void AddPolygon(HCPath Path, HCRectangleD Box, params double[] Points) {
			PointF[] Corners = new PointF[Points.Length / 2];
			for (int i = 0; i < Corners.Length; i++)
				Corners[i] = new PointF((float)(Box.X + Points[i * 2] * Box.Width), (float)(Box.Y + Points[i * 2 + 1] * Box.Height));
			Path.Path.AddPolygon(Corners);
		}

		/// <summary>
		/// The path as SVG path data ("M", "L", "C" and "Z" commands).
		/// </summary>
		public static string ToSVG(HCPath Path) {
			return ToPathData(Path, 1, "M", "L", "C", "Z", " ");
		}

		/// <summary>
		/// The path as VML path data ("m", "l", "c", "x" and "e"), in tenths of the path's units.
		/// </summary>
		public static string ToVML(HCPath Path) {
			return ToPathData(Path, 10, "m", "l", "c", "x", ",") + " e";
		}

		static string ToPathData(HCPath Path, double Multiply, string Move, string Line, string Curve, string Close, string Separator) {
			System.Text.StringBuilder Data = new System.Text.StringBuilder();
			if (Path.Path.PointCount == 0)
				return "";
			PointF[] Points = Path.Path.PathPoints;
			byte[] Types = Path.Path.PathTypes;
			string Last = null;
			for (int i = 0; i < Points.Length; i++) {
				int Kind = Types[i] & 7;
				string Command = Kind == 0 ? Move : Kind == 1 ? Line : Curve;
				if (Command != Last || Kind == 0) {
					Data.Append(Data.Length > 0 ? " " : "").Append(Command);
					Last = Command;
				}
				Data.Append(" ").Append(Number(Points[i].X * Multiply, Multiply)).Append(Separator).Append(Number(Points[i].Y * Multiply, Multiply));
				if ((Types[i] & 0x80) != 0) {
					Data.Append(" ").Append(Close);
					Last = null;
				}
			}
			return Data.ToString();
		}

		static string Number(double Value, double Multiply) {
			return Multiply > 1 ? Math.Round(Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : Math.Round(Value, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
