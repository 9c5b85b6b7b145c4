/*
 * A labelled box for a whole number kept between Min and Max, with a help text. OnChanged
 * reports a change made by the user.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PropertyInteger : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public int Value { get; set; }
		public int Min { get; set; }
		public int Max { get; set; }
	}
}
