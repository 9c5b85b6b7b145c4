/*
 * The mouse pointers the controls show, as Windows Forms cursors.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public static class HCCursor {
		public static Cursor Default { get { return Cursors.Default; } }
		public static Cursor Hand { get { return Cursors.Hand; } }
		public static Cursor Cross { get { return Cursors.Cross; } }
		public static Cursor Move { get { return Cursors.SizeAll; } }
		public static Cursor SizeAll { get { return Cursors.SizeAll; } }
		public static Cursor SizeNWSE { get { return Cursors.SizeNWSE; } }
		public static Cursor HSplit { get { return Cursors.HSplit; } }
		public static Cursor VSplit { get { return Cursors.VSplit; } }
	}
}
