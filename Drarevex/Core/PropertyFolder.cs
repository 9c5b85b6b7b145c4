/*
 * A labelled folder path with a button that opens a folder picker, with a help text. OnChanged
 * reports a change made by the user.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PropertyFolder : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public string Value { get; set; }
	}
}
