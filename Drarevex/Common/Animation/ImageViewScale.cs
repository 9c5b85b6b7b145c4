/*
 * How an image viewer or grid fits each image into its box.
 */
namespace Drarevex.Common.Animation {

	public enum ImageViewScale {
		Fit,
		FitCenter,
		Fill,
		Center
	}
}
