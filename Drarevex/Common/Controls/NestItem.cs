/*
 * One row of a Nest: an icon and a text, an object it stands for, and optional child rows
 * (a folder row can be opened and closed). Rows can be renamed in place, dragged and dropped on.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.Controls {
	public class NestItem : HCControl {
		public new event VObjectDrag DragEnter;
		public new event VObjectDrag DragDrop;
		public new event VObject DragLeave;

		public NestItem(string Icon) {
			this.Icon = Icon;
		}

		public NestItem(string Icon, LangText Text) {
			this.Icon = Icon;
			this.Text = Text;
		}

		/// <summary>
		/// The name of the icon drawn in front of the text; null draws none.
		/// </summary>
		public string Icon { get; set; }
		public new LangText Text { get; set; }
		public string Id { get; set; }
		/// <summary>
		/// The object the row stands for, handed back in the row events.
		/// </summary>
		public object Object { get; set; }
		/// <summary>
		/// An object the row's image is drawn with (for example the library that holds its images).
		/// </summary>
		public object State { get; set; }
		/// <summary>
		/// The mark drawn after the text.
		/// </summary>
		public Additions Addition { get; set; }
		/// <summary>
		/// Whether the row shows a menu button and opens a menu on right click.
		/// </summary>
		public bool Menu { get; set; }
		public bool Open { get; set; }
		public bool AllowDrag { get; set; }
		/// <summary>
		/// Shows the mark that a drop on this row is accepted.
		/// </summary>
		public bool ShowDrop { get; set; }
		/// <summary>
		/// Moves the rename box up (negative) or down by this many pixels.
		/// </summary>
		public int RenameAdjust { get; set; }
		/// <summary>
		/// When true a click does not choose the row; the row is chosen by its tick box.
		/// </summary>
		public bool ManualChoose { get; set; }
		/// <summary>
		/// With ManualChoose, lets several rows be chosen at once.
		/// </summary>
		public bool ManualAllowMultiChoose { get; set; }
		public KeyControlTypes AllowedKeyTypes { get; set; }

		/// <summary>
		/// The number of child rows.
		/// </summary>
		public int Count {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Opens the in-place rename box; the new text goes to the Nest's OnRenamed.
		/// </summary>
		public void StartRename() {
			throw new NotImplementedException();
		}
	}
}
