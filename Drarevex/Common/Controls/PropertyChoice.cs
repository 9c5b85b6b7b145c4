/*
 * A labelled drop-down that picks one of a list of texts. Value is the key of the chosen text
 * (the text without its leading "~"); OnChanged reports a choice made by the user.
 */
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.Controls {
	public class PropertyChoice : HCControl {
		public event VObject OnChanged;

		public new LangText Name { get; set; }
		public LangText Help { get; set; }
		public LangText[] Choice { get; set; }
		public string Value { get; set; }
		/// <summary>
		/// Lists the choices in alphabetical order of their shown texts.
		/// </summary>
		public bool Sort { get; set; }
		/// <summary>
		/// When false only the drop-down is drawn, without the name in front of it.
		/// </summary>
		public bool ShowName { get; set; }
	}
}
