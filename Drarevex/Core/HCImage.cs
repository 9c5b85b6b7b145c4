/*
 * A bitmap in 32-bit ARGB: made blank at a size or loaded from a file, drawn on through
 * HCGraphics.FromImage, and saved as PNG, JPEG, GIF or icon.
 */
using System;
using System.IO;

namespace Drarevex.Core {
	public class HCImage {
		/// <summary>
		/// A transparent image of the given size.
		/// </summary>
		public HCImage(int Width, int Height) {
		}

		/// <summary>
		/// The image in the file Filename.
		/// </summary>
		public HCImage(string Filename) {
		}

		public int Width {
			get { throw new NotImplementedException(); }
		}

		public int Height {
			get { throw new NotImplementedException(); }
		}

		public HCColor GetColor(int X, int Y) {
			throw new NotImplementedException();
		}

		public HCColor GetColor(HCPoint Point) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Saves as PNG.
		/// </summary>
		public void Save(string Filename) {
			throw new NotImplementedException();
		}

		public void Save(string Filename, HCImageFormats Format) {
			throw new NotImplementedException();
		}

		public void Save(Stream Output, HCImageFormats Format) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Saves as a Windows icon file.
		/// </summary>
		public void SaveICO(string Filename) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Locks the pixels and returns the address of the first row: rows top to bottom, four
		/// bytes a pixel in the order blue, green, red, alpha. ReleasePointerToData unlocks them.
		/// </summary>
		public IntPtr CreatePointerToData() {
			throw new NotImplementedException();
		}

		public void ReleasePointerToData() {
			throw new NotImplementedException();
		}

		public void Dispose() {
			throw new NotImplementedException();
		}
	}
}
