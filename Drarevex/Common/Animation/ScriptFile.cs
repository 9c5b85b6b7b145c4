/*
 * A JavaScript file of the library, embedded in the exported page or linked beside it.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ScriptFile : LibraryItem {
		[Editable]
		public Script Script { get; set; }
		[Editable]
		public LinkFileTypes LinkFile { get; set; }
		public string Source { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Script; }
		}

		public override object Value {
			// The item's value is the Script object itself, so code that reads Value gets the
			// script and not its file.
			get { return Script; }
		}

		public override string GetEditorImage() {
			return "Script";
		}

		public override bool AllowInMovie {
			get { return false; }
		}

		public override bool AllowReload {
			// Reload is offered only when Source is non-empty; a null or empty Source turns reload
			// off.
			get { return !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			// Saving is always allowed, whether or not Source is set.
			get { return true; }
		}
	}
}
