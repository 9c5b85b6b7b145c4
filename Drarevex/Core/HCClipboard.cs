/*
 * The system clipboard: text, images and the program's own data stored under a format name.
 */
using System;

namespace Drarevex.Core {
	public static class HCClipboard {
		public static void SetText(string Text) {
			throw new NotImplementedException();
		}

		public static void SetData(string Format, object Data) {
			throw new NotImplementedException();
		}

		public static bool ContainsData(string Format) {
			throw new NotImplementedException();
		}

		public static bool ContainsImage() {
			throw new NotImplementedException();
		}

		public static HCImage GetImage() {
			throw new NotImplementedException();
		}
	}
}
