/*
 * A page of an HCTab: its title, its id (the kind of page, for example "Movie" or "Script"),
 * and the control it shows; the tab also keeps the page's icon and whether it can be closed.
 */
using Drarevex.Core.Languages;
using Drarevex.Common.Controls;

namespace Drarevex.Core {
	public class HCTabPage {
		public LangText Text { get; set; }
		public string Id { get; set; }
		public MultiTabControl Control { get; set; }
		internal string Icon { get; set; }
		internal bool Closable { get; set; }
	}
}
