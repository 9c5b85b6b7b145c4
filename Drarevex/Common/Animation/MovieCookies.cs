/*
 * The cookies that a playing movie's scripts store, kept between plays: in memory while the
 * program runs, and in the file Cookies.txt of the program's folder (a name=value line each)
 * from one run to the next.
 */
using Drarevex.Core;
using System.Collections.Generic;
using System.IO;

namespace Drarevex.Common.Animation {

	public class MovieCookies {
		Dictionary<string, string> Values;

		static string Filename {
			get { return SoftwareSettings.AppDirectory + "Cookies.txt"; }
		}

		/// <summary>
		/// The value of the cookie Name, or null when there is none.
		/// </summary>
		public string this[string Name] {
			get {
				Load();
				string Value;
				return Values.TryGetValue(Name, out Value) ? Value : null;
			}
			set {
				Load();
				Values[Name] = value;
			}
		}

		public void Save() {
			if (Values == null)
				return;
			List<string> Lines = new List<string>();
			foreach (KeyValuePair<string, string> Item in Values)
				Lines.Add(Item.Key + "=" + Item.Value);
			File.WriteAllLines(Filename, Lines);
		}

		public void DeleteAll() {
			Values = new Dictionary<string, string>();
			Save();
		}

		void Load() {
			if (Values != null)
				return;
			Values = new Dictionary<string, string>();
			if (File.Exists(Filename))
				foreach (string Line in File.ReadAllLines(Filename)) {
					int Split = Line.IndexOf('=');
					if (Split > 0)
						Values[Line.Substring(0, Split)] = Line.Substring(Split + 1);
				}
		}
	}
}
