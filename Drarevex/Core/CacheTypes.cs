/*
 * The kinds of image ImageCache keeps, each in its own folder.
 */
namespace Drarevex.Core {
	public enum CacheTypes {
		Download,
		Picture
	}
}
