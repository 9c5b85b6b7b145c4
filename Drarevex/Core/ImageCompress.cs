/*
 * Writes images as files (PNG, JPEG or GIF as ImageExport asks) or as base64 text for embedding
 * in web pages.
 */
using System;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public static class ImageCompress {
		/// <summary>
		/// Saves the image in the format Export asks and returns the file extension used.
		/// Filename may be changed to that extension when ChangeExtension is true.
		/// </summary>
		public static string SaveHCImage(HCImage Image, string Filename, ImageExport Export, bool ChangeExtension) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Saves the image as JPEG with Quality from 0 to 1.
		/// </summary>
		public static void SaveJpeg(HCImage Image, string Filename, float Quality) {
			throw new NotImplementedException();
		}
		public static string SaveBase64Image(HCImage Image, ImageExport Export) {
			throw new NotImplementedException();
		}
		public static string SaveBase64Jpeg(HCImage Image, float Quality) {
			throw new NotImplementedException();
		}
	}
}
