/*
 * A font: family name, size in pixels and style. Wraps a System.Drawing.Font.
 */
using System.Drawing;

namespace Drarevex.Core {
	public class HCFont {
		public float Size { get; set; }

		/// <summary>
		/// The font text is drawn with.
		/// </summary>
		internal Font Font { get; private set; }

		public HCFont(string Name, double NewSize)
			: this(Name, NewSize, FontStyle.Regular) {
		}

		public HCFont(string Name, double NewSize, FontStyle Style) {
			Size = (float)NewSize;
			Font = new Font(Name, Size, Style, GraphicsUnit.Pixel);
		}

		public void Dispose() {
			Font.Dispose();
		}
	}
}
