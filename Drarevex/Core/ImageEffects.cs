/*
 * Filters for the image editor. Each gives a new image and leaves the one passed in unchanged.
 */
using System;

namespace Drarevex.Core {
	public static class ImageEffects {
		/// <summary>
		/// Fills the area of like colour around (X, Y); Tolerance is in percent.
		/// </summary>
		public static HCImage FloodFill(HCImage Image, int X, int Y, HCColor Color, int Tolerance) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Original with the pixels painted in Mask made transparent.
		/// </summary>
		public static HCImage Erase(HCImage Original, HCImage Mask) {
			throw new NotImplementedException();
		}
		public static HCImage Blur(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage Sharpen(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage Grayscale(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage Sepia(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage Negative(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage Shadow(HCImage Image) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Lighter for a positive Amount, darker for a negative one.
		/// </summary>
		public static HCImage Brighten(HCImage Image, int Amount) {
			throw new NotImplementedException();
		}
		public static HCImage Contrast(HCImage Image, int Amount) {
			throw new NotImplementedException();
		}
		public static HCImage Noise(HCImage Image, int Amount) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Mixes Color into every pixel by Strength percent.
		/// </summary>
		public static HCImage Tint(HCImage Image, HCColor Color, int Strength) {
			throw new NotImplementedException();
		}
		public static HCImage TiltX(HCImage Image, int Amount) {
			throw new NotImplementedException();
		}
		public static HCImage TiltY(HCImage Image, int Amount) {
			throw new NotImplementedException();
		}
		public static HCImage FlipHorizontal(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage FlipVertical(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage RotateClockwise(HCImage Image) {
			throw new NotImplementedException();
		}
		public static HCImage RotateAnticlockwise(HCImage Image) {
			throw new NotImplementedException();
		}
	}
}
