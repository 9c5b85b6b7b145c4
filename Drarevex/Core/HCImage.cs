/*
 * A bitmap in 32-bit ARGB: made blank at a size or loaded from a file, drawn on through
 * HCGraphics.FromImage, and saved as PNG, JPEG, GIF or icon. Wraps a System.Drawing.Bitmap.
 * A GIF is written here, not by System.Drawing: a 256-colour global palette that is the same for
 * every image, so the GIF exporter can splice the images of several frames behind one palette.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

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
					SaveGIF(Output);
					break;
				default:
					Bitmap.Save(Output, ImageFormat.Png);
					break;
			}
		}

		/// <summary>
		/// Writes a GIF89a of one image: the 6-byte signature and 7-byte screen descriptor, a
		/// 768-byte global palette (216 colours of a 6x6x6 cube, 39 greys and, at index 255, the
		/// colour of pixels less than half opaque), the image descriptor at byte 781, the image
		/// compressed by LZW in 8-bit codes, and the closing 0x3B.
		/// </summary>
		void SaveGIF(Stream Output) {
			BinaryWriter Writer = new BinaryWriter(Output);
			Writer.Write(new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a' });
			Writer.Write((short)Width);
			Writer.Write((short)Height);
			// A global palette of 2^(7+1) colours, 8 bits a channel; background index 0.
			Writer.Write(new byte[] { 0xF7, 0, 0 });
			for (int i = 0; i < 256; i++) {
				if (i < 216)
					Writer.Write(new byte[] { (byte)(i / 36 * 51), (byte)(i / 6 % 6 * 51), (byte)(i % 6 * 51) });
				else
					Writer.Write(new byte[] { GIFGrey(i - 216), GIFGrey(i - 216), GIFGrey(i - 216) });
			}
			Writer.Write((byte)0x2C);
			Writer.Write((short)0);
			Writer.Write((short)0);
			Writer.Write((short)Width);
			Writer.Write((short)Height);
			Writer.Write((byte)0);

			int[] Pixels = new int[Width * Height];
			BitmapData Data = Bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int Y = 0; Y < Height; Y++)
				Marshal.Copy(Data.Scan0 + Y * Data.Stride, Pixels, Y * Width, Width);
			Bitmap.UnlockBits(Data);

			// LZW as GIF has it: codes start at 9 bits and grow to 12; at 4096 entries a clear
			// code starts the table again. The codes go out low bit first in blocks of up to 255.
			MemoryStream Codes = new MemoryStream();
			Dictionary<int, int> Table = new Dictionary<int, int>();
			int Bits = 0, BitCount = 0, CodeSize = 9, Next = 258;
			Action<int> Emit = Code => {
				Bits |= Code << BitCount;
				for (BitCount += CodeSize; BitCount >= 8; BitCount -= 8, Bits >>= 8)
					Codes.WriteByte((byte)Bits);
			};
			Emit(256);
			int Prefix = GIFIndex(Pixels[0]);
			for (int i = 1; i < Pixels.Length; i++) {
				int Index = GIFIndex(Pixels[i]);
				int Code;
				if (Table.TryGetValue(Prefix << 8 | Index, out Code)) {
					Prefix = Code;
					continue;
				}
				Emit(Prefix);
				if (Next < 4096) {
					Table[Prefix << 8 | Index] = Next++;
					if (Next > 1 << CodeSize && CodeSize < 12)
						CodeSize++;
				} else {
					Emit(256);
					Table.Clear();
					Next = 258;
					CodeSize = 9;
				}
				Prefix = Index;
			}
			Emit(Prefix);
			// The reader adds one more entry on the last code, which may widen the end code.
			if (Next == 1 << CodeSize && CodeSize < 12)
				CodeSize++;
			Emit(257);
			if (BitCount > 0)
				Codes.WriteByte((byte)Bits);

			Writer.Write((byte)8);
			byte[] Compressed = Codes.ToArray();
			for (int Start = 0; Start < Compressed.Length; Start += 255) {
				int Length = Math.Min(255, Compressed.Length - Start);
				Writer.Write((byte)Length);
				Writer.Write(Compressed, Start, Length);
			}
			Writer.Write((byte)0);
			Writer.Write((byte)0x3B);
			Writer.Flush();
		}

		/// <summary>
		/// The level of grey Number (0 to 38) of the GIF palette, evenly between black and white.
		/// </summary>
		static byte GIFGrey(int Number) {
			return (byte)((Number + 1) * 255 / 40);
		}

		/// <summary>
		/// The GIF palette index nearest to an ARGB pixel: the nearer of the cube colour and the
		/// grey, or 255 for a pixel less than half opaque.
		/// </summary>
		static int GIFIndex(int Pixel) {
			if ((Pixel >> 24 & 255) < 128)
				return 255;
			int R = Pixel >> 16 & 255, G = Pixel >> 8 & 255, B = Pixel & 255;
			int CR = (R + 25) / 51, CG = (G + 25) / 51, CB = (B + 25) / 51;
			int CubeDistance = Square(R - CR * 51) + Square(G - CG * 51) + Square(B - CB * 51);
			int Grey = Math.Min(38, Math.Max(0, ((R + G + B) * 40 / 3 + 127) / 255 - 1));
			int Level = GIFGrey(Grey);
			if (Square(R - Level) + Square(G - Level) + Square(B - Level) < CubeDistance)
				return 216 + Grey;
			return CR * 36 + CG * 6 + CB;
		}

		static int Square(int Value) {
			return Value * Value;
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
