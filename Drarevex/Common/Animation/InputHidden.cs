/*
 * A hidden field of a form: a value sent with the form and never shown.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputHidden : LibraryItem {
		public InputHidden() {
		}

		/// <summary>
		/// A hidden field holding Content.
		/// </summary>
		public InputHidden(string Content) {
			this.Content = Content;
		}

		/// <summary>
		/// The value the field sends.
		/// </summary>
		public string Content { get; set; }

	}
}
