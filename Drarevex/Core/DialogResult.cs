/*
 * The answer a dialog or message form closes with. The values that Windows Forms also has keep
 * its numbers, so the two convert by a cast; Help is ours.
 */
namespace Drarevex.Core {
	public enum DialogResult {
		OK = 1,
		Cancel = 2,
		Ignore = 5,
		Yes = 6,
		Help = 100
	}
}
