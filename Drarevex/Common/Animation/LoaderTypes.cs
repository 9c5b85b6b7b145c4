/*
 * The kind of loading screen a web export shows while the media of the movie load.
 */
namespace Drarevex.Common.Animation {

	public enum LoaderTypes {
		None,
		Custom,
		Default,
		DrarevexLogo,
		HTML5,
		Image,
		Instant,
		LeafCutter,
		NoShowInMovie,
		Wait
	}
}
