/*
 * A push button that shows a symbol, text or both, as Arrangement says.
 */
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class HCButton : HCControl {
		public Symbols Symbol { get; set; }
		public ButtonArrangements Arrangement { get; set; }

		public new event VObject Click;
	}
}
