/*
 * The dialog that asks for one or more files to open.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core {
	public class OpenFileDialog {
		public string DefaultExt { get; set; }
		public string Filter { get; set; }
		public string InitialDirectory { get; set; }
		public bool Multiselect { get; set; }
		public string FileName { get; set; }
		public string[] FileNames { get; set; }

		public DialogResult ShowDialog(IWin32Window Owner) {
			throw new NotImplementedException();
		}
	}
}
