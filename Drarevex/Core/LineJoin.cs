/*
 * How HCPen joins the segments of a line; the values are those of System.Drawing, so the two
 * convert by a cast.
 */
namespace Drarevex.Core {
	public enum LineJoin {
		Bevel = 1,
		Round = 2
	}
}
