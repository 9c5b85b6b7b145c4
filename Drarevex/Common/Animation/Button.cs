/*
 * A button: a text, colour, CSS or picture face for each of its states (at rest, under the
 * mouse, pressed), the cursor it shows and the scripts it runs.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Common.Exporters;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Button : LibraryItem {
		public Button() {
		}

		/// <summary>
		/// A button showing Content; a toggle button stays pressed until pressed again.
		/// </summary>
		public Button(string Content, bool Toggle) {
			this.Content = Content;
			this.Toggle = Toggle;
		}

		public bool Toggle { get; set; }

		public ButtonFillTypes FillType { get; set; }
		public string Content { get; set; }
		public TextFont Font { get; set; }
		public HCColor FontColor { get; set; }
		public HCColor FontOverColor { get; set; }
		public HCColor FontPressColor { get; set; }
		public HCColor Color { get; set; }
		public HCColor OverColor { get; set; }
		public HCColor PressColor { get; set; }
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }
		public HCColor BorderOverColor { get; set; }
		public HCColor BorderPressColor { get; set; }
		public CSS CSS { get; set; }
		public CSS OverCSS { get; set; }
		public CSS PressCSS { get; set; }
		/// <summary>
		/// The name of the library image shown at rest when FillType is Image; OverImage and PressImage likewise.
		/// </summary>
		public string Image { get; set; }
		public string OverImage { get; set; }
		public string PressImage { get; set; }
		public bool UseMouseOver { get; set; }
		public bool UseRelease { get; set; }
		public string Tooltip { get; set; }
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		public string CustomCursor { get; set; }
		public bool Embed { get; set; }
		public ExportSizeTypes ExportSize { get; set; }
		/// <summary>
		/// The exported picture width in percent of the item, when ExportSize is Zoom; ExportHeight likewise.
		/// </summary>
		public int ExportWidth { get; set; }
		public int ExportHeight { get; set; }
		public Script OnClick { get; set; }
		public Script OnRelease { get; set; }
		public Script OnOver { get; set; }
		public Script OnOut { get; set; }

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(Button Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(Button Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other looks the same pressed.
		/// </summary>
		public bool MatchesPressStyle(Button Other) {
			throw new NotImplementedException();
		}
	}
}
