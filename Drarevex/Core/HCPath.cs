/*
 * A shape made of lines, arcs, ellipses and rectangles, to fill, outline or clip with.
 * Angles are in degrees, clockwise from the x axis. Wraps a System.Drawing GraphicsPath, whose
 * overlapping figures leave holes when filled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drarevex.Core {
	public class HCPath {
		/// <summary>
		/// The path as System.Drawing holds it.
		/// </summary>
		internal GraphicsPath Path { get; } = new GraphicsPath();

		public void StartFigure() {
			Path.StartFigure();
		}

		public void CloseFigure() {
			Path.CloseFigure();
		}

		public void CloseAllFigures() {
			Path.CloseAllFigures();
		}

		public void AddLine(double X1, double Y1, double X2, double Y2) {
			Path.AddLine((float)X1, (float)Y1, (float)X2, (float)Y2);
		}

		public void AddArc(double X, double Y, double Width, double Height, double StartAngle, double SweepAngle) {
			Path.AddArc((float)X, (float)Y, (float)Width, (float)Height, (float)StartAngle, (float)SweepAngle);
		}

		public void AddArc(HCRectangleD Box, double StartAngle, double SweepAngle) {
			AddArc(Box.X, Box.Y, Box.Width, Box.Height, StartAngle, SweepAngle);
		}

		public void AddEllipse(double X, double Y, double Width, double Height) {
			Path.AddEllipse((float)X, (float)Y, (float)Width, (float)Height);
		}

		public void AddEllipse(HCRectangle Box) {
			Path.AddEllipse(Box.X, Box.Y, Box.Width, Box.Height);
		}

		public void AddRectangle(double X, double Y, double Width, double Height) {
			Path.AddRectangle(new RectangleF((float)X, (float)Y, (float)Width, (float)Height));
		}

		public void AddRectangle(HCRectangle Box) {
			Path.AddRectangle(new Rectangle(Box.X, Box.Y, Box.Width, Box.Height));
		}

		public void AddRectangle(HCRectangleD Box) {
			AddRectangle(Box.X, Box.Y, Box.Width, Box.Height);
		}

		public HCRectangleD GetBounds() {
			RectangleF Bounds = Path.GetBounds();
			return new HCRectangleD(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
		}
	}
}
