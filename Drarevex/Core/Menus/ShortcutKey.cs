/*
 * A key combination: one or more keys and modifiers (for example Control + D). Menus show it
 * next to their entries and run the entry when it is pressed. Two shortcuts are equal when they
 * hold the same keys, in any order.
 */
using System;
using System.Linq;

namespace Drarevex.Core.Menus {
	public class ShortcutKey {
		public static readonly ShortcutKey ControlD = new ShortcutKey(Keys.Control, Keys.D);
		public static readonly ShortcutKey ControlV = new ShortcutKey(Keys.Control, Keys.V);
		public static readonly ShortcutKey ControlLeft = new ShortcutKey(Keys.Control, Keys.Left);
		public static readonly ShortcutKey ControlRight = new ShortcutKey(Keys.Control, Keys.Right);
		public static readonly ShortcutKey ControlAltLeft = new ShortcutKey(Keys.Control, Keys.Alt, Keys.Left);
		public static readonly ShortcutKey ControlAltRight = new ShortcutKey(Keys.Control, Keys.Alt, Keys.Right);
		public static readonly ShortcutKey ControlPlus = new ShortcutKey(Keys.Control, Keys.Oemplus);
		public static readonly ShortcutKey ControlMinus = new ShortcutKey(Keys.Control, Keys.OemMinus);

		Keys[] MyKeys;

		public ShortcutKey(params Keys[] NewKeys) {
			MyKeys = NewKeys;
		}

		public bool IsDelete {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// F2 or Control + R.
		/// </summary>
		public bool IsRename {
			get { throw new NotImplementedException(); }
		}
		public bool IsReturn {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// The Applications (menu) key.
		/// </summary>
		public bool IsApps {
			get { throw new NotImplementedException(); }
		}
		public bool IsEscape {
			get { throw new NotImplementedException(); }
		}
		public bool IsF11 {
			get { throw new NotImplementedException(); }
		}
		public bool IsUp {
			get { throw new NotImplementedException(); }
		}
		public bool IsDown {
			get { throw new NotImplementedException(); }
		}
		public bool IsLeft {
			get { throw new NotImplementedException(); }
		}
		public bool IsRight {
			get { throw new NotImplementedException(); }
		}

		public ShortcutKey Duplicate() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Drops Control, Alt and Shift, leaving the plain keys.
		/// </summary>
		public void RemoveModifiers() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The first key that is not a modifier.
		/// </summary>
		public Keys GetFirstKey() {
			throw new NotImplementedException();
		}

		public static bool operator ==(ShortcutKey A, ShortcutKey B) {
			if (ReferenceEquals(A, B))
				return true;
			if (ReferenceEquals(A, null) || ReferenceEquals(B, null))
				return false;
			return A.MyKeys.OrderBy(K => K).SequenceEqual(B.MyKeys.OrderBy(K => K));
		}

		public static bool operator !=(ShortcutKey A, ShortcutKey B) {
			return !(A == B);
		}

		public override bool Equals(object Value) {
			return Value is ShortcutKey && this == (ShortcutKey)Value;
		}

		public override int GetHashCode() {
			int Hash = 0;
			foreach (Keys K in MyKeys)
				Hash ^= K.GetHashCode();
			return Hash;
		}
	}
}
