/*
 * The outline a cut or shape tool of the image editor draws.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public enum ImageCuts {
		DrawBox,
		DrawPoly,
		Ellipse,
		Line,
		Free,
		Cut
	}
}
