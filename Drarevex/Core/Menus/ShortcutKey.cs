/*
 * A key combination: one or more keys and modifiers (for example Control + D). Menus show it
 * next to their entries and run the entry when it is pressed. Two shortcuts are equal when they
 * hold the same keys, in any order. A key given with its modifier flags set (as a Windows Forms
 * KeyData is) is split into the modifiers and the key, so new ShortcutKey(Keys.Control | Keys.D)
 * equals new ShortcutKey(Keys.Control, Keys.D).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WinKeys = System.Windows.Forms.Keys;

namespace Drarevex.Core.Menus {
	public class ShortcutKey {
		// Declared first: the shortcuts below are built with it.
		static readonly Keys[] Modifiers = new Keys[] { Keys.Control, Keys.Alt, Keys.Shift };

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
			List<Keys> List = new List<Keys>();
			foreach (Keys K in NewKeys) {
				foreach (Keys M in Modifiers) {
					if ((K & M) == M && !List.Contains(M))
						List.Add(M);
				}
				Keys Code = (Keys)((int)K & 0xFFFF);
				if (Code != 0 && !List.Contains(Code))
					List.Add(Code);
			}
			MyKeys = List.ToArray();
		}

		public bool IsDelete {
			get { return this == new ShortcutKey(Keys.Delete) || this == new ShortcutKey(Keys.Back); }
		}
		/// <summary>
		/// F2 or Control + R.
		/// </summary>
		public bool IsRename {
			get { return this == new ShortcutKey(Keys.F2) || this == new ShortcutKey(Keys.Control, Keys.R); }
		}
		public bool IsReturn {
			get { return this == new ShortcutKey((Keys)WinKeys.Return); }
		}
		/// <summary>
		/// The Applications (menu) key.
		/// </summary>
		public bool IsApps {
			get { return this == new ShortcutKey((Keys)WinKeys.Apps); }
		}
		public bool IsEscape {
			get { return this == new ShortcutKey((Keys)WinKeys.Escape); }
		}
		public bool IsF11 {
			get { return this == new ShortcutKey((Keys)WinKeys.F11); }
		}
		public bool IsUp {
			get { return this == new ShortcutKey(Keys.Up); }
		}
		public bool IsDown {
			get { return this == new ShortcutKey(Keys.Down); }
		}
		public bool IsLeft {
			get { return this == new ShortcutKey(Keys.Left); }
		}
		public bool IsRight {
			get { return this == new ShortcutKey(Keys.Right); }
		}

		public ShortcutKey Duplicate() {
			return new ShortcutKey(MyKeys);
		}

		/// <summary>
		/// Drops Control, Alt and Shift, leaving the plain keys.
		/// </summary>
		public void RemoveModifiers() {
			MyKeys = MyKeys.Where(K => !Modifiers.Contains(K)).ToArray();
		}

		/// <summary>
		/// The first key that is not a modifier; none gives 0.
		/// </summary>
		public Keys GetFirstKey() {
			return MyKeys.FirstOrDefault(K => !Modifiers.Contains(K));
		}

		/// <summary>
		/// The keys as a menu shows them, for example Ctrl+Shift+G.
		/// </summary>
		public override string ToString() {
			List<string> Names = new List<string>();
			if (MyKeys.Contains(Keys.Control))
				Names.Add("Ctrl");
			if (MyKeys.Contains(Keys.Alt))
				Names.Add("Alt");
			if (MyKeys.Contains(Keys.Shift))
				Names.Add("Shift");
			foreach (Keys K in MyKeys) {
				if (!Modifiers.Contains(K))
					Names.Add(K == Keys.Oemplus ? "+" : K == Keys.OemMinus ? "-" : ((WinKeys)K).ToString());
			}
			return string.Join("+", Names);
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
