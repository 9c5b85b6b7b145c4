/*
 * The transition an image viewer changes images with.
 */
namespace Drarevex.Common.Animation {

	public enum ImageViewTransition {
		None,
		Fade,
		Float,
		Move,
		Slide,
		SlideApart,
		SlideUp,
		SlideUpApart
	}
}
