/*
 * A library item that is a nested timeline: a small movie of its own scenes, placed on the stage
 * like any item and played inside its sprite at its own speed.
 */
using System;

namespace Drarevex.Common.Animation {

	public class Timeline : LibraryItem {
		public Timeline() {
		}

		public TimelineData TimelineData { get; set; }
		/// <summary>
		/// Playback speed relative to the movie; negative plays backwards.
		/// </summary>
		public double Speed { get; set; }
		public bool Loop { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Timeline; }
		}

		/// <summary>
		/// Where the timeline played by the sprite stands now.
		/// </summary>
		public TimelineState GetIdDetails(Sprite Owner) {
			throw new NotImplementedException();
		}
	}
}
