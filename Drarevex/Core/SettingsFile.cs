/*
 * Reads and writes a settings file: named text values as <Settings><Setting Name="...">value
 * </Setting>...</Settings>. SoftwareSettings and DrarevexSettings keep their values in such files.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Drarevex.Core {
	internal static class SettingsFile {
		/// <summary>
		/// The values in the file; none when the file does not exist.
		/// </summary>
		public static Dictionary<string, string> Read(string Filename) {
			Dictionary<string, string> Values = new Dictionary<string, string>();
			if (!File.Exists(Filename)) {
				return Values;
			}
			global::System.Xml.XmlDocument Document = new global::System.Xml.XmlDocument();
			Document.Load(Filename);
			foreach (global::System.Xml.XmlElement Node in Document.DocumentElement.GetElementsByTagName("Setting")) {
				Values[Node.GetAttribute("Name")] = Node.InnerText;
			}
			return Values;
		}

		/// <summary>
		/// Writes the values sorted by name, to a new file that then takes the old one's place.
		/// </summary>
		public static void Write(string Filename, Dictionary<string, string> Values) {
			List<string> Names = new List<string>(Values.Keys);
			Names.Sort(System.StringComparer.Ordinal);
			global::System.Xml.XmlWriterSettings Format = new global::System.Xml.XmlWriterSettings();
			Format.Indent = true;
			Format.IndentChars = "\t";
			Format.Encoding = new UTF8Encoding(false);
			string NewFile = Filename + ".new";
			using (global::System.Xml.XmlWriter Writer = global::System.Xml.XmlWriter.Create(NewFile, Format)) {
				Writer.WriteStartElement("Settings");
				foreach (string Name in Names) {
					Writer.WriteStartElement("Setting");
					Writer.WriteAttributeString("Name", Name);
					Writer.WriteString(Values[Name]);
					Writer.WriteEndElement();
				}
				Writer.WriteEndElement();
			}
			if (File.Exists(Filename)) {
				File.Replace(NewFile, Filename, null);
			} else {
				File.Move(NewFile, Filename);
			}
		}
	}
}
