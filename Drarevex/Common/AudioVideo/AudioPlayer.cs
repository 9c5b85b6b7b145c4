/*
 * Plays the sounds of a movie. A stand-in: no package served here plays audio, so the player is
 * silent and preloading has nothing to start.
 */
namespace Drarevex.Common.AudioVideo {

	public static class AudioPlayer {
		/// <summary>
		/// Starts the sound output ahead of playback so that the first sound is not late.
		/// </summary>
		public static void PreloadAudio() {
		}
	}
}
