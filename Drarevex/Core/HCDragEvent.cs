/*
 * A drag and drop event: the dragged data by format, the pointer position on the screen and the
 * effect the target accepts.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public class HCDragEvent {
		public int X { get; set; }
		public int Y { get; set; }
		public DragDropEffects Effect { get; set; }

		/// <summary>
		/// The dragged data as Windows Forms hands it over.
		/// </summary>
		internal IDataObject Data { get; set; }

		public string[] GetFormats() {
			return Data.GetFormats();
		}

		public object GetData(string Format) {
			return Data.GetData(Format);
		}
	}
}
