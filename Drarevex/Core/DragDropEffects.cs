/*
 * What a drag and drop does with the dragged data; the values are those of Windows Forms, so
 * the two convert by a cast.
 */
using System;

namespace Drarevex.Core {
	[Flags]
	public enum DragDropEffects {
		Copy = 1,
		Move = 2
	}
}
