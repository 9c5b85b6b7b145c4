/*
 * Drives autosave and backups for a form: OnSave is raised when the autosave time has passed
 * since the last activity (Move records activity), and SaveBackups keeps numbered copies of a
 * saved file, as the settings say.
 */
using System;

namespace Drarevex.Core {
	public class SaveManager : IDisposable {
		public event VEmpty OnSave;

		public SaveManager(HCForm Form) {
		}

		/// <summary>
		/// Records user activity.
		/// </summary>
		public void Move() {
			throw new NotImplementedException();
		}

		public void SaveBackups(string Filename) {
			throw new NotImplementedException();
		}

		public void Dispose() {
			throw new NotImplementedException();
		}
	}
}
