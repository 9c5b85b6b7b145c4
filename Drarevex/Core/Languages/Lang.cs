/*
 * The translated texts of the interface: Get finds the text of a key in the loaded language table
 * and fills its {0}, {1} ... places with the values given.
 * A table is a text file embedded in this assembly as Drarevex.Core.Languages.<Language>.txt
 * (English.txt beside this file): one "Key=Text" a line, "\n" in a text for a new line, lines
 * starting with # are comments. The table of DrarevexSettings.Language is loaded at the first use,
 * with the texts the user changed in the language editor (a file of the same form, named after
 * the language, in the settings folder) over it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Drarevex.Core.Languages {
	public static class Lang {
		static Dictionary<string, string> Table;
		static readonly object Lock = new object();

		/// <summary>
		/// The language whose table is loaded.
		/// </summary>
		internal static LanguageNames Loaded { get; private set; }

		/// <summary>
		/// The text of Key with Values put in its numbered places; a key not in the table gives
		/// itself back.
		/// </summary>
		public static string Get(string Key, params object[] Values) {
			string Text;
			if (!GetTable().TryGetValue(Key, out Text)) {
				Text = Key;
			}
			if (Values.Length > 0) {
				return string.Format(Text, Values);
			}
			return Text;
		}
		public static bool Contains(string Key) {
			return GetTable().ContainsKey(Key);
		}
		/// <summary>
		/// The text with every ~Key in it replaced by the text of that key.
		/// </summary>
		public static string Parse(string Text) {
			return Regex.Replace(Text, "~([A-Za-z0-9_]+)", Match => Get(Match.Groups[1].Value));
		}
		/// <summary>
		/// The names of the languages whose tables can be loaded, as texts to show; a name with
		/// its spaces removed is the LanguageNames value.
		/// </summary>
		public static LangText[] GetLoadedNames() {
			List<LangText> Names = new List<LangText>();
			foreach (LanguageNames Language in Enum.GetValues(typeof(LanguageNames))) {
				if (typeof(Lang).Assembly.GetManifestResourceInfo(ResourceName(Language)) != null) {
					Names.Add(new LangText(Regex.Replace(Language.ToString(), "(?<=[a-z])(?=[A-Z])", " ")));
				}
			}
			return Names.ToArray();
		}

		/// <summary>
		/// Loads the table of Language in place of the one loaded.
		/// </summary>
		internal static void Load(LanguageNames Language) {
			Dictionary<string, string> NewTable = Read(Language, true);
			lock (Lock) {
				Table = NewTable;
				Loaded = Language;
			}
		}

		/// <summary>
		/// The texts of Language as shipped and, when User is true, with the user's own texts from
		/// the language editor over them.
		/// </summary>
		internal static Dictionary<string, string> Read(LanguageNames Language, bool User) {
			Dictionary<string, string> NewTable = new Dictionary<string, string>();
			using (Stream Data = typeof(Lang).Assembly.GetManifestResourceStream(ResourceName(Language))) {
				ReadLines(new StreamReader(Data, Encoding.UTF8), NewTable);
			}
			if (User && File.Exists(UserFile(Language))) {
				using (StreamReader Reader = new StreamReader(UserFile(Language), Encoding.UTF8)) {
					ReadLines(Reader, NewTable);
				}
			}
			return NewTable;
		}

		/// <summary>
		/// Keeps Text as the user's text of Key in the loaded language: in the table and in the
		/// user's file of that language.
		/// </summary>
		internal static void Save(string Key, string Text) {
			Dictionary<string, string> UserTable = new Dictionary<string, string>();
			if (File.Exists(UserFile(Loaded))) {
				using (StreamReader Reader = new StreamReader(UserFile(Loaded), Encoding.UTF8)) {
					ReadLines(Reader, UserTable);
				}
			}
			UserTable[Key] = Text;
			GetTable()[Key] = Text;
			StringBuilder Lines = new StringBuilder();
			foreach (KeyValuePair<string, string> Entry in UserTable) {
				Lines.Append(Entry.Key + "=" + Entry.Value.Replace("\n", "\\n") + "\n");
			}
			File.WriteAllText(UserFile(Loaded), Lines.ToString(), Encoding.UTF8);
		}

		/// <summary>
		/// The file of the user's own texts of Language, beside the settings.
		/// </summary>
		static string UserFile(LanguageNames Language) {
			return SoftwareSettings.AppDirectory + Language + ".txt";
		}

		static void ReadLines(TextReader Reader, Dictionary<string, string> Texts) {
			string Line;
			while ((Line = Reader.ReadLine()) != null) {
				int Equals = Line.IndexOf('=');
				if (Line.StartsWith("#") || Equals < 1) {
					continue;
				}
				Texts[Line.Substring(0, Equals)] = Line.Substring(Equals + 1).Replace("\\n", "\n");
			}
		}

		static string ResourceName(LanguageNames Language) {
			return "Drarevex.Core.Languages." + Language + ".txt";
		}

		static Dictionary<string, string> GetTable() {
			lock (Lock) {
				if (Table == null) {
					Load(DrarevexSettings.Language);
				}
				return Table;
			}
		}
	}
}
