/*
 * A shape drawn as a pie segment: a quarter of a circle whose centre is the bottom left corner.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Segment : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			Path.AddLine(Box.X, Box.Y + Box.Height, Box.X, Box.Y);
			Path.AddArc(Box.X - Box.Width, Box.Y, Box.Width * 2, Box.Height * 2, 270, 90);
			Path.CloseFigure();
		}
	}
}
