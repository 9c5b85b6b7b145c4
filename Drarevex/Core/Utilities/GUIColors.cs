/*
 * Shades of one theme colour, as ArtColors.CurrentGUI gives them: a brightness from 0 (dark) to
 * 255 (light) gives a brush or a pen of that shade.
 */
using System;

namespace Drarevex.Core.Utilities {
	public class GUIColors {
		public HCBrush GetBrush(int Brightness) {
			throw new NotImplementedException();
		}
		public HCPen GetPen(int Brightness) {
			throw new NotImplementedException();
		}
	}
}
