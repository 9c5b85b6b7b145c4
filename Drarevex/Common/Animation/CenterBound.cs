/*
 * A sprite frame's box on the stage given by its centre and its size.
 */
namespace Drarevex.Common.Animation {

	public class CenterBound {
		public CenterBound(double CenterX, double CenterY, double Width, double Height) {
			this.CenterX = CenterX;
			this.CenterY = CenterY;
			this.Width = Width;
			this.Height = Height;
		}

		public double CenterX { get; set; }
		public double CenterY { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
	}
}
