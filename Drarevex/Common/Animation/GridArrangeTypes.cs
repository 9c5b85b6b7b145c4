/*
 * How an image grid lays out its images.
 */
namespace Drarevex.Common.Animation {

	public enum GridArrangeTypes {
		LeftToRight,
		Centered,
		ScrollHorizontal,
		ScrollVertical
	}
}
