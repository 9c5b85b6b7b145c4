/*
 * What a scene holder is, as its ChangeName reports: the movie, a nested timeline and the like.
 * The web exporter's pieces call the movie itself Scene or Property as well; those names are
 * the movie's value.
 */
namespace Drarevex.Common.Animation {

	public enum ISceneNames {
		None,
		Limited,
		Movie,
		Timeline,
		Scene = Movie,
		Property = Movie
	}
}
