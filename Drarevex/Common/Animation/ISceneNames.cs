/*
 * What a scene holder is, as its ChangeName reports: the movie, a nested timeline and the like.
 */
namespace Drarevex.Common.Animation {

	public enum ISceneNames {
		None,
		Limited,
		Movie,
		Property,
		Scene,
		Timeline
	}
}
