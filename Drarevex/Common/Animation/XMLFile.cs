/*
 * An XML document of the library, saved beside the exported page.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class XMLFile : LibraryItem {
		[Editable]
		public XMLSource XML { get; set; }
		[Editable]
		public LinkOnlyFileTypes LinkFile { get; set; }
		public string Source { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.XML; }
		}

		public override object Value {
			// The item's value is the XML source object, not the Source string.
			get { return XML; }
		}

		public override bool AllowInMovie {
			// Always false, whatever XML, LinkFile or Source hold.
			get { return false; }
		}

		public override bool AllowReload {
			// Reload is offered only when Source is a non-empty string; null and the empty string
			// both turn it off.
			get { return !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			get { return true; }
		}
	}
}
