/*
 * The system clipboard: text, images and the program's own data stored under a format name.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class HCClipboard {
		public static void SetText(string Text) {
			Clipboard.SetText(Text);
		}

		public static void SetData(string Format, object Data) {
			Clipboard.SetData(Format, Data);
		}

		public static object GetData(string Format) {
			return Clipboard.GetData(Format);
		}

		public static bool ContainsData(string Format) {
			return Clipboard.ContainsData(Format);
		}

		public static bool ContainsImage() {
			return Clipboard.ContainsImage();
		}

		public static HCImage GetImage() {
			using (System.Drawing.Image Image = Clipboard.GetImage()) {
				return new HCImage(Image);
			}
		}
	}
}
