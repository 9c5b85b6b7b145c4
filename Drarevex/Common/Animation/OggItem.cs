/*
 * An Ogg Vorbis sound of the library, kept as the bytes of its file.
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
	}
}
