/*
 * The running state of the animated items of a movie (GIF frames, image sequences, nested
 * timelines) while an exporter steps through it frame by frame.
 */
using System;

namespace Drarevex.Common.Animation {

	public class AnimatedObjectDetails {
		public AnimatedObjectDetails(ISceneHolder Holder) {
		}

		/// <summary>
		/// Moves the animated items on by Time (milliseconds) at the movie's speed.
		/// </summary>
		public void Update(double Time, double Speed) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Puts every animated item back to its first frame.
		/// </summary>
		public void Reset() {
			throw new NotImplementedException();
		}
	}
}
