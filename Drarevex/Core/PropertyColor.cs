/*
 * A labelled colour swatch that opens a colour picker, with a help text. OnChanged reports a
 * change made by the user.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PropertyColor : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public HCColor Value { get; set; }
	}
}
