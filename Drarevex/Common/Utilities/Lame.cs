/*
 * Converts sound files between WAV and MP3, and re-encodes MP3 files at a chosen quality, by
 * running the LAME encoder (the program `lame`, found on the path).
 */
using System;
using System.Diagnostics;

namespace Drarevex.Common.Utilities {
	public static class Lame {
		public static void WavToMp3(string Source, string Destination) {
			Run("", Source, Destination);
		}

		public static void MP3ToWav(string Source, string Destination) {
			Run("--decode ", Source, Destination);
		}

		/// <summary>
		/// Re-encodes the MP3 file Source into Destination at Quality (the bit rate in kbit/s).
		/// </summary>
		public static void CompressMP3(string Source, string Destination, int Quality) {
			Run("--mp3input -b " + Quality + " ", Source, Destination);
		}

		/// <summary>
		/// Runs lame with Options on Source into Destination; a failure throws with lame's own message.
		/// </summary>
		static void Run(string Options, string Source, string Destination) {
			ProcessStartInfo Start = new ProcessStartInfo("lame", "--quiet " + Options + Quote(Source) + " " + Quote(Destination));
			Start.UseShellExecute = false;
			Start.RedirectStandardError = true;
			using (Process Encoder = Process.Start(Start)) {
				string Errors = Encoder.StandardError.ReadToEnd();
				Encoder.WaitForExit();
				if (Encoder.ExitCode != 0) {
					throw new Exception(Errors.Trim());
				}
			}
		}

		/// <summary>
		/// A path as one argument of a command line: in double quotes, its own quotes escaped.
		/// </summary>
		static string Quote(string Path) {
			return "\"" + Path.Replace("\"", "\\\"") + "\"";
		}
	}
}
