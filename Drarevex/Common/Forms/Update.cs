/*
 * The update dialog: checks for a newer version of the program and offers to fetch and run it.
 * OnUpdateFound reports a newer version found by the background check.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.Forms {
	public class Update : HCForm {
		/// <summary>
		/// Raised with the new version number; it may be raised from a worker thread.
		/// </summary>
		public static event VString OnUpdateFound;

		/// <summary>
		/// Builds the dialog. Check tells it to look for a new version as soon as it is shown.
		/// </summary>
		public static Update Create(bool Check) {
			throw new NotImplementedException();
		}
	}
}
