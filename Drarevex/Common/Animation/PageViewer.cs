/*
 * Shows a web page that a playing movie opened.
 */
using Drarevex.Core;
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class PageViewer : HCControl {
		public PageViewer(string Url) {
		}

		public bool ShowScrollbars { get; set; }
		/// <summary>
		/// The name of the frame the page was opened in.
		/// </summary>
		public string FrameName { get; set; }

		public void ForceUrl(string Url) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Opens the address, posting the form values when there are any.
		/// </summary>
		public void ForceUrl(string Url, Dictionary<string, string> Values) {
			throw new NotImplementedException();
		}

		public void Reload() {
			throw new NotImplementedException();
		}
	}
}
