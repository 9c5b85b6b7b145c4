/*
 * Settings shared by every program of the framework: the interface language and whether it reads
 * right to left, and the render bracket used while many visual settings change at once.
 * They are kept in SoftwareSettings.AppDirectory + "Drarevex.xml", read by Load (SoftwareSettings
 * calls it) and watched: when the file changes, for example by another running copy of the
 * program, OnChanged is raised from the watcher's thread and Refresh applies the new values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public static class DrarevexSettings {
		/// <summary>
		/// Raised when a shared setting changes; it may be raised from another thread.
		/// </summary>
		public static event VEmpty OnChanged;
		public static event VEmpty OnLanguageChanged;

		static Dictionary<string, string> Values;
		static FileSystemWatcher Watcher;
		static readonly object Lock = new object();
		static int RenderDepth = 0;
		static List<HCForm> Paused = new List<HCForm>();

		static string Filename {
			get { return SoftwareSettings.AppDirectory + "Drarevex.xml"; }
		}

		public static LanguageNames Language {
			get {
				LanguageNames Value;
				if (Enum.TryParse(GetString("Language"), out Value)) {
					return Value;
				}
				return LanguageNames.English;
			}
			set {
				if (value == Language) {
					return;
				}
				lock (Lock) {
					Values["Language"] = value.ToString();
					SettingsFile.Write(Filename, Values);
				}
				ApplyLanguage();
			}
		}
		/// <summary>
		/// True when the language's table says it is written right to left.
		/// </summary>
		public static bool LanguageRTL {
			get { return Lang.Get("LanguageRTL") == "True"; }
		}

		/// <summary>
		/// Reads the shared settings file and starts watching it.
		/// </summary>
		internal static void Load() {
			lock (Lock) {
				Values = SettingsFile.Read(Filename);
				if (Watcher == null) {
					Watcher = new FileSystemWatcher(Path.GetDirectoryName(Filename), Path.GetFileName(Filename));
					Watcher.Changed += Watcher_Changed;
					Watcher.Created += Watcher_Changed;
					Watcher.Renamed += Watcher_Changed;
					Watcher.EnableRaisingEvents = true;
				}
			}
		}

		static void Watcher_Changed(object Sender, FileSystemEventArgs e) {
			if (OnChanged != null) {
				OnChanged();
			}
		}

		static string GetString(string Name) {
			lock (Lock) {
				if (Values == null) {
					Load();
				}
				string Value;
				Values.TryGetValue(Name, out Value);
				return Value;
			}
		}

		/// <summary>
		/// Loads the table of the current language and tells the listeners.
		/// </summary>
		static void ApplyLanguage() {
			Lang.Load(Language);
			if (OnLanguageChanged != null) {
				OnLanguageChanged();
			}
		}

		/// <summary>
		/// Stops all windows drawing until EndRender. Calls may nest; the last EndRender lets the
		/// windows that were drawing draw again.
		/// </summary>
		public static void StartRender() {
			if (RenderDepth == 0) {
				foreach (Form Window in Application.OpenForms) {
					HCForm Form = Window as HCForm;
					if (Form != null && Form.Rendering) {
						Form.Rendering = false;
						Paused.Add(Form);
					}
				}
			}
			RenderDepth++;
		}
		public static void EndRender() {
			RenderDepth--;
			if (RenderDepth == 0) {
				foreach (HCForm Form in Paused) {
					Form.Rendering = true;
				}
				Paused.Clear();
			}
		}
		/// <summary>
		/// Reads the shared settings again and applies them: a new language is loaded and
		/// OnLanguageChanged raised. A file caught half written is read at its next change.
		/// </summary>
		public static void Refresh() {
			try {
				Dictionary<string, string> NewValues = SettingsFile.Read(Filename);
				lock (Lock) {
					Values = NewValues;
				}
			} catch (IOException) {
				return;
			} catch (global::System.Xml.XmlException) {
				return;
			}
			if (Language != Lang.Loaded) {
				ApplyLanguage();
			}
		}
	}
}
