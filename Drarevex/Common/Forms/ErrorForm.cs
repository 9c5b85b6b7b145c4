/*
 * Reports an error that the program could not handle: an exception that escaped a handler on
 * the window's thread is shown, and OnError tells the main window that an error was reported,
 * so it can offer to save unsaved work. The program then goes on.
 */
using System;
using System.Threading;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.Forms {
	public static class ErrorForm {
		public static event VEmpty OnError;

		/// <summary>
		/// Shows the exception of E and raises OnError; hooked to Application.ThreadException.
		/// </summary>
		public static void Show(object Sender, ThreadExceptionEventArgs E) {
			MessageForm.Show(E.Exception.Message, Lang.Get("Error"));
			if (OnError != null)
				OnError();
		}
	}
}
