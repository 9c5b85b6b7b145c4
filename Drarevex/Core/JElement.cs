/*
 * One object of a JSON document, such as a result of a web search.
 */
using System;

namespace Drarevex.Core {
	public class JElement {
		/// <summary>
		/// The text of the named member.
		/// </summary>
		public string GetString(string Name) {
			throw new NotImplementedException();
		}
	}
}
