/*
 * The program's own settings: named values of several types kept in a file under the user's
 * application-data folder, the list of recent files, the start page choice and the program name.
 */
using System;

namespace Drarevex.Core {
	public static class SoftwareSettings {
		/// <summary>
		/// Raised when StartPage changes.
		/// </summary>
		public static event VEmpty OnStartPageChanged;

		public static string SoftwareName { get; set; }
		public static string FullSoftwareName { get; set; }
		/// <summary>
		/// How many recent files are remembered, as Recent1, Recent2 ...
		/// </summary>
		public static int RecentMax { get; set; } = 20;

		/// <summary>
		/// The folder holding the settings file and downloaded data, ending with a separator.
		/// </summary>
		public static string AppDirectory {
			get { throw new NotImplementedException(); }
		}
		public static StartPageTypes StartPage {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public static string GetString(string Name) {
			throw new NotImplementedException();
		}
		public static string GetString(string Name, string Default) {
			throw new NotImplementedException();
		}
		public static void SetString(string Name, string Value) {
			throw new NotImplementedException();
		}
		public static bool GetBoolean(string Name, bool Default) {
			throw new NotImplementedException();
		}
		public static void SetBoolean(string Name, bool Value) {
			throw new NotImplementedException();
		}
		public static int GetInteger(string Name, int Default) {
			throw new NotImplementedException();
		}
		public static void SetInteger(string Name, int Value) {
			throw new NotImplementedException();
		}
		public static double GetDouble(string Name, double Default) {
			throw new NotImplementedException();
		}
		public static void SetDouble(string Name, double Value) {
			throw new NotImplementedException();
		}
		public static HCColor GetColor(string Name, HCColor Default) {
			throw new NotImplementedException();
		}
		public static void SetColor(string Name, HCColor Value) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Puts the file first in the recent list, removing an older entry for it.
		/// </summary>
		public static void AddRecent(string Filename) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The folder of the most recent file, for open and save dialogs.
		/// </summary>
		public static string GetRecentDirectory() {
			throw new NotImplementedException();
		}
		public static void Save() {
			throw new NotImplementedException();
		}
	}
}
