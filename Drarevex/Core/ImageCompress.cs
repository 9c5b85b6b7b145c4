/*
 * Writes images as files (PNG, JPEG or GIF as ImageExport asks) or as base64 text for embedding
 * in web pages. The JPEG kinds (Jpeg, JPG, HighQuality) are written as JPEG; MediumQuality is
 * JPEG when the image has no see-through pixel and PNG otherwise; every other kind is PNG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public static class ImageCompress {
		const float HighQuality = 0.9f;
		const float MediumQuality = 0.75f;

		/// <summary>
		/// Saves the image in the format Export asks and returns the file extension used, without
		/// the dot ("png" or "jpg"). When ChangeExtension is true the file gets that extension in
		/// place of its own; otherwise it is written under Filename as given.
		/// </summary>
		public static string SaveHCImage(HCImage Image, string Filename, ImageExport Export, bool ChangeExtension) {
			string Extension = ExtensionOf(Image, Export);
			if (ChangeExtension)
				Filename = Path.ChangeExtension(Filename, Extension);
			using (FileStream Output = File.Create(Filename))
				Write(Image, Output, Export, Extension);
			return Extension;
		}
		/// <summary>
		/// Saves the image as JPEG with Quality from 0 to 1.
		/// </summary>
		public static void SaveJpeg(HCImage Image, string Filename, float Quality) {
			using (FileStream Output = File.Create(Filename))
				WriteJpeg(Image, Output, Quality);
		}
		/// <summary>
		/// The image as a data address for a page ("data:image/png;base64,..."), in the format
		/// Export asks.
		/// </summary>
		public static string SaveBase64Image(HCImage Image, ImageExport Export) {
			string Extension = ExtensionOf(Image, Export);
			using (MemoryStream Output = new MemoryStream()) {
				Write(Image, Output, Export, Extension);
				return DataAddress(Extension == "jpg" ? "jpeg" : "png", Output);
			}
		}
		/// <summary>
		/// The image as a JPEG data address with Quality from 0 to 1.
		/// </summary>
		public static string SaveBase64Jpeg(HCImage Image, float Quality) {
			using (MemoryStream Output = new MemoryStream()) {
				WriteJpeg(Image, Output, Quality);
				return DataAddress("jpeg", Output);
			}
		}

		static string DataAddress(string Kind, MemoryStream Data) {
			return "data:image/" + Kind + ";base64," + Convert.ToBase64String(Data.ToArray());
		}
		static string ExtensionOf(HCImage Image, ImageExport Export) {
			switch (Export) {
				case ImageExport.Jpeg:
				case ImageExport.JPG:
				case ImageExport.HighQuality:
					return "jpg";
				case ImageExport.MediumQuality:
					return IsOpaque(Image) ? "jpg" : "png";
				default:
					return "png";
			}
		}
		static void Write(HCImage Image, Stream Output, ImageExport Export, string Extension) {
			if (Extension == "png")
				Image.Save(Output, HCImageFormats.Png);
			else
				WriteJpeg(Image, Output, Export == ImageExport.MediumQuality ? MediumQuality : HighQuality);
		}
		static void WriteJpeg(HCImage Image, Stream Output, float Quality) {
			ImageCodecInfo Codec = Array.Find(ImageCodecInfo.GetImageEncoders(), C => C.FormatID == ImageFormat.Jpeg.Guid);
			using (EncoderParameters Parameters = new EncoderParameters(1)) {
				Parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Round(Quality * 100));
				Image.Bitmap.Save(Output, Codec, Parameters);
			}
		}
		static bool IsOpaque(HCImage Image) {
			Bitmap Pixels = Image.Bitmap;
			for (int Y = 0; Y < Pixels.Height; Y++)
				for (int X = 0; X < Pixels.Width; X++)
					if (Pixels.GetPixel(X, Y).A < 255)
						return false;
			return true;
		}
	}
}
