/*
 * Plays the scenes of a nested timeline in a control.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class TimelineMoviePlayer : HCControl {
		public ISceneHolder Movie { get; set; }
	}
}
