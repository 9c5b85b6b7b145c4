/*
 * One object of a JSON document, such as a result of a web search. The parsing is done by
 * Newtonsoft.Json; this wraps one of its objects.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Drarevex.Core {
	public class JElement {
		JToken MyToken;

		public JElement(JToken Token) {
			MyToken = Token;
		}

		/// <summary>
		/// The text of the named member; null when the object has no such member.
		/// </summary>
		public string GetString(string Name) {
			return (string)MyToken[Name];
		}
	}
}
