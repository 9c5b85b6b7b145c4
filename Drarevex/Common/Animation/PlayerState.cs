/*
 * The view a player window shows: the movie, the movie with its debug log, or a web page.
 */
namespace Drarevex.Common.Animation {

	public enum PlayerState {
		Debug,
		Movie,
		Page
	}
}
