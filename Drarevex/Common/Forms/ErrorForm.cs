/*
 * Reports an error that the program could not handle. OnError tells the main window that an
 * error was reported, so it can offer to save unsaved work.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.Forms {
	public static class ErrorForm {
		public static event VEmpty OnError;
	}
}
