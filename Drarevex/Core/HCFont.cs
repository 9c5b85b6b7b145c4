/*
 * A font: family name, size in pixels and style.
 */
using System;
using System.Drawing;

namespace Drarevex.Core {
	public class HCFont {
		public float Size { get; set; }

		public HCFont(string Name, double NewSize) {
			Size = (float)NewSize;
		}

		public HCFont(string Name, double NewSize, FontStyle Style) {
			Size = (float)NewSize;
		}

		public void Dispose() {
			throw new NotImplementedException();
		}
	}
}
