/*
 * A mouse cursor of the library, kept as the bytes of its .cur file.
 */
using Drarevex.Core;
using System;
using System.IO;

namespace Drarevex.Common.Animation {

	public class CursorItem : LibraryItem {
		/// <summary>
		/// The bytes of the cursor file.
		/// </summary>
		public Stream Data { get; set; }
		public string Source { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Cursor; }
		}

		public override object Value {
			get { return Data; }
		}

		internal override string Kind {
			get { return "Cursor"; }
		}

		/// <summary>
		/// A cursor is shown by the items that name it, never placed itself.
		/// </summary>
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
