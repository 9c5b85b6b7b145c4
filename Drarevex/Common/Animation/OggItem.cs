/*
 * An Ogg Vorbis sound of the library, kept as the bytes of its file.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class OggItem : LibraryItem {
		public string Source { get; set; }
	}
}
