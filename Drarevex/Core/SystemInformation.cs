/*
 * Facts about the system the program runs on: folders, scroll bar sizes and screen areas.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class SystemInformation {
		public static string MyDocumentsFolder {
			get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
		}

		/// <summary>
		/// The folder for temporary files, ending with a separator.
		/// </summary>
		public static string TempFolder {
			get { return Path.GetTempPath(); }
		}

		public static int VerticalScrollBarWidth {
			get { return System.Windows.Forms.SystemInformation.VerticalScrollBarWidth; }
		}

		public static int HorizontalScrollBarHeight {
			get { return System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight; }
		}

		/// <summary>
		/// Handles the window messages that are waiting, so the windows repaint during long work.
		/// </summary>
		public static void DoEvents() {
			Application.DoEvents();
		}

		/// <summary>
		/// The working area of the screen that holds the control.
		/// </summary>
		public static HCRectangle GetWorkingArea(Control Control) {
			System.Drawing.Rectangle Area = Screen.FromControl(Control).WorkingArea;
			return new HCRectangle(Area.X, Area.Y, Area.Width, Area.Height);
		}
	}
}
