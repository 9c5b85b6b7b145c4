/*
 * The kinds of keyboard commands a control accepts. A control reports them as a set through
 * IKeyControl.AllowedKeyTypes, and the host enables the matching toolbar entries.
 * EditorAllow and TimelineAllow are the sets of the stage editor and of the timeline.
 */
using System;

namespace Drarevex.Common.Controls {
	[Flags]
	public enum KeyControlTypes {
		Move = 1,
		Resize = 2,
		Rotate = 4,
		Delete = 8,
		Rename = 16,
		Duplicate = 32,
		Align = 64,
		Clipboard = 128,
		ArrowKeys = 256,
		Enter = 512,
		Keyboard = 1024,
		Alpha = 2048,
		Beta = 4096,
		Menu = 8192,
		Edit = 16384,
		Frame = 32768,
		Layer = 65536,
		Navigation = 131072,
		Play = 262144,
		Value = 524288,
		EditorAllow = Move | Resize | Rotate | Delete | Rename | Duplicate | Align | Clipboard | ArrowKeys | Edit | Frame | Layer | Navigation | Play,
		TimelineAllow = Frame | Layer | Navigation | Play | Clipboard
	}
}
