/*
 * Colours script text in the script editors by recognising its words. The program adds the names
 * of its own script functions to the known words.
 */
using System;
using System.Collections.Generic;

namespace Drarevex.Core {
	public static class CodeParser {
		/// <summary>
		/// The words shown as known names besides the language's own.
		/// </summary>
		static readonly HashSet<string> ExtraWords = new HashSet<string>();

		/// <summary>
		/// Adds words to be shown as known names.
		/// </summary>
		public static void AddExtraWords(string[] Words) {
			ExtraWords.UnionWith(Words);
		}
	}
}
