/*
 * A labelled check box for a yes/no setting, with a help text. OnChanged reports a change made
 * by the user.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PropertyBoolean : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public bool Value { get; set; }
	}
}
