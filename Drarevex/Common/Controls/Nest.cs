/*
 * A tree list of NestItem rows with keyboard and mouse selection, in-place rename, row menus and
 * drag and drop. Arrange lays the rows out after they are added; the events report the row acted on.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.Controls {
	public class Nest : HCControl {
		public event VNestItem OnClickItem;
		public event VNestItem OnFocusItem;
		/// <summary>
		/// A row's menu was asked for from the keyboard or its menu button.
		/// </summary>
		public event VNestItem OnMenu;
		public event VNestItemXY OnRightClick;
		public event VNestItem OnOpenChanged;
		/// <summary>
		/// A row should be scrolled into view.
		/// </summary>
		public event VNestItem OnShow;
		/// <summary>
		/// Gets the row and the typed text; returns the text the row keeps.
		/// </summary>
		public event StringNestItemString OnRenamed;

		public void Add(NestItem Item) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds Item as a child row of Parent.
		/// </summary>
		public void Add(NestItem Parent, NestItem Item) {
			throw new NotImplementedException();
		}

		public void Clear() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Lays the rows out from the top, children under their open parents.
		/// </summary>
		public void Arrange() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The position of Item among the top-level rows, or -1.
		/// </summary>
		public int FindIndex(NestItem Item) {
			throw new NotImplementedException();
		}

		public int FindIndexFromText(string Text) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The row whose Object is Value, or null.
		/// </summary>
		public NestItem FindObject(object Value) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects and focuses the row whose Object is Value.
		/// </summary>
		public void Select(object Value) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects the row whose Object is Value, and starts renaming it when Rename is true.
		/// </summary>
		public void Select(object Value, bool Rename) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects the row whose Object is Value without focusing it.
		/// </summary>
		public void SelectObject(object Value) {
			throw new NotImplementedException();
		}

		public void SelectFirst() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects the row at Index, or the last row when fewer rows are left.
		/// </summary>
		public void SelectNearest(int Index) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Marks Value as the newly chosen object, so its row is the selected one after the rows are rebuilt.
		/// </summary>
		public void NewChoice(object Value) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Runs the menu command Value on Item; returns true when it was handled.
		/// </summary>
		public virtual bool RunMenuId(NestItem Item, string Value) {
			throw new NotImplementedException();
		}
	}
}
