/*
 * Broadcasts changes to every open view: a library item by name, or a named value of any object.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class GlobalChange {
		public static event VString OnItemChanged;
		public static event VObjectString OnValueChanged;

		public static void ChangeItem(string Name) {
			if (OnItemChanged != null) {
				OnItemChanged(Name);
			}
		}
		public static void ChangeValue(object Item, string Name) {
			if (OnValueChanged != null) {
				OnValueChanged(Item, Name);
			}
		}
		/// <summary>
		/// ChangeValue for a worker thread: the change is raised on the UI thread, the thread of
		/// the first open window, without waiting for it; with no window open it is raised here.
		/// </summary>
		public static void ChangeThreadValue(object Item, string Name) {
			Form Window = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
			if (Window != null && Window.InvokeRequired) {
				Window.BeginInvoke(new VObjectString(ChangeValue), Item, Name);
			} else {
				ChangeValue(Item, Name);
			}
		}
	}
}
