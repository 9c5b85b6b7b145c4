/*
 * The file formats HCImage.Save writes.
 */
namespace Drarevex.Core {
	public enum HCImageFormats {
		Png,
		Jpeg,
		Gif
	}
}
