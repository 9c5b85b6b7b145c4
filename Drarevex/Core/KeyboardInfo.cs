/*
 * The state of the keyboard right now, for code that is not handling a key event.
 */
using System;

namespace Drarevex.Core {
	public static class KeyboardInfo {
		/// <summary>
		/// True while the key that adds to a selection (Shift) is held.
		/// </summary>
		public static bool IsAddPressed {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// True while the key that removes from a selection (Control) is held.
		/// </summary>
		public static bool IsRemovePressed {
			get { throw new NotImplementedException(); }
		}

		public static bool IsPressed(Keys Key) {
			throw new NotImplementedException();
		}
	}
}
