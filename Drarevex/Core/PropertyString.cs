/*
 * A labelled one-line text box, with a help text; with Password set the text is hidden.
 * OnChanged reports a change made by the user.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PropertyString : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public string Value { get; set; }
		public bool Password { get; set; }
	}
}
