/*
 * A size in whole pixels; it converts to a System.Drawing.Size.
 */
using System.Drawing;

namespace Drarevex.Core {
	public class HCSize {
		public int Width { get; set; }
		public int Height { get; set; }

		public HCSize() {
		}

		public HCSize(int NewWidth, int NewHeight) {
			Width = NewWidth;
			Height = NewHeight;
		}

		public static implicit operator Size(HCSize Value) {
			return new Size(Value.Width, Value.Height);
		}
	}
}
