/*
 * A control that a movie places for one of its sprites (an input, a video, a web view ...)
 * while it plays.
 */
namespace Drarevex.Common.Controls {
	public interface IControl {
	}
}
