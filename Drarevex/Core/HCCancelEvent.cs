/*
 * Sent before a form closes: Cancel keeps it open; Destroy marks it to be disposed once closed.
 */
namespace Drarevex.Core {
	public class HCCancelEvent {
		public bool Cancel { get; set; }
		public bool Destroy { get; set; }
	}
}
