/*
 * Hosts a control (the movie player) and, when shown, a debug log beside it that lines are added
 * to.
 */
using System;

namespace Drarevex.Core.Debugging {

	public class DebugHolder : HCControl {
		public DebugHolder() {
		}

		public HCControl Control { get; set; }

		public void Add(string Line) {
			throw new NotImplementedException();
		}

		public void Clear() {
			throw new NotImplementedException();
		}

		public void ShowDebug() {
			throw new NotImplementedException();
		}

		public void HideDebug() {
			throw new NotImplementedException();
		}
	}
}
