/*
 * A check box of a form, or an option button when Option is set (one of its OptionGroup can be
 * checked at a time); drawn natively or as pictures of itself.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputCheckbox : LibraryItem {
		public bool Checked { get; set; }
		/// <summary>
		/// The value the form sends when the box is checked.
		/// </summary>
		public string Content { get; set; }
		public bool Option { get; set; }
		public string OptionGroup { get; set; }
		public bool ReadOnly { get; set; }
		public string Tooltip { get; set; }
		public bool UseNativeStyle { get; set; }
		public bool UseMouseOver { get; set; }
		public bool UseFocus { get; set; }
		public bool Embed { get; set; }
		public Script OnChange { get; set; }
		public Script OnFocus { get; set; }
		public Script OnBlur { get; set; }
		public Script OnKeyPress { get; set; }

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share its pictures.
		/// </summary>
		public bool MatchesStyle(InputCheckbox Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(InputCheckbox Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same while focused.
		/// </summary>
		public bool MatchesFocusStyle(InputCheckbox Other) {
			throw new NotImplementedException();
		}
	}
}
