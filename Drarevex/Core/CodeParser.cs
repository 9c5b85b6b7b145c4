/*
 * Colours script text in the script editors by recognising its words.
 */
using System;

namespace Drarevex.Core {
	public static class CodeParser {
		/// <summary>
		/// Adds words to be shown as known names.
		/// </summary>
		public static void AddExtraWords(string[] Words) {
			throw new NotImplementedException();
		}
	}
}
