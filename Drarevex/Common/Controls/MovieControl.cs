/*
 * The player's control bar: play and pause, restart, a position slider, the scene list, the
 * address of a shown web page and the debug, cookie and cache buttons. The events report the
 * buttons pressed; the Set methods show the player's state.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace Drarevex.Common.Controls {
	public class MovieControl : HCControl {
		public event VEmpty OnPause;
		public event VEmpty OnResume;
		public event VEmpty OnRestart;
		public event VEmpty OnRefresh;
		public event VEmpty OnFullscreen;
		public event VEmpty OnDebug;
		public event VEmpty OnClearCookies;
		/// <summary>
		/// A scene was picked from the list; gives its index.
		/// </summary>
		public event VInt OnScene;
		/// <summary>
		/// The position slider was moved; gives the time to go to.
		/// </summary>
		public event Action<double> OnSelectFrame;

		/// <summary>
		/// The address shown while the player shows a web page.
		/// </summary>
		public string Address { get; set; }
		/// <summary>
		/// Shows the position in seconds rather than in frames.
		/// </summary>
		public bool ShowSeconds { get; set; }
		public bool ShowDebug { get; set; }
		public bool ShowCookies { get; set; }
		public bool ShowCache { get; set; }

		/// <summary>
		/// Shows the buttons that fit the player's view State.
		/// </summary>
		public void ShowControls(PlayerState State) {
			throw new NotImplementedException();
		}

		public void SetPlaying(bool Playing) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the position Position of Length on the slider.
		/// </summary>
		public void SetPosition(int Position, int Length) {
			throw new NotImplementedException();
		}

		public void SetScenes(SceneList Scenes) {
			throw new NotImplementedException();
		}
	}
}
