/*
 * A button of the ToolBar. A Hold button stays pressed while HoldValue is true (a tool choice);
 * Gap puts a space after it; Pro marks an entry of the paid version.
 */
namespace Drarevex.Core {
	public class HCToolbarButton : HCControl {
		public bool Hold { get; set; }
		public bool HoldValue { get; set; }
		public bool Gap { get; set; }
		public bool Pro { get; set; }
	}
}
