/*
 * A WAV sound file read into memory: its format and its 16-bit samples.
 */
using System;
using System.Collections.Generic;

namespace Drarevex.Core {
	public class WaveFile {
		public WaveFile(string Filename) {
		}

		public WaveFormat Format {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The samples, channels interleaved.
		/// </summary>
		public short[] GetData() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Peak levels for drawing the wave, one value per step; Seconds is set to the length of the sound.
		/// </summary>
		public List<int> GetDrawData(ref double Seconds) {
			throw new NotImplementedException();
		}
	}
}
