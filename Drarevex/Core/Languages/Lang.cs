/*
 * The translated texts of the interface: Get finds the text of a key in the loaded language table
 * and fills its {0}, {1} ... places with the values given.
 */
using System;

namespace Drarevex.Core.Languages {
	public static class Lang {
		/// <summary>
		/// The text of Key with Values put in its numbered places; a key not in the table gives
		/// itself back.
		/// </summary>
		public static string Get(string Key, params object[] Values) {
			throw new NotImplementedException();
		}
		public static bool Contains(string Key) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The text with every ~Key in it replaced by the text of that key.
		/// </summary>
		public static string Parse(string Text) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The names of the languages whose tables can be loaded.
		/// </summary>
		public static LangText[] GetLoadedNames() {
			throw new NotImplementedException();
		}
	}
}
