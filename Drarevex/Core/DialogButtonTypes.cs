/*
 * The standard buttons of a dialog form. A button's id, passed to OnDialogButton, is its name here.
 */
namespace Drarevex.Core {
	public enum DialogButtonTypes {
		Ok,
		Export,
		OpenOutputFolder,
		Cancel,
		Update
	}
}
