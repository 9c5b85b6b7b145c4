/*
 * Broadcasts changes to every open view: a library item by name, or a named value of any object.
 */
using System;

namespace Drarevex.Core {
	public static class GlobalChange {
		public static event VString OnItemChanged;
		public static event VObjectString OnValueChanged;

		public static void ChangeItem(string Name) {
			throw new NotImplementedException();
		}
		public static void ChangeValue(object Item, string Name) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// ChangeValue for a worker thread: the change is raised on the UI thread.
		/// </summary>
		public static void ChangeThreadValue(object Item, string Name) {
			throw new NotImplementedException();
		}
	}
}
