/*
 * Hosts a movie player and places it according to the movie's scale setting, scrolling it when
 * it is larger than the holder.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class MoviePlayerHolder : HCControl {
		public MoviePlayerHolder() {
		}

		public HCControl Control { get; set; }
		public MovieScale Scale { get; set; }

		public void ScrollBy(int X, int Y) {
			throw new NotImplementedException();
		}

		public void ScrollTo(int X, int Y) {
			throw new NotImplementedException();
		}
	}
}
