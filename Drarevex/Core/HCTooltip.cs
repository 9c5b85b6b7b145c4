/*
 * The tooltip of an HCControl: a title and a text shown while the mouse rests on the control.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class HCTooltip {
		public LangText Title { get; set; }
		public LangText Text { get; set; }

		public HCTooltip(LangText NewTitle, LangText NewText) {
			Title = NewTitle;
			Text = NewText;
		}
	}
}
