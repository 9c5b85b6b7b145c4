/*
 * A tab that lists the demo movies offered online. Picking one raises OnDownload with its address,
 * and the main window downloads and opens it.
 */
using System;
using Drarevex.Common.Controls;

namespace Drarevex.Core {
	public class DemosTab : MultiTabControl {
		public event VObjectString OnDownload;
	}
}
