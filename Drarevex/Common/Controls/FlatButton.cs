/*
 * A small borderless button that shows a symbol, used for the menu buttons on timeline rows.
 * Click reports a press; Drag reports that the mouse moved with the button held down on it,
 * so the owner can start dragging.
 */
using Drarevex.Core;
using Drarevex.Core.Utilities;

namespace Drarevex.Common.Controls {
	public class FlatButton : HCControl {
		public new event VObject Click;
		public event VObject Drag;

		public Symbols Symbol { get; set; }
	}
}
