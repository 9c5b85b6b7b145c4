/*
 * How lines are drawn: colour, width, dashes and joins.
 */
using System;

namespace Drarevex.Core {
	public class HCPen {
		public static HCPen Black { get; } = new HCPen(new HCColor(0, 0, 0));

		public BorderTypes DashStyle { get; set; }
		public LineJoin LineJoin { get; set; }
		public double MiterLimit { get; set; }

		/// <summary>
		/// True for round line ends.
		/// </summary>
		public bool Round { get; set; }

		/// <summary>
		/// A pen one pixel wide.
		/// </summary>
		public HCPen(HCColor Color) {
		}

		public HCPen(HCColor Color, double Width) {
		}

		public void Dispose() {
			throw new NotImplementedException();
		}
	}
}
