/*
 * A shape made of lines, arcs, ellipses and rectangles, to fill, outline or clip with.
 * Angles are in degrees, clockwise from the x axis.
 */
using System;

namespace Drarevex.Core {
	public class HCPath {
		public void StartFigure() {
			throw new NotImplementedException();
		}

		public void CloseFigure() {
			throw new NotImplementedException();
		}

		public void CloseAllFigures() {
			throw new NotImplementedException();
		}

		public void AddLine(double X1, double Y1, double X2, double Y2) {
			throw new NotImplementedException();
		}

		public void AddArc(double X, double Y, double Width, double Height, double StartAngle, double SweepAngle) {
			throw new NotImplementedException();
		}

		public void AddArc(HCRectangleD Box, double StartAngle, double SweepAngle) {
			throw new NotImplementedException();
		}

		public void AddEllipse(double X, double Y, double Width, double Height) {
			throw new NotImplementedException();
		}

		public void AddEllipse(HCRectangle Box) {
			throw new NotImplementedException();
		}

		public void AddRectangle(double X, double Y, double Width, double Height) {
			throw new NotImplementedException();
		}

		public void AddRectangle(HCRectangle Box) {
			throw new NotImplementedException();
		}

		public void AddRectangle(HCRectangleD Box) {
			throw new NotImplementedException();
		}

		public HCRectangleD GetBounds() {
			throw new NotImplementedException();
		}
	}
}
