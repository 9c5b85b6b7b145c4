/*
 * The dialog that asks where to save a file: the Windows Forms one.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	/// <summary>
	/// Wraps the Windows Forms save dialog: callers set the properties, then ShowDialog copies them
	/// into a new dialog, shows it over Owner, and copies the chosen FileName and FilterIndex back,
	/// whatever the result.
	/// </summary>
	public class SaveFileDialog {
		public string DefaultExt { get; set; }
		public string Filter { get; set; }
		public int FilterIndex { get; set; }
		public string InitialDirectory { get; set; }
		public string FileName { get; set; }

		public DialogResult ShowDialog(IWin32Window Owner) {
			// The using block disposes the dialog once the values are read back, and also when
			// ShowDialog throws.
			using (System.Windows.Forms.SaveFileDialog Dialog = new System.Windows.Forms.SaveFileDialog()) {
				Dialog.DefaultExt = DefaultExt;
				Dialog.Filter = Filter;
				Dialog.FilterIndex = FilterIndex;
				Dialog.InitialDirectory = InitialDirectory;
				Dialog.FileName = FileName;
				DialogResult Result = (DialogResult)Dialog.ShowDialog(Owner);
				FileName = Dialog.FileName;
				FilterIndex = Dialog.FilterIndex;
				return Result;
			}
		}
	}
}
