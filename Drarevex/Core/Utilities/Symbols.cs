/*
 * The symbols ArtSymbols can draw as a path.
 */
namespace Drarevex.Core.Utilities {
	public enum Symbols {
		BlockArrow,
		Dots,
		LeftArrow,
		Menu,
		More2,
		Repeat,
		RightArrow,
		TriangleDown,
		TriangleRight
	}
}
