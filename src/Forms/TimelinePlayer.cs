/*
 * Plays a nested timeline on its own in a modal window, the way Player plays the whole movie.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class TimelinePlayer : HCForm {
		/// <summary>
		/// Plays NewMovie, the timeline's scenes, from StartTime in a modal window over Parent.
		/// </summary>
		public static void Show(HCForm Parent, ISceneHolder NewMovie, int StartTime) {
			throw new NotImplementedException();
		}
	}
}
