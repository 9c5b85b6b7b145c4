/*
 * Images from web addresses, fetched in the background and kept on disk. GetImage gives null
 * until the image has arrived; OnImageLoaded then reports its address. Each kind of image keeps
 * its files in its own folder under the application-data folder, named by a hash of the address,
 * so an image is fetched once and read from disk in later runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Drarevex.Core {
	public static class ImageCache {
		public static event VString OnImageLoaded;

		/// <summary>
		/// The images asked for, by address; null while an image is being fetched or when it
		/// could not be had.
		/// </summary>
		static Dictionary<string, HCImage> MyImages = new Dictionary<string, HCImage>();

		/// <summary>
		/// The image at the address, or null while it is still being fetched.
		/// </summary>
		public static HCImage GetImage(string Url, CacheTypes Type) {
			lock (MyImages) {
				HCImage Image;
				if (MyImages.TryGetValue(Url, out Image)) {
					return Image;
				}
				MyImages[Url] = null;
			}
			ThreadPool.QueueUserWorkItem(State => Fetch(Url, Type));
			return null;
		}

		/// <summary>
		/// Reads the image from its file in the cache, downloading it there first when it is not
		/// yet on disk, and reports it through OnImageLoaded.
		/// </summary>
		static void Fetch(string Url, CacheTypes Type) {
			try {
				string Folder = Path.Combine(SoftwareSettings.AppDirectory + "Cache", Type.ToString());
				string Filename;
				using (MD5 Hash = MD5.Create()) {
					Filename = Path.Combine(Folder, BitConverter.ToString(Hash.ComputeHash(Encoding.UTF8.GetBytes(Url))).Replace("-", ""));
				}
				if (!File.Exists(Filename)) {
					Directory.CreateDirectory(Folder);
					using (WebClient Client = new WebClient()) {
						File.WriteAllBytes(Filename, Client.DownloadData(Tools.MapAddress(Url)));
					}
				}
				HCImage Image = new HCImage(Filename);
				lock (MyImages) {
					MyImages[Url] = Image;
				}
				if (OnImageLoaded != null) {
					OnImageLoaded(Url);
				}
			} catch (Exception Error) {
				Tools.TrackError("ImageCache " + Url + " " + Error.Message);
			}
		}
	}
}
