/*
 * A tab that searches a clip art site and shows the pictures found. Picking one raises OnDownload
 * with its address, and the main window downloads and imports it. SiteChoice names the site the
 * searches go to; the main window sets it from its toolbar choice.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Controls;

namespace DalraNia.Forms {
	internal class ClipArtTab : MultiTabControl {
		public event VObjectString OnDownload;

		public String SiteChoice { get; set; }
	}
}
