/*
 * An Ogg Vorbis sound of the library, kept as the bytes of its file; sounds that browsers without
 * MP3 play instead (SoundItem.OggFile names it).
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class OggItem : LibraryItem {
		public OggItem() {
		}

		/// <summary>
		/// A sound holding the bytes of its file (null for a link).
		/// </summary>
		public OggItem(byte[] Data) {
			this.Data = Data;
		}

		/// <summary>
		/// The bytes of the sound file.
		/// </summary>
		public byte[] Data { get; set; }

		public string Source { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.OggSound; }
		}

		public override object Value {
			get { return Data; }
		}

		internal override string Kind {
			get { return "Ogg"; }
		}

		/// <summary>
		/// An Ogg sound plays in the place of the MP3 sound that names it, never placed itself.
		/// </summary>
		public override bool AllowInMovie {
			get { return false; }
		}

		public override bool AllowReload {
			get { return !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			get { return Data != null; }
		}
	}
}
