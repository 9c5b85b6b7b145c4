/*
 * The licence state. F5 is true when the software is licensed, F6 when the licence is a
 * bought one, and F7 holds the licence key (twelve characters when one is present).
 * No key exists here: F5 and F6 stay false and F7 null, so the program runs as the free version.
 * Nothing sets them: there is no key to read and none is made.
 */
using System;

namespace Drarevex.Core {
	public static class Keyboard {
		public static bool F5 { get; private set; }
		public static bool F6 { get; private set; }
		public static string F7 { get; private set; }

		/// <summary>
		/// Opens the purchase page over Owner; Expired says the trial has run out.
		/// The page is the vendor's purchase address in the web browser.
		/// </summary>
		public static void F4(HCForm Owner, bool Expired) {
			Tools.OpenWebBrowser(new Uri("http://www.vendor.example/?S=Buy&P=" + Uri.EscapeDataString(SoftwareSettings.SoftwareName) + "&Expired=" + Expired + "&Language=" + DrarevexSettings.Language));
		}

		/// <summary>
		/// Days left of the licence; negative once it has run out. Without a licence there are
		/// none left and none overdue: 0.
		/// </summary>
		public static int F15() {
			return 0;
		}

		/// <summary>
		/// Clears the licence state.
		/// </summary>
		public static void F24() {
			F5 = false;
			F6 = false;
			F7 = null;
		}
	}
}
