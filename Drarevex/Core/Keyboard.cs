/*
 * The licence state. F5 is true when the software is licensed, F6 when the licence is a
 * bought one, and F7 holds the licence key (twelve characters when one is present).
 * No key exists here: F5 and F6 stay false and F7 null, so the program runs as the free version.
 */
using System;

namespace Drarevex.Core {
	public static class Keyboard {
		public static bool F5 { get; private set; }
		public static bool F6 { get; private set; }
		public static string F7 { get; private set; }

		/// <summary>
		/// Opens the purchase page over Owner; Expired says the trial has run out.
		/// </summary>
		public static void F4(HCForm Owner, bool Expired) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Days left of the licence; negative once it has run out.
		/// </summary>
		public static int F15() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Clears the licence state.
		/// </summary>
		public static void F24() {
			throw new NotImplementedException();
		}
	}
}
