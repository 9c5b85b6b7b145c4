/*
 * The mouse cursor shown over a movie or an item: Custom shows the library cursor named beside
 * it, or the browser's own cursor when no name is given; None hides the cursor. Custom comes
 * first so that an item nobody set shows the ordinary cursor, as a new movie does.
 */
namespace Drarevex.Common.Animation {

	public enum MovieCursors {
		Custom,
		None
	}
}
