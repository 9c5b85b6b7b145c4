/*
 * A text shown in the interface. A value starting with ~ is a key of the language table and
 * Text is its translation in the current language; any other value is shown as it is.
 */
using System;

namespace Drarevex.Core.Languages {
	public class LangText {
		public LangText() {
		}
		public LangText(string NewValue) {
			Value = NewValue;
		}

		/// <summary>
		/// The text as given, key included.
		/// </summary>
		public string Value { get; set; }
		/// <summary>
		/// The text to show.
		/// </summary>
		public string Text {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Translates the key again after the language changed.
		/// </summary>
		public void Refresh() {
			throw new NotImplementedException();
		}

		public static explicit operator string(LangText Value) {
			throw new NotImplementedException();
		}
	}
}
