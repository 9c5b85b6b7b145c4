/*
 * A shape drawn as a tear drop: a round bottom narrowing to a point at the top middle.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Tear : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			// The circle of the bottom, and the lines from the point touching it.
			double Radius = 0.38, Centre = 0.62;
			double Touch = Math.Acos(Radius / Centre) * 180 / Math.PI;
			Path.Path.AddArc((float)(Box.X + (0.5 - Radius) * Box.Width), (float)(Box.Y + (Centre - Radius) * Box.Height), (float)(Radius * 2 * Box.Width), (float)(Radius * 2 * Box.Height), (float)(-90 + Touch), (float)(360 - Touch * 2));
			Path.AddLine(Box.X + (0.5 - Radius * Math.Sin(Touch * Math.PI / 180)) * Box.Width, Box.Y + (Centre - Radius * Math.Cos(Touch * Math.PI / 180)) * Box.Height, Box.X + Box.Width / 2, Box.Y);
			Path.CloseFigure();
		}
	}
}
