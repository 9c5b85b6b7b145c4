/*
 * The colours of the interface theme (Interfaces) and the toolbar icon style, read from the
 * settings by Load: brushes and pens for windows, text, input boxes, borders, highlight and grab
 * handles, and CurrentGUI for shades of the theme colour.
 */
using System;

namespace Drarevex.Core.Utilities {
	public static class ArtColors {
		public static event VEmpty OnToolbarIconsChanged;

		public static Interfaces Interface {
			get { throw new NotImplementedException(); }
		}
		public static ToolbarIcons ToolbarIcons {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		/// <summary>
		/// Shades of the current theme colour.
		/// </summary>
		public static GUIColors CurrentGUI {
			get { throw new NotImplementedException(); }
		}
		public static HCColor Highlight {
			get { throw new NotImplementedException(); }
		}
		public static HCColor Input {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush AppWorkspaceBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush WindowBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush TextBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush HighlightBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush InputBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush InputTextBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCBrush ShadowBrush {
			get { throw new NotImplementedException(); }
		}
		public static HCPen BorderPen {
			get { throw new NotImplementedException(); }
		}
		public static HCPen ControlPen {
			get { throw new NotImplementedException(); }
		}
		public static HCPen GrabPen {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// The wider pen drawn under GrabPen so handles show on any background.
		/// </summary>
		public static HCPen GrabBackPen {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Reads the theme and the toolbar icon style from the settings.
		/// </summary>
		public static void Load() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Sets the theme by its Interfaces name.
		/// </summary>
		public static void SetInterfaceFromName(string Name) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The brush for text on a button or row in the given state.
		/// </summary>
		public static HCBrush GetTextBrush(bool Over, bool Pressed, bool Disabled) {
			throw new NotImplementedException();
		}
		public static HCBrush GetHelpTextBrush(bool Over, bool Pressed, bool Disabled) {
			throw new NotImplementedException();
		}
	}
}
