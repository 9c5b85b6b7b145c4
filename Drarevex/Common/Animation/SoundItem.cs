/*
 * A sound of the library: the MP3 bytes of a file, or a link to MP3 and Ogg files on the web, with
 * its length and the quality it is exported at.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class SoundItem : LibraryItem {
		public SoundItem() {
		}

		/// <summary>
		/// A sound holding the bytes of its file (null for a link).
		/// </summary>
		public SoundItem(byte[] Data) {
			this.Data = Data;
		}

		/// <summary>
		/// The bytes of the sound file.
		/// </summary>
		public byte[] Data { get; set; }

		public string Source { get; set; }
		public bool IsLink { get; set; }
		public string MP3Url { get; set; }
		public string OggUrl { get; set; }
		/// <summary>
		/// The name of the library Ogg sound played instead where MP3 is not supported.
		/// </summary>
		public string OggFile { get; set; }
		public double Seconds { get; set; }
		/// <summary>
		/// The bit rate, in kbit/s, the sound is compressed to on export.
		/// </summary>
		public int ExportQuality { get; set; }
		public event VObject OnDisposed;

		/// <summary>
		/// The sound decoded to wave data.
		/// </summary>
		public WaveFile GetWaveFile() {
			throw new NotImplementedException();
		}
	}
}
