/*
 * The base of a page shown in an HCTab. The host form talks to the current page through these
 * members (search, toolbar commands, shortcuts, library selection); the pages override the ones
 * they use, and the base versions do nothing (no shortcut is used; a search gives the count of
 * the page the tab shows, the one a page handed its search to). The events pass requests from
 * the page's editors up to the host form; SizeChanged reports every change of the page's size,
 * so a page's owner can lay out the inputs it put on it.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.Controls {
	public class MultiTabControl : HCControl {
		public event StringArrayString OnCustomChoice;
		public event ObjectObject OnCustomEdit;
		public event VObjectStringStringParse OnScriptEdit;
		public event VObject OnImport;
		public event VObject OnDrawToolChanged;
		public new event VObject SizeChanged;

		DrawTools MyDrawTool;

		/// <summary>
		/// When true the page fills its whole area with the window colour behind its controls
		/// (pages whose inputs leave gaps between them, as in dialogs).
		/// </summary>
		public bool Fill { get; set; }

		/// <summary>
		/// Whether the Tab key moves between the page's controls.
		/// </summary>
		public virtual bool AllowTabbing {
			get { return true; }
		}

		/// <summary>
		/// The library folder that new items are put in.
		/// </summary>
		public virtual string CurrentFolderName {
			get { return null; }
		}

		public virtual DrawTools DrawTool {
			get { return MyDrawTool; }
			set { MyDrawTool = value; }
		}

		/// <summary>
		/// The chosen tool of a page that edits images, which overrides this; the base page has no
		/// image tools and gives the first one.
		/// </summary>
		public virtual ImageTools ImageTool {
			get { return default(ImageTools); }
		}

		/// <summary>
		/// Empties the page before it is closed.
		/// </summary>
		public virtual void Clear() {
		}

		/// <summary>
		/// The number of matches of the page's last search.
		/// </summary>
		public int Found { get; protected set; }

		/// <summary>
		/// Searches the page for Query; returns the number of matches. The base searches nothing
		/// itself: it gives the Found of the page the tab shows now, which is the page that an
		/// override handed the search to (HostForm.ShowTab), or this page.
		/// </summary>
		public virtual int Search(string Query) {
			return ((HCTab)Parent).CurrentControl.Found;
		}

		/// <summary>
		/// Shows the search box of the page; Index says which search box of the toolbar asked.
		/// </summary>
		public virtual void ShowSearch(int Index) {
		}

		/// <summary>
		/// Selects a library item in the page, and starts renaming it when Rename is true.
		/// </summary>
		public virtual void SelectLibrary(object NewObject, bool Rename) {
		}

		/// <summary>
		/// Shows NewObject, named NewName, in the page's property editor.
		/// </summary>
		public virtual void SetProperty(object NewObject, string NewName) {
		}

		/// <summary>
		/// Runs a shortcut key; returns true when the page used it.
		/// </summary>
		public virtual bool RunShortcut(ShortcutKey keyData) {
			return false;
		}

		/// <summary>
		/// Runs the toolbar or menu command NewId.
		/// </summary>
		public virtual void OnToolBarSelect(object Value1, string NewId) {
		}

		/// <summary>
		/// Tells the page that a library item was renamed from OldName to NewName.
		/// </summary>
		public virtual void Rename(string OldName, string NewName) {
		}

		/// <summary>
		/// Asks the host form for the list of choices for Value (raises OnCustomChoice).
		/// </summary>
		public string[] CustomChoice(string Value) {
			if (OnCustomChoice != null)
				return OnCustomChoice(Value);
			return null;
		}

		/// <summary>
		/// Asks the host form to edit Value (raises OnCustomEdit); returns the edited value.
		/// </summary>
		public object CustomEdit(object Value) {
			if (OnCustomEdit != null)
				return OnCustomEdit(Value);
			return Value;
		}

		/// <summary>
		/// Asks the host form to open the script NewEvent of NewOwner in an editor (raises OnScriptEdit).
		/// </summary>
		public void ScriptEdit(object NewOwner, string NewOwnerName, string NewEvent, TextBoxParseTypes ParseType) {
			if (OnScriptEdit != null)
				OnScriptEdit(NewOwner, NewOwnerName, NewEvent, ParseType);
		}

		/// <summary>
		/// Asks the host form to run an import (raises OnImport).
		/// </summary>
		public void Import() {
			if (OnImport != null)
				OnImport(this);
		}

		/// <summary>
		/// Raises OnDrawToolChanged.
		/// </summary>
		public void DrawToolChanged() {
			if (OnDrawToolChanged != null)
				OnDrawToolChanged(this);
		}

		public override void OnRender(HCEvent e) {
			if (Fill)
				e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, 0, Width, Height));
		}

		/// <summary>
		/// Raises SizeChanged after every size change, whether or not the page overrides OnResize.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			if (SizeChanged != null)
				SizeChanged(this);
		}
	}
}
