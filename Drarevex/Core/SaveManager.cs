/*
 * Drives autosave and backups for a form: OnSave is raised when the autosave time has passed
 * since the last activity (Move records activity), and SaveBackups keeps numbered copies of a
 * saved file, as the settings say. Both are features of the licensed version: they run only
 * while Keyboard.F5 is true. OnSave is raised on a timer thread.
 */
using System;
using System.IO;
using System.Threading;

namespace Drarevex.Core {
	public class SaveManager : IDisposable {
		public event VEmpty OnSave;

		Timer MyTimer;

		public SaveManager(HCForm Form) {
			MyTimer = new Timer(Timer_Tick);
		}

		/// <summary>
		/// Records user activity: the autosave time starts again, as the AutoSave and
		/// AutoSaveMinutes settings now say.
		/// </summary>
		public void Move() {
			if (Keyboard.F5 && SoftwareSettings.GetBoolean("AutoSave", false))
				MyTimer.Change(SoftwareSettings.GetInteger("AutoSaveMinutes", 5) * 60000, Timeout.Infinite);
			else
				MyTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		void Timer_Tick(object State) {
			if (OnSave != null)
				OnSave();
		}

		/// <summary>
		/// Before Filename is saved over, keeps its present content as backup 1, moving older
		/// backups up a number and dropping those past AutoBackupRevisions. The backups go beside
		/// the file or into AutoBackupFolder, as AutoBackupMovieFolder says.
		/// </summary>
		public void SaveBackups(string Filename) {
			if (!Keyboard.F5 || !SoftwareSettings.GetBoolean("AutoBackup", false) || !File.Exists(Filename))
				return;
			string Folder;
			if (SoftwareSettings.GetBoolean("AutoBackupMovieFolder", false))
				Folder = Path.GetDirectoryName(Filename);
			else
				Folder = SoftwareSettings.GetString("AutoBackupFolder", SystemInformation.MyDocumentsFolder + Path.DirectorySeparatorChar + SoftwareSettings.FullSoftwareName + " Backup" + Path.DirectorySeparatorChar);
			Directory.CreateDirectory(Folder);
			string Start = Path.Combine(Folder, Path.GetFileNameWithoutExtension(Filename) + " Backup ");
			string Extension = Path.GetExtension(Filename);
			int Revisions = SoftwareSettings.GetInteger("AutoBackupRevisions", 3);
			File.Delete(Start + Revisions + Extension);
			for (int i = Revisions - 1; i >= 1; i--) {
				if (File.Exists(Start + i + Extension))
					File.Move(Start + i + Extension, Start + (i + 1) + Extension);
			}
			File.Copy(Filename, Start + 1 + Extension);
		}

		public void Dispose() {
			MyTimer.Dispose();
		}
	}
}
