/*
 * Runs work on a background thread; an exception there ends that work without ending the
 * program.
 */
using System;
using System.Threading;

namespace Drarevex.Core {
	public static class HCSafeThread {
		/// <summary>
		/// Calls Work(Value) on a new background thread and returns at once.
		/// </summary>
		public static void Start(VObject Work, object Value) {
			Thread Worker = new Thread(delegate () {
				try {
					Work(Value);
				} catch (Exception) {
				}
			});
			Worker.IsBackground = true;
			Worker.Start();
		}
	}
}
