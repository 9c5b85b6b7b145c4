/*
 * File helpers: read and write whole text and binary files, open a file for writing, and copy a
 * resource of the program out to a file.
 */
using System;
using System.IO;

namespace Drarevex.Core {
	public static class HCIO {
		public static string Load(string Filename) {
			throw new NotImplementedException();
		}
		public static byte[] LoadBytes(string Filename) {
			throw new NotImplementedException();
		}
		public static void Save(string Filename, string Text) {
			throw new NotImplementedException();
		}
		public static void SaveBytes(string Filename, byte[] Data) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Creates or overwrites the file.
		/// </summary>
		public static FileStream FileOpenWrite(string Filename) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Writes the named resource of the program to the file.
		/// </summary>
		public static void SaveResourceContent(string ResourceName, string Filename) {
			throw new NotImplementedException();
		}
	}
}
