/*
 * Converts sound files between WAV and MP3, and re-encodes MP3 files at a chosen quality.
 */
using System;

namespace Drarevex.Common.Utilities {
	public static class Lame {
		public static void WavToMp3(string Source, string Destination) {
			throw new NotImplementedException();
		}

		public static void MP3ToWav(string Source, string Destination) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Re-encodes the MP3 file Source into Destination at Quality (the bit rate in kbit/s).
		/// </summary>
		public static void CompressMP3(string Source, string Destination, int Quality) {
			throw new NotImplementedException();
		}
	}
}
