/*
 * A sound of the library: the MP3 bytes of a file, or a link to MP3 and Ogg files on the web, with
 * its length and the quality it is exported at. Placed on a layer, it plays from the frames that
 * say Play; the stage shows where it is placed only while the movie is edited.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class SoundItem : LibraryItem {
		/// <summary>
		/// A sound exported at 128 kbit/s.
		/// </summary>
		public SoundItem() {
			ExportQuality = 128;
		}

		/// <summary>
		/// A sound holding the bytes of its file (null for a link).
		/// </summary>
		public SoundItem(byte[] Data) : this() {
			this.Data = Data;
		}

		/// <summary>
		/// The bytes of the sound file.
		/// </summary>
		public byte[] Data { get; set; }

		public string Source { get; set; }
		public bool IsLink { get; set; }
		[Editable(Requires = new string[] { "IsLink" })]
		public string MP3Url { get; set; }
		[Editable(Requires = new string[] { "IsLink" })]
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
		/// SoundLink for a sound that only links to files on the web.
		/// </summary>
		public override LibraryItemTypes Type {
			get { return IsLink ? LibraryItemTypes.SoundLink : LibraryItemTypes.Sound; }
		}

		public override object Value {
			get { return Data; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(60, 60); }
		}

		internal override string Kind {
			get { return IsLink ? "SoundLink" : "Sound"; }
		}

		/// <summary>
		/// A sound held here opens the sound editor.
		/// </summary>
		public override bool AllowEdit {
			get { return !IsLink; }
		}

		public override bool AllowReload {
			get { return !IsLink && !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			get { return Data != null; }
		}

		internal override bool EditOnly {
			get { return true; }
		}

		/// <summary>
		/// The sound decoded to wave data: the MP3 bytes go through the decoder in two temporary files.
		/// </summary>
		public WaveFile GetWaveFile() {
			string MP3 = System.IO.Path.GetTempFileName();
			string Wav = System.IO.Path.GetTempFileName();
			try {
				HCIO.SaveBytes(MP3, Data);
				Utilities.Lame.MP3ToWav(MP3, Wav);
				return new WaveFile(Wav);
			} finally {
				System.IO.File.Delete(MP3);
				System.IO.File.Delete(Wav);
			}
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawEditArea(Graphics, Bounds, new HCColor(0, 150, 80), NameIn(Items), null, Scale);
		}
	}
}
