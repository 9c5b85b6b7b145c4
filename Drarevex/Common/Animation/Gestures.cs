/*
 * The swipe gestures a web export lets change the scene: off, up or down.
 */
namespace Drarevex.Common.Animation {

	public enum Gestures {
		Down,
		Off,
		Up
	}
}
