/*
 * Shades of one theme colour, as ArtColors.CurrentGUI gives them: a brightness from 0 (dark) to
 * 255 (light) gives a brush or a pen of that shade. Brightness 128 is the theme colour itself;
 * below it the shade goes towards black, above it towards white. A dark theme turns the scale
 * over, so light shades become dark ones. Brushes are made once per brightness and shared (never
 * dispose them); a pen is new at every call, for the caller to change and dispose.
 */
namespace Drarevex.Core.Utilities {
	public class GUIColors {
		HCColor Base;
		bool Invert;
		HCBrush[] Brushes = new HCBrush[256];

		internal GUIColors(HCColor NewBase, bool NewInvert) {
			Base = NewBase;
			Invert = NewInvert;
		}

		/// <summary>
		/// The colour of the shade.
		/// </summary>
		internal HCColor GetColor(int Brightness) {
			if (Invert) {
				Brightness = 255 - Brightness;
			}
			if (Brightness <= 128) {
				return new HCColor(Base.R * Brightness / 128, Base.G * Brightness / 128, Base.B * Brightness / 128);
			}
			int Light = Brightness - 128;
			return new HCColor(Base.R + (255 - Base.R) * Light / 127, Base.G + (255 - Base.G) * Light / 127, Base.B + (255 - Base.B) * Light / 127);
		}

		public HCBrush GetBrush(int Brightness) {
			if (Brushes[Brightness] == null) {
				Brushes[Brightness] = new HCBrush(GetColor(Brightness));
			}
			return Brushes[Brightness];
		}
		/// <summary>
		/// A new pen of the shade, one pixel wide; the caller disposes it.
		/// </summary>
		public HCPen GetPen(int Brightness) {
			return new HCPen(GetColor(Brightness));
		}
	}
}
