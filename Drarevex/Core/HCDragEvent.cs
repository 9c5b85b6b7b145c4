/*
 * A drag and drop event: the dragged data by format, the pointer position on the screen and the
 * effect the target accepts.
 */
using System;

namespace Drarevex.Core {
	public class HCDragEvent {
		public int X { get; set; }
		public int Y { get; set; }
		public DragDropEffects Effect { get; set; }

		public string[] GetFormats() {
			throw new NotImplementedException();
		}

		public object GetData(string Format) {
			throw new NotImplementedException();
		}
	}
}
