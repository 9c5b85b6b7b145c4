/*
 * A rectangle with rounded corners of the library.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class RoundBox : Shape {
		/// <summary>
		/// Corners rounded 10 pixels.
		/// </summary>
		public RoundBox() {
			Radius = 10;
		}

		/// <summary>
		/// The radius of the corners in pixels of the movie.
		/// </summary>
		[Editable(Min = 0, Max = 10000)]
		public int Radius { get; set; }

		public override string GetEditorImage() {
			return "RoundRectangle";
		}

		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			double D = Math.Min(Radius * Scale * 2, Math.Min(Box.Width, Box.Height));
			if (D <= 0) {
				Path.AddRectangle(Box);
				return;
			}
			double R = Box.X + Box.Width, B = Box.Y + Box.Height;
			Path.AddArc(Box.X, Box.Y, D, D, 180, 90);
			Path.AddArc(R - D, Box.Y, D, D, 270, 90);
			Path.AddArc(R - D, B - D, D, D, 0, 90);
			Path.AddArc(Box.X, B - D, D, D, 90, 90);
			Path.CloseFigure();
		}
	}
}
