/*
 * Plays a movie in a control: runs its timer, draws the current frame, feeds mouse and keys to
 * the movie's scripts and reports its position, debug output and the web pages it opens.
 */
using Drarevex.Core;
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class MoviePlayer : HCControl {
		public MoviePlayer(MoviePlayerHolder Holder) {
		}

		public Movie Movie { get; set; }
		/// <summary>
		/// Pauses the timer without changing IsPlaying, while another view covers the movie.
		/// </summary>
		public bool Freeze { get; set; }

		public bool IsPlaying {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Raised with the current frame and the length of the scene.
		/// </summary>
		public event VIntInt OnPositionChanged;
		public event Action<bool> OnPlayingChanged;
		/// <summary>
		/// Raised with a line that the movie's scripts write to the debug log.
		/// </summary>
		public event VString OnAddDebug;
		/// <summary>
		/// Raised with the address, the target frame name and the form values to post.
		/// </summary>
		public event Action<string, string, Dictionary<string, string>> OnOpenWebPage;
		/// <summary>
		/// Raised when a script scrolls the page: by an offset (true) or to a position.
		/// </summary>
		public event Action<bool, int, int> OnScroll;

		public void Start() {
			throw new NotImplementedException();
		}

		public void Pause() {
			throw new NotImplementedException();
		}

		public void Resume() {
			throw new NotImplementedException();
		}

		public void StopLoop() {
			throw new NotImplementedException();
		}

		public void GotoAndPlay(double Time) {
			throw new NotImplementedException();
		}

		public void GotoAndStop(double Time) {
			throw new NotImplementedException();
		}

		public void SetScene(int Index) {
			throw new NotImplementedException();
		}

		public void RunOnKeyPress(int Key) {
			throw new NotImplementedException();
		}

		public void RunOnKeyRelease(int Key) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Hides the form controls (inputs, web pages, videos) the movie shows over the stage.
		/// </summary>
		public void HideControls() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Removes those controls altogether.
		/// </summary>
		public void ClearControlItems() {
			throw new NotImplementedException();
		}
	}
}
