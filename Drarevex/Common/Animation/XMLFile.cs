/*
 * An XML document of the library, saved beside the exported page.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class XMLFile : LibraryItem {
		public XMLSource XML { get; set; }
		public LinkOnlyFileTypes LinkFile { get; set; }
		public string Source { get; set; }
	}
}
