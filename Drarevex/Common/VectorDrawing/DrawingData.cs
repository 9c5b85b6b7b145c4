/*
 * The content of a vector drawing: its layers, painted in list order, and its grid settings and
 * view. It is made empty for a movie, read from a drawing or SVG file, or traced from a picture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Drarevex.Core.Languages;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace Drarevex.Common.VectorDrawing {
	public class DrawingData {
		List<DrawingLayer> Layers = new List<DrawingLayer>();
		/// <summary>
		/// For a copy made by Duplicate, the drawing first copied (a copy of a copy names the same).
		/// </summary>
		DrawingData Original;

		/// <summary>
		/// An empty drawing with the movie's grid, at 100% and scrolled to the middle.
		/// </summary>
		public DrawingData(ISceneHolder Movie) {
			Zoom = 100;
			ZoomX = 50;
			ZoomY = 50;
			GridSize = 10;
			GridColor = new HCColor(192, 192, 192);
			if (Movie != null) {
				ShowGrid = Movie.ShowGrid;
				SnapToGrid = Movie.SnapToGrid;
				GridSize = Movie.GridSize;
				GridColor = Movie.GridColor;
			}
		}

		/// <summary>
		/// Reads a drawing file (.hdrw), the paths of an SVG file, or traces a picture into layers
		/// of one colour each; a higher Quality (0 to 100) keeps more lines.
		/// </summary>
		public DrawingData(string Filename, int Quality) : this(null) {
			string Extension = Path.GetExtension(Filename).ToLowerInvariant();
			if (Extension == ".hdrw")
				DrawingFile.Read(this, Filename);
			else if (Extension == ".svg")
				DrawingFile.ReadSVG(this, Filename, Quality);
			else
				DrawingTracer.Trace(this, Filename, Quality);
			Refresh();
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

		public DrawingLayer this[int Index] {
			get { return Layers[Index]; }
		}

		public int Count {
			get { return Layers.Count; }
		}

		/// <summary>
		/// The number of lines in all layers.
		/// </summary>
		public int CountLines {
			get {
				int Lines = 0;
				foreach (DrawingLayer Layer in Layers)
					for (int i = 0; i < Layer.Count; i++)
						Lines += Layer[i].Count;
				return Lines;
			}
		}

		public void Add(DrawingLayer Layer) {
			Layers.Add(Layer);
		}

		public void Add(int Index, DrawingLayer Layer) {
			Layers.Insert(Index, Layer);
		}

		public void Remove(int Index) {
			Layers.RemoveAt(Index);
		}

		public DrawingData Duplicate() {
			DrawingData Copy = (DrawingData)MemberwiseClone();
			Copy.Original = Original ?? this;
			Copy.Layers = new List<DrawingLayer>();
			foreach (DrawingLayer Layer in Layers)
				Copy.Layers.Add(Layer.Copy());
			return Copy;
		}

		/// <summary>
		/// Puts the layers, shapes and lines of this copy, as they were when copied, back into the
		/// drawing and the very objects they were copied from, and returns that drawing: the steps
		/// an undo history recorded on those objects still reach the drawing shown.
		/// </summary>
		public DrawingData Restore() {
			Original.Layers = Layers.ConvertAll(Layer => Layer.Restore());
			return Original;
		}

		/// <summary>
		/// Removes empty shapes and lines of no length.
		/// </summary>
		public void Clean() {
			foreach (DrawingLayer Layer in Layers)
				Layer.Clean();
		}

		public void Refresh() {
			foreach (DrawingLayer Layer in Layers)
				Layer.Refresh();
		}

		/// <summary>
		/// Stretches every point from the drawing's origin.
		/// </summary>
		public void Scale(double ScaleX, double ScaleY) {
			foreach (DrawingLayer Layer in Layers)
				for (int i = 0; i < Layer.Count; i++)
					((DrawingRun)Layer[i]).Transform(ScaleX, 0, 0, ScaleY, 0, 0);
			Refresh();
		}

		/// <summary>
		/// A layer name not yet used, from the Shape or Line text and a number.
		/// </summary>
		public string FindName(bool IsClosed) {
			string Start = Lang.Get(IsClosed ? "Shape" : "Line");
			for (int i = 1; ; i++)
				if (Find(Start + i) == null)
					return Start + i;
		}

		DrawingLayer Find(string Name) {
			return Layers.Find(Layer => Layer.Name == Name);
		}

		/// <summary>
		/// The layer with a shape at X, Y to switch to from Current, or null: the front-most layer
		/// other than Current with a line there or, when closed, a shape around the point.
		/// </summary>
		public DrawingLayer FindNewLayer(int X, int Y, DrawingLayer Current) {
			for (int i = Layers.Count - 1; i >= 0; i--) {
				DrawingLayer Layer = Layers[i];
				if (Layer == Current)
					continue;
				LineGrabs Grab = LineGrabs.Nothing;
				for (int s = 0; s < Layer.Count; s++)
					if (Layer[s].Contains(X, Y, true, ref Grab) > -1)
						return Layer;
				if (Layer.IsClosed) {
					HCPath Outline = Drawing.GetLayerPath(Layer);
					if (Outline.Path.IsVisible(X, Y))
						return Layer;
				}
			}
			return null;
		}

		/// <summary>
		/// Renames the layer OldName to NewName; false if the new name is taken.
		/// </summary>
		public bool RenameItem(string OldName, string NewName) {
			DrawingLayer Layer = Find(OldName);
			if (Layer == null || (NewName != OldName && Find(NewName) != null))
				return false;
			Layer.Name = NewName;
			return true;
		}
	}
}
