/*
 * An XML document text held as an object, so the property editor opens a source editor for
 * it and the search can tell it from plain strings.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public class XMLSource {
		public string Value { get; set; }

		public static implicit operator string(XMLSource Value) => Value?.Value;

		public override string ToString() => Value;
	}
}
