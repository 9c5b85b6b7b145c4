/*
 * What the program shows when it starts. The StartPageShow names are the choices of the start tab
 * and preferences menus.
 */
namespace Drarevex.Core {
	public enum StartPageTypes {
		StartPageShowStart,
		StartPageShowLastMovie,
		StartPageShowNewMovie,
		StartPageShowNothing,
		OpenAnimation,
		LastAnimation,
		NoDemo
	}
}
