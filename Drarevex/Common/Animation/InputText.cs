/*
 * A text input field of a form (single line, multi-line or password), with its own colours
 * while the mouse is over it and while it has the focus, and scripts for its events.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputText : LibraryItem {
		public InputText() {
		}

		/// <summary>
		/// An input holding Content at first.
		/// </summary>
		public InputText(string Content) {
			this.Content = Content;
		}

		/// <summary>
		/// The text in the field.
		/// </summary>
		public string Content { get; set; }

		public TextFont Font { get; set; }
		public TextScaleTypes TextScale { get; set; }
		public HCColor FontColor { get; set; }
		public HCColor FontOverColor { get; set; }
		public HCColor FontFocusColor { get; set; }
		public HCColor BackColor { get; set; }
		public HCColor BackOverColor { get; set; }
		public HCColor BackFocusColor { get; set; }
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }
		public HCColor BorderOverColor { get; set; }
		public HCColor BorderFocusColor { get; set; }
		public bool UseNativeStyle { get; set; }
		public bool UseMouseOver { get; set; }
		public bool UseFocus { get; set; }
		public string PlaceHolder { get; set; }
		/// <summary>
		/// The most characters the field takes; -1 for no limit.
		/// </summary>
		public int MaxLength { get; set; }
		public bool Multiline { get; set; }
		public bool Password { get; set; }
		public bool ReadOnly { get; set; }
		public Script OnFocus { get; set; }
		public Script OnBlur { get; set; }
		public Script OnKeyPress { get; set; }

		/// <summary>
		/// The text the field starts with.
		/// </summary>
		public string GetContent() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(InputText Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(InputText Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same while focused.
		/// </summary>
		public bool MatchesFocusStyle(InputText Other) {
			throw new NotImplementedException();
		}
	}
}
