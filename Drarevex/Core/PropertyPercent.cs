/*
 * A labelled slider for a value between Min and Max, shown as a percentage when IsPercent is
 * set, with a help text. OnChanged reports a change made by the user: while dragging, or only
 * on release when NotifyOnRelease is set.
 */
using Drarevex.Core.Languages;
using Drarevex.Common.CustomValues;

namespace Drarevex.Core {
	public class PropertyPercent : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public Percent Value { get; set; }
		public int Min { get; set; }
		public int Max { get; set; }
		public bool IsPercent { get; set; }
		public bool NotifyOnRelease { get; set; }
	}
}
