/*
 * How areas are filled: one colour, or a linear gradient between two colours across a box.
 */
using System;

namespace Drarevex.Core {
	public class HCBrush {
		public static HCBrush Black { get; } = new HCBrush(new HCColor(0, 0, 0));
		public static HCBrush White { get; } = new HCBrush(new HCColor(255, 255, 255));

		/// <summary>
		/// The solid colour, or the first colour of a gradient.
		/// </summary>
		public HCColor Color { get; set; }

		public HCBrush(HCColor NewColor) {
			Color = NewColor;
		}

		/// <summary>
		/// A gradient from NewColor to EndColor over Box, at Angle degrees clockwise from the x axis.
		/// </summary>
		public HCBrush(HCRectangle Box, HCColor NewColor, HCColor EndColor, float Angle) {
			Color = NewColor;
		}

		public void Dispose() {
			throw new NotImplementedException();
		}
	}
}
