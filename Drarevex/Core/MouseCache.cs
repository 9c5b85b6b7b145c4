/*
 * Values the licence check reports along with its state.
 */
using System;

namespace Drarevex.Core {
	public static class MouseCache {
		/// <summary>
		/// The length of the licence key held (0 without one), which the check reports when the key
		/// is not the twelve characters a licence needs.
		/// </summary>
		public static string E30 {
			get { return (Keyboard.F7 ?? "").Length.ToString(); }
		}
	}
}
