/*
 * Loads the program's icon images so ImageManager can give them by name.
 */
using System;

namespace Drarevex.Core {
	public static class Icons {
		public static void Load() {
			throw new NotImplementedException();
		}
	}
}
