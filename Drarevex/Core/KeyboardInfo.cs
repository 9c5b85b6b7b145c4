/*
 * The state of the keyboard right now, for code that is not handling a key event. Shift,
 * Control and Alt are read from Windows Forms; other keys are known down between the key down
 * and key up that the program's forms see.
 */
using System.Collections.Generic;

namespace Drarevex.Core {
	public static class KeyboardInfo {
		static HashSet<int> MyPressed = new HashSet<int>();

		/// <summary>
		/// True while the key that adds to a selection (Shift) is held.
		/// </summary>
		public static bool IsAddPressed {
			get { return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0; }
		}

		/// <summary>
		/// True while the key that removes from a selection (Control) is held.
		/// </summary>
		public static bool IsRemovePressed {
			get { return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0; }
		}

		public static bool IsPressed(Keys Key) {
			switch ((System.Windows.Forms.Keys)Key) {
				case System.Windows.Forms.Keys.ShiftKey:
				case System.Windows.Forms.Keys.Shift:
					return IsAddPressed;
				case System.Windows.Forms.Keys.ControlKey:
				case System.Windows.Forms.Keys.Control:
					return IsRemovePressed;
				case System.Windows.Forms.Keys.Menu:
				case System.Windows.Forms.Keys.Alt:
					return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) != 0;
			}
			lock (MyPressed) {
				return MyPressed.Contains((int)Key);
			}
		}

		/// <summary>
		/// Records a key going down or up; HCForm calls it for every key its window sees.
		/// </summary>
		internal static void SetPressed(System.Windows.Forms.Keys Key, bool Pressed) {
			lock (MyPressed) {
				if (Pressed)
					MyPressed.Add((int)Key);
				else
					MyPressed.Remove((int)Key);
			}
		}

		/// <summary>
		/// Forgets the keys held: a window that loses the focus sees no more key ups.
		/// </summary>
		internal static void ReleaseAll() {
			lock (MyPressed) {
				MyPressed.Clear();
			}
		}
	}
}
