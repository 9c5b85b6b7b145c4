/*
 * What the program shows when it starts: the start tab, the last movie, a new movie or nothing.
 * The names are the choices of the start tab and preferences menus.
 */
namespace Drarevex.Core {
	public enum StartPageTypes {
		StartPageShowStart,
		StartPageShowLastMovie,
		StartPageShowNewMovie,
		StartPageShowNothing
	}
}
