/*
 * What a scene holder is, as its ChangeName reports: the movie, a nested timeline and the like.
 * The web exporter's pieces call the movie itself Scene or Property as well, and the search calls
 * it None; those names are the movie's value (Movie stays the name the value is written as).
 */
namespace Drarevex.Common.Animation {

	public enum ISceneNames {
		None = Movie,
		Limited = 1,
		Movie,
		Timeline,
		Scene = Movie,
		Property = Movie
	}
}
