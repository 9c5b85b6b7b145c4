/*
 * A shape drawn as a part of a ring: a quarter of a ring of half its width, round the bottom\n * left corner.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class DonutSegment : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			Path.AddArc(Box.X - Box.Width, Box.Y, Box.Width * 2, Box.Height * 2, 270, 90);
			Path.AddArc(Box.X - Box.Width / 2, Box.Y + Box.Height / 2, Box.Width, Box.Height, 0, -90);
			Path.CloseFigure();
		}
	}
}
