/*
 * A page of an HCTab: its title, its id (the kind of page, for example "Movie" or "Script"),
 * and the control it shows.
 */
using Drarevex.Core.Languages;
using Drarevex.Common.Controls;

namespace Drarevex.Core {
	public class HCTabPage {
		public LangText Text { get; set; }
		public string Id { get; set; }
		public MultiTabControl Control { get; set; }
	}
}
