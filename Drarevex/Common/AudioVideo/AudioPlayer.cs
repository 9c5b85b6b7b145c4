/*
 * Plays the sounds of a movie. A stand-in: no package served here plays audio, so the player is
 * silent: preloading has nothing to start and a sound handed to it is not heard.
 */
namespace Drarevex.Common.AudioVideo {

	public static class AudioPlayer {
		/// <summary>
		/// Starts the sound output ahead of playback so that the first sound is not late.
		/// </summary>
		public static void PreloadAudio() {
		}

		/// <summary>
		/// Plays Sound from its start (silent here).
		/// </summary>
		public static void Play(Animation.SoundItem Sound) {
		}
	}
}
