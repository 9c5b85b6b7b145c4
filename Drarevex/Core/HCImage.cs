/*
 * A bitmap in 32-bit ARGB: made blank at a size or loaded from a file, drawn on through
 * HCGraphics.FromImage, and saved as PNG, JPEG, GIF or icon. Wraps a System.Drawing.Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Drarevex.Core {
	public class HCImage {
		BitmapData MyData;

		/// <summary>
		/// The pixels as System.Drawing holds them.
		/// </summary>
		internal Bitmap Bitmap { get; private set; }

		/// <summary>
		/// A transparent image of the given size.
		/// </summary>
		public HCImage(int Width, int Height) {
			Bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
		}

		/// <summary>
		/// The image in the file Filename. The file is read whole and left unlocked.
		/// </summary>
		public HCImage(string Filename) {
			using (MemoryStream Data = new MemoryStream(File.ReadAllBytes(Filename)))
			using (Image Loaded = Image.FromStream(Data)) {
				Bitmap = Copy(Loaded);
			}
		}

		/// <summary>
		/// An image holding a copy of Source in 32-bit ARGB.
		/// </summary>
		internal HCImage(Image Source) {
			Bitmap = Copy(Source);
		}

		static Bitmap Copy(Image Source) {
			Bitmap Result = new Bitmap(Source.Width, Source.Height, PixelFormat.Format32bppArgb);
			using (Graphics G = Graphics.FromImage(Result)) {
				G.DrawImage(Source, new Rectangle(0, 0, Source.Width, Source.Height), 0, 0, Source.Width, Source.Height, GraphicsUnit.Pixel);
			}
			return Result;
		}

		public int Width {
			get { return Bitmap.Width; }
		}

		public int Height {
			get { return Bitmap.Height; }
		}

		public HCColor GetColor(int X, int Y) {
			return HCColor.FromColor(Bitmap.GetPixel(X, Y));
		}

		public HCColor GetColor(HCPoint Point) {
			return GetColor(Point.X, Point.Y);
		}

		/// <summary>
		/// Saves as PNG.
		/// </summary>
		public void Save(string Filename) {
			Save(Filename, HCImageFormats.Png);
		}

		public void Save(string Filename, HCImageFormats Format) {
			using (FileStream Output = File.Create(Filename)) {
				Save(Output, Format);
			}
		}

		public void Save(Stream Output, HCImageFormats Format) {
			switch (Format) {
				case HCImageFormats.Jpeg:
					Bitmap.Save(Output, ImageFormat.Jpeg);
					break;
				case HCImageFormats.Gif:
					Bitmap.Save(Output, ImageFormat.Gif);
					break;
				default:
					Bitmap.Save(Output, ImageFormat.Png);
					break;
			}
		}

		/// <summary>
		/// Saves as a Windows icon file: one 32-bit image, its transparency in the alpha.
		/// </summary>
		public void SaveICO(string Filename) {
			int MaskRow = (Width + 31) / 32 * 4;
			int DataSize = Width * Height * 4 + MaskRow * Height;
			using (BinaryWriter Writer = new BinaryWriter(File.Create(Filename))) {
				// Header: reserved, type 1 (icon), one image.
				Writer.Write((short)0);
				Writer.Write((short)1);
				Writer.Write((short)1);
				// Directory entry: sizes of 256 and more are written as 0.
				Writer.Write((byte)(Width >= 256 ? 0 : Width));
				Writer.Write((byte)(Height >= 256 ? 0 : Height));
				Writer.Write((byte)0);
				Writer.Write((byte)0);
				Writer.Write((short)1);
				Writer.Write((short)32);
				Writer.Write(40 + DataSize);
				Writer.Write(6 + 16);
				// Bitmap header: the height counts the colour rows and the mask rows.
				Writer.Write(40);
				Writer.Write(Width);
				Writer.Write(Height * 2);
				Writer.Write((short)1);
				Writer.Write((short)32);
				Writer.Write(0);
				Writer.Write(DataSize);
				Writer.Write(0);
				Writer.Write(0);
				Writer.Write(0);
				Writer.Write(0);
				// Colour rows bottom up, blue, green, red, alpha.
				for (int Y = Height - 1; Y >= 0; Y--) {
					for (int X = 0; X < Width; X++) {
						Color Pixel = Bitmap.GetPixel(X, Y);
						Writer.Write(Pixel.B);
						Writer.Write(Pixel.G);
						Writer.Write(Pixel.R);
						Writer.Write(Pixel.A);
					}
				}
				// The mask shows every pixel; the alpha gives the transparency.
				Writer.Write(new byte[MaskRow * Height]);
			}
		}

		/// <summary>
		/// Locks the pixels and returns the address of the first row: rows top to bottom, four
		/// bytes a pixel in the order blue, green, red, alpha. ReleasePointerToData unlocks them.
		/// </summary>
		public IntPtr CreatePointerToData() {
			MyData = Bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			return MyData.Scan0;
		}

		public void ReleasePointerToData() {
			Bitmap.UnlockBits(MyData);
			MyData = null;
		}

		public void Dispose() {
			Bitmap.Dispose();
		}
	}
}
