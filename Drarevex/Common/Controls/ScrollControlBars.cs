/*
 * Which scroll bars a ScrollControl shows.
 */
using System;

namespace Drarevex.Common.Controls {
	[Flags]
	public enum ScrollControlBars {
		Horizontal = 1,
		Vertical = 2,
		Both = Horizontal | Vertical
	}
}
