/*
 * The way a key frame turns towards the angle of the next key frame.
 */
namespace Drarevex.Common.Animation {

	public enum RotationDirection {
		CC,
		Clockwise,
		Longest,
		Shortest
	}
}
