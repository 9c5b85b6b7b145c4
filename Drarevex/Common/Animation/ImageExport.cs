/*
 * The file format and quality a picture is exported in.
 */
namespace Drarevex.Common.Animation {

	public enum ImageExport {
		None,
		Normal,
		Png,
		PNG,
		MultiMediaPng,
		Jpeg,
		JPG,
		HighQuality,
		MediumQuality
	}
}
