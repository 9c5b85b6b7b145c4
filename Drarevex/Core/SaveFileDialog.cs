/*
 * The dialog that asks where to save a file.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core {
	public class SaveFileDialog {
		public string DefaultExt { get; set; }
		public string Filter { get; set; }
		public int FilterIndex { get; set; }
		public string InitialDirectory { get; set; }
		public string FileName { get; set; }

		public DialogResult ShowDialog(IWin32Window Owner) {
			throw new NotImplementedException();
		}
	}
}
