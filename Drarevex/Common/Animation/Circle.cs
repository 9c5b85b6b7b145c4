/*
 * A shape drawn as a circle or ellipse.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Circle : Shape {
		internal override void AddOutline(HCPath Path, HCRectangleD Box, double Scale) {
			Path.AddEllipse(Box.X, Box.Y, Box.Width, Box.Height);
		}
	}
}
