/*
 * File helpers: read and write whole text and binary files, open a file for writing, and copy a
 * resource of the program out to a file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Drarevex.Core {
	public static class HCIO {
		public static string Load(string Filename) {
			return File.ReadAllText(Filename);
		}
		public static byte[] LoadBytes(string Filename) {
			return File.ReadAllBytes(Filename);
		}
		/// <summary>
		/// Writes the text as UTF-8 without a byte order mark, so pages and scripts start clean.
		/// </summary>
		public static void Save(string Filename, string Text) {
			File.WriteAllText(Filename, Text, new UTF8Encoding(false));
		}
		public static void SaveBytes(string Filename, byte[] Data) {
			File.WriteAllBytes(Filename, Data);
		}
		/// <summary>
		/// Creates or overwrites the file.
		/// </summary>
		public static FileStream FileOpenWrite(string Filename) {
			return new FileStream(Filename, FileMode.Create, FileAccess.Write);
		}
		/// <summary>
		/// Writes the named resource of the program to the file; the resource may sit in any of
		/// the program's loaded assemblies.
		/// </summary>
		public static void SaveResourceContent(string ResourceName, string Filename) {
			foreach (Assembly Holder in AppDomain.CurrentDomain.GetAssemblies()) {
				if (Holder.IsDynamic)
					continue;
				using (Stream Data = Holder.GetManifestResourceStream(ResourceName)) {
					if (Data != null) {
						using (FileStream Writer = FileOpenWrite(Filename))
							Data.CopyTo(Writer);
						return;
					}
				}
			}
			throw new FileNotFoundException("The program holds no resource " + ResourceName + ".", ResourceName);
		}
	}
}
