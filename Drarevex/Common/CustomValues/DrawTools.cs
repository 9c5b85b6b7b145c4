/*
 * The tools of the vector drawing editor. The toolbar ids are these names, and the last tool is
 * kept in the settings by name.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public enum DrawTools {
		Draw,
		DrawLine,
		DrawRectangleSelect,
		DrawEllipseSelect,
		SelectShape,
		ScaleShape,
		StretchShape,
		LineProperties,
		AddPointLine,
		Erase2,
		Move,
		Scale,
		Rotate,
		Adjust,
		AddPoint,
		Erase,
		Line,
		Box,
		Circle
	}
}
