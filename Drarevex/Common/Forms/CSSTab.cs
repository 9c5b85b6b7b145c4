/*
 * An editor tab for CSS text: the SourceTab edits the text that an owner keeps under one of its
 * properties (SetEvent), writes each edit back to that owner, and offers search, Indent and Unindent.
 */
namespace Drarevex.Common.Forms {
	public class CSSTab : SourceTab {
	}
}
