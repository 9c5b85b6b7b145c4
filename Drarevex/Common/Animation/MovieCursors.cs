/*
 * The mouse cursor shown over a movie: none, or a custom cursor item of the library.
 */
namespace Drarevex.Common.Animation {

	public enum MovieCursors {
		None,
		Custom
	}
}
