/*
 * The tools of the bitmap image editor. The last tool is kept in the settings by name.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public enum ImageTools {
		PaintBrush,
		Pencil,
		Paint,
		Draw,
		Erase,
		FloodFill,
		Dropper,
		DropperColor,
		CopyPixel,
		LineTool,
		DrawLine,
		RectangleCut,
		DrawRectangle,
		Rectangle,
		EllipseCut,
		DrawEllipse,
		Ellipse,
		PolyTool,
		PolyCut,
		Scissor,
		Cutout,
		Crop
	}
}
