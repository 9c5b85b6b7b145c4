/*
 * The look of a button drawn by Art: flags for the mouse and focus states, which the callers
 * combine with Standard, plus the plain states. Several names stand for the same flag.
 */
using System;

namespace Drarevex.Core {
	[Flags]
	public enum PushButtonState {
		Normal = 0,
		Over = 1,
		Pressed = 2,
		Focused = 4,
		Default = 8,
		Selected = 16,
		Standard = 32,
		Hot = Over,
		Mouse_Over = Over,
		Pushed = Pressed,
		Mouse_Pressed = Pressed,
		Focus = Focused,
		Mouse_Focus = Focused
	}
}
