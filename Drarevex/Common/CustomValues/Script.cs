/*
 * A script (JavaScript) text held as an object, so the property editor opens a source
 * editor for it and the search can tell it from plain strings.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public class Script {
		public string Value { get; set; }

		public static implicit operator string(Script Value) => Value?.Value;

		public override string ToString() => Value;
	}
}
