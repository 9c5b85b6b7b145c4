/*
 * The base of a page shown in an HCTab. The host form talks to the current page through these
 * members (search, toolbar commands, shortcuts, library selection); the pages override the ones
 * they use. The events pass requests from the page's editors up to the host form.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.Controls {
	public class MultiTabControl : HCControl {
		public event StringArrayString OnCustomChoice;
		public event ObjectObject OnCustomEdit;
		public event VObjectStringStringParse OnScriptEdit;
		public event VObject OnImport;
		public event VObject OnDrawToolChanged;
		public new event VObject SizeChanged;

		/// <summary>
		/// When true the page's controls fill its whole area.
		/// </summary>
		public bool Fill { get; set; }

		/// <summary>
		/// Whether the Tab key moves between the page's controls.
		/// </summary>
		public virtual bool AllowTabbing {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The library folder that new items are put in.
		/// </summary>
		public virtual string CurrentFolderName {
			get { throw new NotImplementedException(); }
		}

		public virtual DrawTools DrawTool {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public virtual ImageTools ImageTool {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Empties the page before it is closed.
		/// </summary>
		public virtual void Clear() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Searches the page for Query; returns the number of matches.
		/// </summary>
		public virtual int Search(string Query) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the search box of the page; Index says which search box of the toolbar asked.
		/// </summary>
		public virtual void ShowSearch(int Index) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects a library item in the page, and starts renaming it when Rename is true.
		/// </summary>
		public virtual void SelectLibrary(object NewObject, bool Rename) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows NewObject, named NewName, in the page's property editor.
		/// </summary>
		public virtual void SetProperty(object NewObject, string NewName) {
			throw new NotImplementedException();
		}

		public virtual bool RunShortcut(ShortcutKey keyData) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Runs the toolbar or menu command NewId.
		/// </summary>
		public virtual void OnToolBarSelect(object Value1, string NewId) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Tells the page that a library item was renamed from OldName to NewName.
		/// </summary>
		public virtual void Rename(string OldName, string NewName) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Asks the host form for the list of choices for Value (raises OnCustomChoice).
		/// </summary>
		public string[] CustomChoice(string Value) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Asks the host form to edit Value (raises OnCustomEdit); returns the edited value.
		/// </summary>
		public object CustomEdit(object Value) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Asks the host form to open the script NewEvent of NewOwner in an editor (raises OnScriptEdit).
		/// </summary>
		public void ScriptEdit(object NewOwner, string NewOwnerName, string NewEvent, TextBoxParseTypes ParseType) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Asks the host form to run an import (raises OnImport).
		/// </summary>
		public void Import() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Raises OnDrawToolChanged.
		/// </summary>
		public void DrawToolChanged() {
			throw new NotImplementedException();
		}
	}
}
