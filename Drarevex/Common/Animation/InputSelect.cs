/*
 * A drop-down list of a form: its options, its colours at rest, under the mouse and with the
 * focus, and scripts for its events.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputSelect : LibraryItem {
		public OptionList OptionList { get; set; }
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
		public Script OnFocus { get; set; }
		public Script OnBlur { get; set; }
		public Script OnKeyPress { get; set; }

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(InputSelect Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(InputSelect Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same while focused.
		/// </summary>
		public bool MatchesFocusStyle(InputSelect Other) {
			throw new NotImplementedException();
		}
	}
}
