/*
 * How the text of an item scales with the movie: not at all, with the movie size, or fully.
 */
namespace Drarevex.Common.Animation {

	public enum TextScaleTypes {
		None,
		Percent,
		Full
	}
}
