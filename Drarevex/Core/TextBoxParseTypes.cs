/*
 * The language a source text box colours and checks: plain text, script, CSS, HTML or XML.
 */
using System;

namespace Drarevex.Core {
	public enum TextBoxParseTypes {
		Normal,
		Script,
		CSS,
		HTML,
		XML
	}
}
