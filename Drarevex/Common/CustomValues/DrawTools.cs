/*
 * The tools of the vector drawing editor. The toolbar ids are these names; the main window and the
 * editor name some tools differently, so those names stand for the same tool.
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
		Move = SelectShape,
		Scale = ScaleShape,
		Rotate = StretchShape,
		Adjust = LineProperties,
		AddPoint = AddPointLine,
		Erase = Erase2,
		Line = DrawLine,
		Box = DrawRectangleSelect,
		Circle = DrawEllipseSelect,
		MoveShape = SelectShape,
		RotateShape = StretchShape,
		DrawBox = DrawRectangleSelect,
		DrawCircle = DrawEllipseSelect
	}
}
