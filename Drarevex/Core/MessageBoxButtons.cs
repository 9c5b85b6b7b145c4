/*
 * The sets of buttons a MessageForm can offer.
 */
namespace Drarevex.Core {
	public enum MessageBoxButtons {
		OK,
		YesNo,
		YesNoCancel,
		AbortIgnore
	}
}
