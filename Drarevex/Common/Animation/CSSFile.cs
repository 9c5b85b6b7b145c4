/*
 * A style sheet of the library, embedded in the exported page or linked beside it.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class CSSFile : LibraryItem {
		public CSS CSS { get; set; }
		public LinkFileTypes LinkFile { get; set; }
		public string Source { get; set; }
	}
}
