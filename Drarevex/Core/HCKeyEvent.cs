/*
 * A key event: the key pressed or released, with its modifiers.
 */
using System.Collections.Generic;
using Drarevex.Core.Menus;

namespace Drarevex.Core {
	public class HCKeyEvent {
		public ShortcutKey Key { get; set; }

		/// <summary>
		/// The Windows Forms key data (key code and modifier flags) as a ShortcutKey: the
		/// modifiers held, then the key.
		/// </summary>
		internal static ShortcutKey ToShortcutKey(System.Windows.Forms.Keys KeyData) {
			List<Keys> Result = new List<Keys>();
			if ((KeyData & System.Windows.Forms.Keys.Control) != 0)
				Result.Add(Keys.Control);
			if ((KeyData & System.Windows.Forms.Keys.Shift) != 0)
				Result.Add(Keys.Shift);
			if ((KeyData & System.Windows.Forms.Keys.Alt) != 0)
				Result.Add(Keys.Alt);
			Result.Add((Keys)(KeyData & System.Windows.Forms.Keys.KeyCode));
			return new ShortcutKey(Result.ToArray());
		}
	}
}
