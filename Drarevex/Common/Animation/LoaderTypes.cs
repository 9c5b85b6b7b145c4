/*
 * The kind of loading screen a web export shows while the media of the movie load. The
 * exporter's pieces name two kinds more than once: the plain loading bar is Default, HTML5 or
 * Wait, and no loading screen is None, Instant or NoShowInMovie; those names share one value.
 */
namespace Drarevex.Common.Animation {

	public enum LoaderTypes {
		None,
		Custom,
		Default,
		DrarevexLogo,
		Image,
		LeafCutter,
		HTML5 = Default,
		Wait = Default,
		Instant = None,
		NoShowInMovie = None
	}
}
