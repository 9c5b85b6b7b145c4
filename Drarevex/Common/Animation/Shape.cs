/*
 * A vector shape of the library (the kinds are its subclasses: circle, star, arrow ...): its
 * fill, gradient and border, and its outline as SVG or VML path data for the exported page.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Shape : LibraryItem {
		public FillTypes FillType { get; set; }
		public HCColor Color { get; set; }
		public HCColor GradientColor { get; set; }
		public int GradientAngle { get; set; }
		/// <summary>
		/// The centre of a radial gradient, in percent from the middle (-50 to 50); GradientCenterY likewise.
		/// </summary>
		public int GradientCenterX { get; set; }
		public int GradientCenterY { get; set; }
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }

		/// <summary>
		/// Whether the outline is closed and so can be filled.
		/// </summary>
		public bool IsClosed {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The outline as SVG path data in a box of 100 units plus Padding on each side, with strokes scaled by Ratio.
		/// </summary>
		public string GetSVG(int Padding, double Ratio) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The outline as VML path data, ten times the SVG coordinates.
		/// </summary>
		public string GetVML(int Padding, double Ratio) {
			throw new NotImplementedException();
		}
	}
}
