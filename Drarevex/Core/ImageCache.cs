/*
 * Images from web addresses, fetched in the background and kept on disk. GetImage gives null
 * until the image has arrived; OnImageLoaded then reports its address.
 */
using System;

namespace Drarevex.Core {
	public static class ImageCache {
		public static event VString OnImageLoaded;

		/// <summary>
		/// The image at the address, or null while it is still being fetched.
		/// </summary>
		public static HCImage GetImage(string Url, CacheTypes Type) {
			throw new NotImplementedException();
		}
	}
}
