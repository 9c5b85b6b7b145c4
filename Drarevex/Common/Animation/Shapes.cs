/*
 * A drawing seen as a list of filled and outlined shapes, one per line of its layers, as the HTML
 * exporter writes them out (SVG or VML paths) and the image converter renders them.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Shapes : Drawing {
		public int Count {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The box around all shapes.
		/// </summary>
		public HCRectangle AllBounds {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Whether any shape is filled with a gradient.
		/// </summary>
		public bool HasGradient {
			get { throw new NotImplementedException(); }
		}

		public bool IsClosed(int Index) {
			throw new NotImplementedException();
		}

		public FillTypes FillType(int Index) {
			throw new NotImplementedException();
		}

		public HCColor Color(int Index) {
			throw new NotImplementedException();
		}

		public HCColor GradientColor(int Index) {
			throw new NotImplementedException();
		}

		public int GradientAngle(int Index) {
			throw new NotImplementedException();
		}

		public int GradientCenterX(int Index) {
			throw new NotImplementedException();
		}

		public int GradientCenterY(int Index) {
			throw new NotImplementedException();
		}

		public BorderTypes BorderType(int Index) {
			throw new NotImplementedException();
		}

		public int BorderWidth(int Index) {
			throw new NotImplementedException();
		}

		public HCColor BorderColor(int Index) {
			throw new NotImplementedException();
		}

		public int GetMaxBorderWidth() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The outline of shape Index as SVG path data, padded by Padding and with strokes scaled by Ratio.
		/// </summary>
		public string GetSVG(int Index, int Padding, double Ratio) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The outline of shape Index as VML path data.
		/// </summary>
		public string GetVML(int Index, int Padding, double Ratio) {
			throw new NotImplementedException();
		}
	}
}
