/*
 * One option of an OptionList: its text, its id and whether it is the selected one.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public class OptionListItem {
		public OptionListItem(string OptionText, string OptionId) {
			this.OptionText = OptionText;
			this.OptionId = OptionId;
		}

		public string OptionText { get; set; }
		public string OptionId { get; set; }
		public bool OptionSelected { get; set; }
	}
}
