/*
 * Starts a framework program: sets up Windows Forms, the settings under the software's name,
 * and runs the main form, a FormType made with the file name from the arguments. Exceptions that
 * escape a handler on the window's thread are reported by ErrorForm.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class HCProgram {
		/// <summary>
		/// SoftwareName names the settings and data folders; ShortName is the short code the
		/// tracking uses; ProgramType is the program's entry class; FormType is an HCForm with a
		/// constructor taking the file to open (null when the arguments name none).
		/// </summary>
		public static void Start(string[] Args, string SoftwareName, string ShortName, Type ProgramType, Type FormType) {
			SoftwareSettings.SoftwareName = SoftwareName;
			SoftwareSettings.Load();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string Filename = Args.Length > 0 ? Args[0] : null;
			Form MainForm = (Form)Activator.CreateInstance(FormType, new object[] { Filename });
			MainForm.Shown += delegate { Common.Forms.Update.CheckInBackground(); };
			Application.ThreadException += Drarevex.Common.Forms.ErrorForm.Show;
			Application.Run(MainForm);
		}
	}
}
