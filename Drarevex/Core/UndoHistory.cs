/*
 * Records edits so they can be undone and redone: property changes (kept as the old values),
 * items added to, removed from or moved within a parent list, and renames. RunUndo and RunRedo
 * return the object they changed, so the caller can select it.
 */
using System;

namespace Drarevex.Core {
	public class UndoHistory {
		/// <summary>
		/// Name says what the history belongs to (for example "Drawing").
		/// </summary>
		public UndoHistory(string Name) {
		}

		/// <summary>
		/// Records the current value of the property of Item, or of each item when Item is an array.
		/// </summary>
		public void ChangeProperty(object Item, string Property) {
			throw new NotImplementedException();
		}
		public void ChangeTwoProperties(object Item, string Property1, string Property2) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Records the current value of the indexed property of Item (for example point A of line Index).
		/// </summary>
		public void ChangeIndexProperty(object Item, int Index, string Property) {
			throw new NotImplementedException();
		}
		public void AddItem(object Parent, int Index, object Item) {
			throw new NotImplementedException();
		}
		public void RemoveItem(object Parent, int Index, object Item) {
			throw new NotImplementedException();
		}
		public void MoveItem(object Parent, int OldIndex, int NewIndex, object Item) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Records a move of Item from OldParent at OldIndex to NewParent at NewIndex.
		/// </summary>
		public void MoveFolderItem(object OldParent, object NewParent, int OldIndex, int NewIndex, object Item) {
			throw new NotImplementedException();
		}
		public void RenameItem(object Parent, string OldName, string NewName) {
			throw new NotImplementedException();
		}
		public void RenameFolder(object Parent, string OldName, string NewName) {
			throw new NotImplementedException();
		}
		public object RunUndo() {
			throw new NotImplementedException();
		}
		public object RunRedo() {
			throw new NotImplementedException();
		}
		public void Clear() {
			throw new NotImplementedException();
		}
	}
}
