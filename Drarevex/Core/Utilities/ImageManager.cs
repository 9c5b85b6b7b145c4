/*
 * The program's icons by name. A name with no image gives a blank image; Alternate asks for the
 * second version of the icon, drawn for the plain state of the theme.
 * Icons.Load adds the images it finds; any other name gets a transparent image of the usual size
 * for its kind (names starting Large 128, Medium 64, Small 16, others 32 pixels square), made once
 * and kept.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Drarevex.Core.Utilities {
	public static class ImageManager {
		static Dictionary<string, HCImage> Images = new Dictionary<string, HCImage>();
		static Dictionary<string, Icon> IconCache = new Dictionary<string, Icon>();
		static readonly object Lock = new object();

		/// <summary>
		/// Keeps Image under Name; an alternate version is kept under Name + ".Alternate".
		/// </summary>
		internal static void Add(string Name, HCImage Image) {
			lock (Lock) {
				Images[Name] = Image;
			}
		}

		public static HCImage Get(string Name) {
			lock (Lock) {
				HCImage Image;
				if (!Images.TryGetValue(Name, out Image)) {
					int Size = 32;
					if (Name.StartsWith("Large")) {
						Size = 128;
					} else if (Name.StartsWith("Medium")) {
						Size = 64;
					} else if (Name.StartsWith("Small")) {
						Size = 16;
					}
					Image = new HCImage(Size, Size);
					Images[Name] = Image;
				}
				return Image;
			}
		}
		/// <summary>
		/// The alternate version of the icon when Alternate is true and there is one, otherwise
		/// Get(Name).
		/// </summary>
		public static HCImage Get(string Name, bool Alternate) {
			if (Alternate) {
				lock (Lock) {
					HCImage Image;
					if (Images.TryGetValue(Name + ".Alternate", out Image)) {
						return Image;
					}
				}
			}
			return Get(Name);
		}
		/// <summary>
		/// The named image as a window icon, made once and kept.
		/// </summary>
		public static Icon GetIconFromImage(string Name) {
			lock (Lock) {
				Icon Result;
				if (!IconCache.TryGetValue(Name, out Result)) {
					using (MemoryStream Data = new MemoryStream()) {
						Get(Name).Save(Data, HCImageFormats.Png);
						Data.Position = 0;
						using (Bitmap Picture = new Bitmap(Data)) {
							Result = Icon.FromHandle(Picture.GetHicon());
						}
					}
					IconCache[Name] = Result;
				}
				return Result;
			}
		}
	}
}
