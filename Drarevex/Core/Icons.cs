/*
 * Loads the program's icon images so ImageManager can give them by name.
 * The images are the PNG files in the Icons folder beside the program: Name.png, and
 * Name.Alternate.png for an alternate version. Without that folder no image is loaded and every
 * icon is ImageManager's blank one.
 */
using System;
using System.IO;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public static class Icons {
		public static void Load() {
			string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons");
			if (!Directory.Exists(Folder)) {
				return;
			}
			foreach (string Filename in Directory.GetFiles(Folder, "*.png")) {
				ImageManager.Add(Path.GetFileNameWithoutExtension(Filename), new HCImage(Filename));
			}
		}
	}
}
