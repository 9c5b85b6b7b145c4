/*
 * Key codes and modifier flags, with the values Windows uses, so that a key code read from a
 * Windows Forms key event converts by a plain cast.
 */
using System;

namespace Drarevex.Core {
	[Flags]
	public enum Keys {
		Back = 8,
		ControlKey = 17,
		End = 35,
		Home = 36,
		Left = 37,
		Up = 38,
		Right = 39,
		Down = 40,
		Delete = 46,
		C = 67,
		D = 68,
		E = 69,
		F = 70,
		G = 71,
		I = 73,
		K = 75,
		L = 76,
		M = 77,
		P = 80,
		R = 82,
		S = 83,
		T = 84,
		V = 86,
		LWin = 91,
		Add = 107,
		Subtract = 109,
		F2 = 113,
		F5 = 116,
		F6 = 117,
		F7 = 118,
		Oemplus = 187,
		OemMinus = 189,
		Shift = 0x10000,
		Control = 0x20000,
		Alt = 0x40000
	}
}
