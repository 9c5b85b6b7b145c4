/*
 * A shape drawn as a ring: a circle with a hole of half its size.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Donut : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			Path.AddEllipse(Box.X, Box.Y, Box.Width, Box.Height);
			Path.AddEllipse(Box.X + Box.Width / 4, Box.Y + Box.Height / 4, Box.Width / 2, Box.Height / 2);
		}
	}
}
