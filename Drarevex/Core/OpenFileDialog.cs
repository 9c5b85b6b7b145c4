/*
 * The dialog that asks for one or more files to open: the Windows Forms one.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	/// <summary>
	/// Wraps the Windows Forms open-file dialog. ShowDialog copies these settings into a new dialog
	/// and shows it. It then copies FileName and FileNames back, so they are read after the call.
	/// </summary>
	public class OpenFileDialog {
		public string DefaultExt { get; set; }
		public string Filter { get; set; }
		public string InitialDirectory { get; set; }
		public bool Multiselect { get; set; }
		public string FileName { get; set; }
		public string[] FileNames { get; set; }

		public DialogResult ShowDialog(IWin32Window Owner) {
			using (System.Windows.Forms.OpenFileDialog Dialog = new System.Windows.Forms.OpenFileDialog()) {
				Dialog.DefaultExt = DefaultExt;
				Dialog.Filter = Filter;
				Dialog.InitialDirectory = InitialDirectory;
				Dialog.Multiselect = Multiselect;
				Dialog.FileName = FileName;
				DialogResult Result = (DialogResult)Dialog.ShowDialog(Owner);
				// The names are copied back whatever button was pressed.
				FileName = Dialog.FileName;
				FileNames = Dialog.FileNames;
				return Result;
			}
		}
	}
}
