/*
 * The zoom label on an EditPanel's title bar; a click on it opens the zoom choices.
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PanelZoom : HCControl {
		public new LangText Text { get; set; }
	}
}
