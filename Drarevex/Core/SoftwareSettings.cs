/*
 * The program's own settings: named values of several types kept in a file under the user's
 * application-data folder, the list of recent files, the start page choice and the program name.
 * The file is AppDirectory + "Settings.xml" (AppDirectory is the application-data folder plus
 * SoftwareName); it is read by Load, or at the first use of a value, and written by Save.
 * Values are kept as text; numbers use the invariant culture and colours are #AARRGGBB.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Drarevex.Core {
	public static class SoftwareSettings {
		/// <summary>
		/// Raised when StartPage changes.
		/// </summary>
		public static event VEmpty OnStartPageChanged;

		static Dictionary<string, string> Values = new Dictionary<string, string>();
		static bool Loaded = false;
		static readonly object Lock = new object();
		static string MyFullSoftwareName;

		/// <summary>
		/// The program's name, which names its settings folder: the name HCProgram.Start is given,
		/// or until then the name of the program's assembly (Animator for Animator.exe), so a run
		/// that never starts the window, as the command-line export, still has its settings.
		/// </summary>
		public static string SoftwareName { get; set; } = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(SoftwareSettings).Assembly).GetName().Name;
		/// <summary>
		/// The name shown in titles; SoftwareName until one is set.
		/// </summary>
		public static string FullSoftwareName {
			get { return MyFullSoftwareName ?? SoftwareName; }
			set { MyFullSoftwareName = value; }
		}
		/// <summary>
		/// How many recent files are remembered, as Recent1, Recent2 ...
		/// </summary>
		public static int RecentMax { get; set; } = 20;

		/// <summary>
		/// The folder holding the settings file and downloaded data, ending with a separator.
		/// It is made when it does not exist yet.
		/// </summary>
		public static string AppDirectory {
			get {
				string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SoftwareName);
				Directory.CreateDirectory(Folder);
				return Folder + Path.DirectorySeparatorChar;
			}
		}
		internal static string Filename {
			get { return AppDirectory + "Settings.xml"; }
		}
		public static StartPageTypes StartPage {
			get {
				StartPageTypes Value;
				if (Enum.TryParse(GetString("StartPage", StartPageTypes.StartPageShowStart.ToString()), true, out Value)) {
					return Value;
				}
				return StartPageTypes.StartPageShowStart;
			}
			set {
				SetString("StartPage", value.ToString());
				Save();
				if (OnStartPageChanged != null) {
					OnStartPageChanged();
				}
			}
		}

		/// <summary>
		/// Reads the settings file of SoftwareName (and the shared settings), replacing the values
		/// held. A missing file gives no values. HCProgram.Start calls it once SoftwareName is set.
		/// </summary>
		public static void Load() {
			lock (Lock) {
				Values = SettingsFile.Read(Filename);
				Loaded = true;
			}
			DrarevexSettings.Load();
		}

		static Dictionary<string, string> GetValues() {
			if (!Loaded) {
				Load();
			}
			return Values;
		}

		public static string GetString(string Name) {
			return GetString(Name, null);
		}
		public static string GetString(string Name, string Default) {
			lock (Lock) {
				string Value;
				if (GetValues().TryGetValue(Name, out Value)) {
					return Value;
				}
				return Default;
			}
		}
		public static void SetString(string Name, string Value) {
			lock (Lock) {
				if (Value == null) {
					GetValues().Remove(Name);
				} else {
					GetValues()[Name] = Value;
				}
			}
		}
		public static bool GetBoolean(string Name, bool Default) {
			bool Value;
			if (bool.TryParse(GetString(Name), out Value)) {
				return Value;
			}
			return Default;
		}
		public static void SetBoolean(string Name, bool Value) {
			SetString(Name, Value.ToString());
		}
		public static int GetInteger(string Name, int Default) {
			int Value;
			if (int.TryParse(GetString(Name), NumberStyles.Integer, CultureInfo.InvariantCulture, out Value)) {
				return Value;
			}
			return Default;
		}
		public static void SetInteger(string Name, int Value) {
			SetString(Name, Value.ToString(CultureInfo.InvariantCulture));
		}
		public static double GetDouble(string Name, double Default) {
			double Value;
			if (double.TryParse(GetString(Name), NumberStyles.Float, CultureInfo.InvariantCulture, out Value)) {
				return Value;
			}
			return Default;
		}
		public static void SetDouble(string Name, double Value) {
			SetString(Name, Value.ToString("R", CultureInfo.InvariantCulture));
		}
		public static HCColor GetColor(string Name, HCColor Default) {
			string Text = GetString(Name);
			uint Value;
			if (Text != null && Text.Length == 9 && Text[0] == '#' && uint.TryParse(Text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out Value)) {
				return new HCColor((int)(Value >> 24), new HCColor((int)(Value >> 16) & 255, (int)(Value >> 8) & 255, (int)Value & 255));
			}
			return Default;
		}
		public static void SetColor(string Name, HCColor Value) {
			SetString(Name, "#" + Value.A.ToString("X2") + Value.R.ToString("X2") + Value.G.ToString("X2") + Value.B.ToString("X2"));
		}
		/// <summary>
		/// Puts the file first in the recent list, removing an older entry for it.
		/// </summary>
		public static void AddRecent(string Filename) {
			List<string> Recent = new List<string>();
			Recent.Add(Filename);
			for (int a = 1; a <= RecentMax; a++) {
				string Name = GetString("Recent" + a);
				if (Name != null && Name != Filename) {
					Recent.Add(Name);
				}
			}
			for (int a = 1; a <= RecentMax; a++) {
				SetString("Recent" + a, a <= Recent.Count ? Recent[a - 1] : null);
			}
		}
		/// <summary>
		/// The folder of the most recent file whose folder still exists, for open and save
		/// dialogs; the documents folder when there is none.
		/// </summary>
		public static string GetRecentDirectory() {
			for (int a = 1; a <= RecentMax; a++) {
				string Name = GetString("Recent" + a);
				if (Name != null) {
					string Folder = Path.GetDirectoryName(Name);
					if (Directory.Exists(Folder)) {
						return Folder;
					}
				}
			}
			return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		}
		/// <summary>
		/// Writes every value to the settings file.
		/// </summary>
		public static void Save() {
			lock (Lock) {
				SettingsFile.Write(Filename, GetValues());
			}
		}
	}
}
