/*
 * A WAV sound file read into memory: its format and its 16-bit samples. PCM of 8 bits (unsigned)
 * or of 16 bits and more (signed, of which the top 16 bits are kept) is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Drarevex.Core {
	public class WaveFile {
		/// <summary>
		/// Reads the fmt and data chunks of the RIFF file Filename.
		/// </summary>
		public WaveFile(string Filename) {
			byte[] Bytes = File.ReadAllBytes(Filename);
			if (Bytes.Length < 12 || Encoding.ASCII.GetString(Bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(Bytes, 8, 4) != "WAVE") {
				throw new Exception("Not a WAV file: " + Filename);
			}
			int Bits = 16;
			for (int Offset = 12; Offset + 8 <= Bytes.Length; ) {
				string Id = Encoding.ASCII.GetString(Bytes, Offset, 4);
				int Size = Math.Min(BitConverter.ToInt32(Bytes, Offset + 4), Bytes.Length - Offset - 8);
				if (Id == "fmt ") {
					MyFormat = new WaveFormat { Channels = BitConverter.ToInt16(Bytes, Offset + 10), SamplesPerSec = BitConverter.ToUInt32(Bytes, Offset + 12) };
					Bits = BitConverter.ToInt16(Bytes, Offset + 22);
				} else if (Id == "data" && MyFormat != null) {
					int Width = (Bits + 7) / 8;
					MyData = new short[Size / Width];
					for (int i = 0; i < MyData.Length; i++) {
						int At = Offset + 8 + i * Width;
						MyData[i] = Width == 1 ? (short)((Bytes[At] - 128) << 8) : (short)(Bytes[At + Width - 1] << 8 | Bytes[At + Width - 2]);
					}
				}
				// Chunks start on even offsets.
				Offset += 8 + Size + (Size & 1);
			}
		}

		WaveFormat MyFormat;
		short[] MyData;

		public WaveFormat Format {
			get { return MyFormat; }
		}

		/// <summary>
		/// The samples, channels interleaved; null for a file with no data chunk.
		/// </summary>
		public short[] GetData() {
			return MyData;
		}
		/// <summary>
		/// Peak levels for drawing the wave, one value per step; Seconds is set to the length of the sound.
		/// A step is a hundredth of a second and its level the loudest sample of any channel in it, in
		/// percent of full scale.
		/// </summary>
		public List<int> GetDrawData(ref double Seconds) {
			int Frames = MyData.Length / MyFormat.Channels;
			Seconds = (double)Frames / MyFormat.SamplesPerSec;
			List<int> Levels = new List<int>();
			int Step = (int)Math.Max(1, MyFormat.SamplesPerSec / 100) * MyFormat.Channels;
			for (int Start = 0; Start < MyData.Length; Start += Step) {
				int Peak = 0;
				for (int i = Start; i < Math.Min(Start + Step, MyData.Length); i++) {
					Peak = Math.Max(Peak, Math.Abs((int)MyData[i]));
				}
				Levels.Add(Peak * 100 / 32768);
			}
			return Levels;
		}
	}
}
