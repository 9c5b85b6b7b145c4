/*
 * A vector drawing of the library, made in the drawing editor: layers of lines held by its
 * DrawingData; can be saved to a file.
 */
using Drarevex.Common.VectorDrawing;
using System;

namespace Drarevex.Common.Animation {

	public class Drawing : LibraryItem {
		public DrawingData DrawingData { get; set; }

		/// <summary>
		/// Saves the drawing as .hdrw or, by the file ending, as SVG.
		/// </summary>
		public void Save(string Filename) {
			throw new NotImplementedException();
		}
	}
}
