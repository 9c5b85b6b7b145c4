/*
 * Filters for the image editor. Each gives a new image and leaves the one passed in unchanged.
 * Pixel filters work on a copy of the pixels (four bytes a pixel: blue, green, red, alpha); the
 * shape changes (flips, turns, tilts) draw through System.Drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Drarevex.Core {
	public static class ImageEffects {
		static Random MyRandom = new Random();

		/// <summary>
		/// Fills the area of like colour around (X, Y); Tolerance is in percent.
		/// </summary>
		public static HCImage FloodFill(HCImage Image, int X, int Y, HCColor Color, int Tolerance) {
			int Width = Image.Width;
			int Height = Image.Height;
			byte[] Data = GetPixels(Image);
			byte[] Result = (byte[])Data.Clone();
			// A neighbour joins the area when none of its four channels differs from the start
			// pixel's by more than the tolerance.
			int Limit = Tolerance * 255 / 100;
			int Start = (Y * Width + X) * 4;
			bool[] Done = new bool[Width * Height];
			Stack<int> Open = new Stack<int>();
			Open.Push(Y * Width + X);
			Done[Y * Width + X] = true;
			while (Open.Count > 0) {
				int P = Open.Pop();
				int I = P * 4;
				Result[I] = Color.B;
				Result[I + 1] = Color.G;
				Result[I + 2] = Color.R;
				Result[I + 3] = Color.A;
				int PX = P % Width;
				int PY = P / Width;
				if (PX > 0) Visit(Data, Start, Limit, P - 1, Done, Open);
				if (PX < Width - 1) Visit(Data, Start, Limit, P + 1, Done, Open);
				if (PY > 0) Visit(Data, Start, Limit, P - Width, Done, Open);
				if (PY < Height - 1) Visit(Data, Start, Limit, P + Width, Done, Open);
			}
			return FromPixels(Result, Width, Height);
		}

		static void Visit(byte[] Data, int Start, int Limit, int P, bool[] Done, Stack<int> Open) {
			if (Done[P]) return;
			int I = P * 4;
			for (int C = 0; C < 4; C++) {
				if (Math.Abs(Data[I + C] - Data[Start + C]) > Limit) return;
			}
			Done[P] = true;
			Open.Push(P);
		}

		/// <summary>
		/// Original with the pixels painted in Mask made transparent.
		/// </summary>
		public static HCImage Erase(HCImage Original, HCImage Mask) {
			byte[] Data = GetPixels(Original);
			byte[] MaskData = GetPixels(Mask);
			// The mask's alpha is how much of a pixel goes: 255 clears it, 102 leaves 60 %.
			for (int I = 3; I < Data.Length; I += 4) {
				Data[I] = (byte)(Data[I] * (255 - MaskData[I]) / 255);
			}
			return FromPixels(Data, Original.Width, Original.Height);
		}

		/// <summary>
		/// Each pixel becomes the mean of itself and its eight neighbours (those inside the image).
		/// </summary>
		public static HCImage Blur(HCImage Image) {
			int Width = Image.Width;
			int Height = Image.Height;
			byte[] Data = GetPixels(Image);
			byte[] Result = new byte[Data.Length];
			for (int Y = 0; Y < Height; Y++) {
				for (int X = 0; X < Width; X++) {
					int Count = 0;
					int[] Sum = new int[4];
					for (int NY = Math.Max(0, Y - 1); NY <= Math.Min(Height - 1, Y + 1); NY++) {
						for (int NX = Math.Max(0, X - 1); NX <= Math.Min(Width - 1, X + 1); NX++) {
							int I = (NY * Width + NX) * 4;
							for (int C = 0; C < 4; C++) Sum[C] += Data[I + C];
							Count++;
						}
					}
					int R = (Y * Width + X) * 4;
					for (int C = 0; C < 4; C++) Result[R + C] = (byte)(Sum[C] / Count);
				}
			}
			return FromPixels(Result, Width, Height);
		}

		/// <summary>
		/// Each colour channel becomes five times itself less its four direct neighbours; the alpha
		/// stays.
		/// </summary>
		public static HCImage Sharpen(HCImage Image) {
			int Width = Image.Width;
			int Height = Image.Height;
			byte[] Data = GetPixels(Image);
			byte[] Result = (byte[])Data.Clone();
			for (int Y = 0; Y < Height; Y++) {
				for (int X = 0; X < Width; X++) {
					int I = (Y * Width + X) * 4;
					int Left = (Y * Width + Math.Max(0, X - 1)) * 4;
					int Right = (Y * Width + Math.Min(Width - 1, X + 1)) * 4;
					int Up = (Math.Max(0, Y - 1) * Width + X) * 4;
					int Down = (Math.Min(Height - 1, Y + 1) * Width + X) * 4;
					for (int C = 0; C < 3; C++) {
						Result[I + C] = Clamp(5 * Data[I + C] - Data[Left + C] - Data[Right + C] - Data[Up + C] - Data[Down + C]);
					}
				}
			}
			return FromPixels(Result, Width, Height);
		}

		public static HCImage Grayscale(HCImage Image) {
			byte[] Data = GetPixels(Image);
			for (int I = 0; I < Data.Length; I += 4) {
				byte Gray = Clamp((int)(Data[I + 2] * 0.299 + Data[I + 1] * 0.587 + Data[I] * 0.114));
				Data[I] = Gray;
				Data[I + 1] = Gray;
				Data[I + 2] = Gray;
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		public static HCImage Sepia(HCImage Image) {
			byte[] Data = GetPixels(Image);
			for (int I = 0; I < Data.Length; I += 4) {
				int B = Data[I];
				int G = Data[I + 1];
				int R = Data[I + 2];
				Data[I + 2] = Clamp((int)(R * 0.393 + G * 0.769 + B * 0.189));
				Data[I + 1] = Clamp((int)(R * 0.349 + G * 0.686 + B * 0.168));
				Data[I] = Clamp((int)(R * 0.272 + G * 0.534 + B * 0.131));
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		/// <summary>
		/// Inverts the colour channels; the alpha stays.
		/// </summary>
		public static HCImage Negative(HCImage Image) {
			byte[] Data = GetPixels(Image);
			for (int I = 0; I < Data.Length; I += 4) {
				Data[I] = (byte)(255 - Data[I]);
				Data[I + 1] = (byte)(255 - Data[I + 1]);
				Data[I + 2] = (byte)(255 - Data[I + 2]);
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		/// <summary>
		/// Puts a soft black shadow, half as opaque as the image, under it, shifted down and right
		/// by a fiftieth of the image's size (at least two pixels). The size stays.
		/// </summary>
		public static HCImage Shadow(HCImage Image) {
			int Width = Image.Width;
			int Height = Image.Height;
			int Offset = Math.Max(2, Math.Max(Width, Height) / 50);
			byte[] Data = GetPixels(Image);
			byte[] Dark = new byte[Data.Length];
			for (int Y = Offset; Y < Height; Y++) {
				for (int X = Offset; X < Width; X++) {
					Dark[(Y * Width + X) * 4 + 3] = (byte)(Data[((Y - Offset) * Width + X - Offset) * 4 + 3] / 2);
				}
			}
			HCImage Shade = FromPixels(Dark, Width, Height);
			HCImage Result = Blur(Shade);
			Shade.Dispose();
			using (Graphics G = Graphics.FromImage(Result.Bitmap)) {
				G.DrawImage(Image.Bitmap, new Rectangle(0, 0, Width, Height), 0, 0, Width, Height, GraphicsUnit.Pixel);
			}
			return Result;
		}

		/// <summary>
		/// Lighter for a positive Amount, darker for a negative one.
		/// </summary>
		public static HCImage Brighten(HCImage Image, int Amount) {
			byte[] Data = GetPixels(Image);
			for (int I = 0; I < Data.Length; I += 4) {
				for (int C = 0; C < 3; C++) Data[I + C] = Clamp(Data[I + C] + Amount);
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		/// <summary>
		/// A positive Amount pulls the colours toward middle gray (128 makes every pixel gray); a
		/// negative one pushes them away from it, up to twice the distance at -128.
		/// </summary>
		public static HCImage Contrast(HCImage Image, int Amount) {
			double Factor = (128 - Amount) / 128.0;
			byte[] Data = GetPixels(Image);
			for (int I = 0; I < Data.Length; I += 4) {
				for (int C = 0; C < 3; C++) Data[I + C] = Clamp((int)Math.Round(128 + (Data[I + C] - 128) * Factor));
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		/// <summary>
		/// Moves each pixel's brightness by a random step of up to Amount either way.
		/// </summary>
		public static HCImage Noise(HCImage Image, int Amount) {
			byte[] Data = GetPixels(Image);
			for (int I = 0; I < Data.Length; I += 4) {
				int Step = MyRandom.Next(-Amount, Amount + 1);
				for (int C = 0; C < 3; C++) Data[I + C] = Clamp(Data[I + C] + Step);
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		/// <summary>
		/// Mixes Color into every pixel by Strength percent.
		/// </summary>
		public static HCImage Tint(HCImage Image, HCColor Color, int Strength) {
			byte[] Data = GetPixels(Image);
			byte[] Tint = { Color.B, Color.G, Color.R };
			for (int I = 0; I < Data.Length; I += 4) {
				for (int C = 0; C < 3; C++) Data[I + C] = Clamp(Data[I + C] + (Tint[C] - Data[I + C]) * Strength / 100);
			}
			return FromPixels(Data, Image.Width, Image.Height);
		}

		/// <summary>
		/// Slants the image sideways: Amount runs from -90 to 90, and 90 moves each row one pixel
		/// further right than the row below it (the top leans right). The image widens to hold it.
		/// </summary>
		public static HCImage TiltX(HCImage Image, int Amount) {
			float Slant = -Amount / 90f;
			int Extra = (int)Math.Ceiling(Math.Abs(Slant) * Image.Height);
			HCImage Result = new HCImage(Image.Width + Extra, Image.Height);
			using (Graphics G = Graphics.FromImage(Result.Bitmap)) {
				G.InterpolationMode = InterpolationMode.HighQualityBicubic;
				G.Transform = new Matrix(1, 0, Slant, 1, Slant < 0 ? Extra : 0, 0);
				G.DrawImage(Image.Bitmap, 0, 0, Image.Width, Image.Height);
			}
			return Result;
		}

		/// <summary>
		/// Slants the image up or down: 90 moves each column one pixel higher than the column to
		/// its left (the right side rises). The image grows taller to hold it.
		/// </summary>
		public static HCImage TiltY(HCImage Image, int Amount) {
			float Slant = -Amount / 90f;
			int Extra = (int)Math.Ceiling(Math.Abs(Slant) * Image.Width);
			HCImage Result = new HCImage(Image.Width, Image.Height + Extra);
			using (Graphics G = Graphics.FromImage(Result.Bitmap)) {
				G.InterpolationMode = InterpolationMode.HighQualityBicubic;
				G.Transform = new Matrix(1, Slant, 0, 1, 0, Slant < 0 ? Extra : 0);
				G.DrawImage(Image.Bitmap, 0, 0, Image.Width, Image.Height);
			}
			return Result;
		}

		public static HCImage FlipHorizontal(HCImage Image) {
			return Turned(Image, RotateFlipType.RotateNoneFlipX);
		}

		public static HCImage FlipVertical(HCImage Image) {
			return Turned(Image, RotateFlipType.RotateNoneFlipY);
		}

		public static HCImage RotateClockwise(HCImage Image) {
			return Turned(Image, RotateFlipType.Rotate90FlipNone);
		}

		public static HCImage RotateAnticlockwise(HCImage Image) {
			return Turned(Image, RotateFlipType.Rotate270FlipNone);
		}

		static HCImage Turned(HCImage Image, RotateFlipType Turn) {
			HCImage Result = new HCImage(Image.Bitmap);
			Result.Bitmap.RotateFlip(Turn);
			return Result;
		}

		static byte Clamp(int Value) {
			return (byte)(Value < 0 ? 0 : Value > 255 ? 255 : Value);
		}

		/// <summary>
		/// A copy of the image's pixels, rows top to bottom, blue, green, red, alpha.
		/// </summary>
		static byte[] GetPixels(HCImage Image) {
			byte[] Data = new byte[Image.Width * Image.Height * 4];
			Marshal.Copy(Image.CreatePointerToData(), Data, 0, Data.Length);
			Image.ReleasePointerToData();
			return Data;
		}

		static HCImage FromPixels(byte[] Data, int Width, int Height) {
			HCImage Result = new HCImage(Width, Height);
			Marshal.Copy(Data, 0, Result.CreatePointerToData(), Data.Length);
			Result.ReleasePointerToData();
			return Result;
		}
	}
}
