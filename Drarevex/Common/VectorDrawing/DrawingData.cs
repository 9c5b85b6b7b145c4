/*
 * The content of a vector drawing: its layers, painted in list order, and its grid settings and
 * view. It is made empty for a movie or traced from an image file.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingData {
		public DrawingData(ISceneHolder Movie) {
		}

		/// <summary>
		/// Traces the image in Filename into layers; a higher Quality (0 to 100) keeps more lines.
		/// </summary>
		public DrawingData(string Filename, int Quality) {
		}

		public bool ShowGrid { get; set; }
		public bool SnapToGrid { get; set; }
		public int GridSize { get; set; }
		public HCColor GridColor { get; set; }
		public int Zoom { get; set; }
		/// <summary>
		/// Scroll position, in percent of the scroll range.
		/// </summary>
		public double ZoomX { get; set; }
		public double ZoomY { get; set; }

		public DrawingLayer this[int Index] => throw new NotImplementedException();

		public int Count => throw new NotImplementedException();

		/// <summary>
		/// The number of lines in all layers.
		/// </summary>
		public int CountLines => throw new NotImplementedException();

		public void Add(DrawingLayer Layer) {
			throw new NotImplementedException();
		}

		public void Add(int Index, DrawingLayer Layer) {
			throw new NotImplementedException();
		}

		public void Remove(int Index) {
			throw new NotImplementedException();
		}

		public DrawingData Duplicate() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Removes empty shapes and lines of no length.
		/// </summary>
		public void Clean() {
			throw new NotImplementedException();
		}

		public void Refresh() {
			throw new NotImplementedException();
		}

		public void Scale(double ScaleX, double ScaleY) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// A layer name not yet used, from the Shape or Lines text and a number.
		/// </summary>
		public string FindName(bool IsClosed) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The layer with a shape at X, Y to switch to from Current, or null.
		/// </summary>
		public DrawingLayer FindNewLayer(int X, int Y, DrawingLayer Current) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Renames the layer OldName to NewName; false if the new name is taken.
		/// </summary>
		public bool RenameItem(string OldName, string NewName) {
			throw new NotImplementedException();
		}
	}
}
