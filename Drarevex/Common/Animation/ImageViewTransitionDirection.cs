/*
 * The direction an image viewer transition (and swipe) goes in.
 */
namespace Drarevex.Common.Animation {

	public enum ImageViewTransitionDirection {
		FadeLeftRight,
		FadeRightLeft,
		FadeUpDown,
		FadeDownUp,
		Right
	}
}
