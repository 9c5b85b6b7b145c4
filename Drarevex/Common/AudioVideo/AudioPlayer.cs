/*
 * Plays the sounds of a movie.
 */
using System;

namespace Drarevex.Common.AudioVideo {

	public static class AudioPlayer {
		/// <summary>
		/// Starts the sound output ahead of playback so that the first sound is not late.
		/// </summary>
		public static void PreloadAudio() {
			throw new NotImplementedException();
		}
	}
}
