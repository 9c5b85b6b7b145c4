/*
 * Facts about the system the program runs on: folders, scroll bar sizes and screen areas.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class SystemInformation {
		public static string MyDocumentsFolder {
			get { throw new NotImplementedException(); }
		}

		public static string TempFolder {
			get { throw new NotImplementedException(); }
		}

		public static int VerticalScrollBarWidth {
			get { throw new NotImplementedException(); }
		}

		public static int HorizontalScrollBarHeight {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Handles the window messages that are waiting, so the windows repaint during long work.
		/// </summary>
		public static void DoEvents() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The working area of the screen that holds the control.
		/// </summary>
		public static HCRectangle GetWorkingArea(Control Control) {
			throw new NotImplementedException();
		}
	}
}
