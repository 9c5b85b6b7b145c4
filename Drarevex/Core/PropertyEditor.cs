/*
 * Lists the editable properties of an object, each with an input that fits its type, and writes
 * changes back into the object with an undo step. Choices, custom editors and scripts are asked
 * of the owner through the events; OnGetScroll and OnSetScroll let the owner keep a scroll
 * position for each edited object.
 */
using System;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public class PropertyEditor : HCControl {
		public event StringArrayString OnCustomChoice;
		public event ObjectObject OnCustomEdit;
		public event VObjectStringStringParse OnScriptEdit;
		/// <summary>
		/// Raised after a new object is shown, so the owner can restore its scroll position.
		/// </summary>
		public event VEmpty OnGetScroll;
		/// <summary>
		/// Raised before the shown object is replaced, so the owner can store its scroll position.
		/// </summary>
		public event VEmpty OnSetScroll;

		/// <summary>
		/// Shows the properties of Value, named Id; Library gives the items that properties can refer to.
		/// </summary>
		public void SetObject(object Value, string Id, Library Library) {
			throw new NotImplementedException();
		}

		public object GetObject() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Reads the shown object's values again.
		/// </summary>
		public void Reload() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The history that changes made in the editor are recorded in.
		/// </summary>
		public void SetUndoHistory(UndoHistory History) {
			throw new NotImplementedException();
		}
	}
}
