/*
 * A style sheet of the library, embedded in the exported page or linked beside it.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class CSSFile : LibraryItem {
		[Editable]
		public CSS CSS { get; set; }
		[Editable]
		public LinkFileTypes LinkFile { get; set; }
		public string Source { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.CSS; }
		}

		public override object Value {
			get { return CSS; }
		}

		public override bool AllowInMovie {
			get { return false; }
		}

		public override bool AllowReload {
			get { return !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			get { return true; }
		}
	}
}
