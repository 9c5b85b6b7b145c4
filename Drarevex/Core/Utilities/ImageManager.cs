/*
 * The program's icons by name. A name with no image gives a blank image; Alternate asks for the
 * second version of the icon, drawn for the plain state of the theme.
 */
using System;
using System.Drawing;

namespace Drarevex.Core.Utilities {
	public static class ImageManager {
		public static HCImage Get(string Name) {
			throw new NotImplementedException();
		}
		public static HCImage Get(string Name, bool Alternate) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The named image as a window icon.
		/// </summary>
		public static Icon GetIconFromImage(string Name) {
			throw new NotImplementedException();
		}
	}
}
