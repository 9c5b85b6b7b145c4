/*
 * Which part of a drawing line a hit test found or a drag holds: nothing, the line itself, or its
 * start (A) or end (B).
 */
using System;

namespace Drarevex.Common.VectorDrawing {
	public enum LineGrabs {
		Nothing,
		Line,
		A,
		B
	}
}
