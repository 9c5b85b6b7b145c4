/*
 * A run of drawing lines, closed (DrawingShape) or open (DrawingLines), with its own move, scale,
 * rotation and flips applied on top of the points.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.VectorDrawing {
	public interface IDrawingShape {
		DrawingLine this[int Index] { get; }
		int Count { get; }
		HCPoint Move { get; set; }
		HCSize ScalePoints { get; set; }
		float Rotate { get; set; }
		bool FlipH { get; set; }
		bool FlipV { get; set; }

		void Add(DrawingLine Line);
		/// <summary>
		/// Adds a straight line from A to B.
		/// </summary>
		void Add(HCPoint A, HCPoint B);
		void Remove(int Index);
		/// <summary>
		/// Splits the line at Index in two at its middle.
		/// </summary>
		void AddPointToLine(int Index);
		/// <summary>
		/// Ends the shape, joining its last point to its first.
		/// </summary>
		void Close();
		/// <summary>
		/// Returns the index of the line at X, Y, or -1, and sets Grab to the part hit; ends count
		/// only when WithEnds is true.
		/// </summary>
		int Contains(int X, int Y, bool WithEnds, ref LineGrabs Grab);
		IDrawingShape Duplicate();
		HCRectangleD GetBounds();
		/// <summary>
		/// Merges lines that are nearly in line, more of them the lower the Quality (0 to 100).
		/// </summary>
		void LightClean(int Quality);
		void SetA(int Index, HCPointD A);
		void SetB(int Index, HCPointD B);
	}
}
