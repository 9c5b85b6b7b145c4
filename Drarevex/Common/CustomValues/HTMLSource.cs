/*
 * An HTML code text held as an object, so the property editor opens a source editor for it and
 * the search can tell it from plain strings.
 */
using System;

namespace Drarevex.Common.CustomValues {

	public class HTMLSource {
		public string Value { get; set; }
		public override string ToString() => Value;
	}
}
