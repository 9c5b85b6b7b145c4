/*
 * The colours of the interface theme (Interfaces) and the toolbar icon style, read from the
 * settings by Load: brushes and pens for windows, text, input boxes, borders, highlight and grab
 * handles, and CurrentGUI for shades of the theme colour.
 * The theme is the setting "Interface" (Light when unset), the icon style the setting
 * "ToolbarIcons" (IconsBigText when unset). Until Load the Light theme is used.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core.Utilities {
	public static class ArtColors {
		public static event VEmpty OnToolbarIconsChanged;

		static Interfaces MyInterface;
		static ToolbarIcons MyToolbarIcons = ToolbarIcons.IconsBigText;

		static ArtColors() {
			SetInterface(Interfaces.Light);
		}

		public static Interfaces Interface {
			get { return MyInterface; }
		}
		/// <summary>
		/// The toolbar button style; a new one is announced by OnToolbarIconsChanged and the
		/// windows are laid out again.
		/// </summary>
		public static ToolbarIcons ToolbarIcons {
			get { return MyToolbarIcons; }
			set {
				MyToolbarIcons = value;
				if (OnToolbarIconsChanged != null) {
					OnToolbarIconsChanged();
				}
				Art.ResizeInterface();
			}
		}
		/// <summary>
		/// Shades of the current theme colour.
		/// </summary>
		public static GUIColors CurrentGUI { get; private set; }
		public static HCColor Highlight { get; private set; }
		public static HCColor Input { get; private set; }
		public static HCBrush AppWorkspaceBrush { get; private set; }
		public static HCBrush WindowBrush { get; private set; }
		public static HCBrush TextBrush { get; private set; }
		public static HCBrush HighlightBrush { get; private set; }
		public static HCBrush InputBrush { get; private set; }
		public static HCBrush InputTextBrush { get; private set; }
		public static HCBrush ShadowBrush { get; private set; }
		public static HCPen BorderPen { get; private set; }
		public static HCPen ControlPen { get; private set; }
		public static HCPen GrabPen { get; private set; }
		/// <summary>
		/// The wider pen drawn under GrabPen so handles show on any background.
		/// </summary>
		public static HCPen GrabBackPen { get; private set; }
		static HCBrush DisabledTextBrush, HighlightTextBrush, HelpTextBrush, PressedHelpTextBrush;
		/// <summary>
		/// The fill of a button at rest, for Art's buttons.
		/// </summary>
		internal static HCColor ButtonColor { get; private set; }

		/// <summary>
		/// Reads the theme and the toolbar icon style from the settings.
		/// </summary>
		public static void Load() {
			Interfaces NewInterface;
			if (!Enum.TryParse(SoftwareSettings.GetString("Interface", "Light"), true, out NewInterface)) {
				NewInterface = Interfaces.Light;
			}
			SetInterface(NewInterface);
			ToolbarIcons NewIcons;
			if (Enum.TryParse(SoftwareSettings.GetString("ToolbarIcons", ToolbarIcons.IconsBigText.ToString()), true, out NewIcons)) {
				MyToolbarIcons = NewIcons;
			}
		}
		/// <summary>
		/// Sets the theme by its Interfaces name and paints the windows again.
		/// </summary>
		public static void SetInterfaceFromName(string Name) {
			SetInterface((Interfaces)Enum.Parse(typeof(Interfaces), Name, true));
			foreach (Form Window in Application.OpenForms) {
				Window.Invalidate(true);
			}
		}

		static void SetInterface(Interfaces NewInterface) {
			MyInterface = NewInterface;
			HCColor Window, Text, Workspace, InputText, Border, Control, GUI;
			bool Dark = false;
			switch (NewInterface) {
				case Interfaces.Dark:
					Window = new HCColor(45, 45, 48); Workspace = new HCColor(30, 30, 30); Text = new HCColor(230, 230, 230);
					Highlight = new HCColor(0, 122, 204); Input = new HCColor(62, 62, 66); InputText = new HCColor(241, 241, 241);
					Border = new HCColor(85, 85, 88); Control = new HCColor(70, 70, 74); GUI = new HCColor(128, 128, 128);
					Dark = true;
					break;
				case Interfaces.White:
					Window = new HCColor(255, 255, 255); Workspace = new HCColor(235, 235, 235); Text = new HCColor(0, 0, 0);
					Highlight = new HCColor(0, 99, 177); Input = new HCColor(255, 255, 255); InputText = new HCColor(0, 0, 0);
					Border = new HCColor(200, 200, 200); Control = new HCColor(225, 225, 225); GUI = new HCColor(128, 128, 128);
					break;
				case Interfaces.Color:
					Window = new HCColor(235, 241, 250); Workspace = new HCColor(180, 195, 215); Text = new HCColor(20, 30, 50);
					Highlight = new HCColor(0, 102, 204); Input = new HCColor(255, 255, 255); InputText = new HCColor(0, 0, 0);
					Border = new HCColor(150, 170, 200); Control = new HCColor(200, 212, 230); GUI = new HCColor(70, 110, 170);
					break;
				case Interfaces.Orng:
					Window = new HCColor(252, 244, 235); Workspace = new HCColor(215, 195, 175); Text = new HCColor(50, 30, 10);
					Highlight = new HCColor(230, 110, 0); Input = new HCColor(255, 255, 255); InputText = new HCColor(0, 0, 0);
					Border = new HCColor(210, 170, 130); Control = new HCColor(235, 215, 195); GUI = new HCColor(200, 110, 40);
					break;
				case Interfaces.Default:
					Window = new HCColor(240, 240, 240); Workspace = new HCColor(171, 171, 171); Text = new HCColor(20, 20, 20);
					Highlight = new HCColor(0, 120, 215); Input = new HCColor(255, 255, 255); InputText = new HCColor(0, 0, 0);
					Border = new HCColor(160, 160, 160); Control = new HCColor(200, 200, 200); GUI = new HCColor(128, 128, 128);
					break;
				default:
					Window = new HCColor(250, 250, 250); Workspace = new HCColor(200, 200, 200); Text = new HCColor(30, 30, 30);
					Highlight = new HCColor(0, 120, 215); Input = new HCColor(255, 255, 255); InputText = new HCColor(0, 0, 0);
					Border = new HCColor(190, 190, 190); Control = new HCColor(215, 215, 215); GUI = new HCColor(128, 128, 128);
					break;
			}
			CurrentGUI = new GUIColors(GUI, Dark);
			ButtonColor = Art.Adjust(Window, Dark ? 18 : -14);
			AppWorkspaceBrush = new HCBrush(Workspace);
			WindowBrush = new HCBrush(Window);
			TextBrush = new HCBrush(Text);
			HighlightBrush = new HCBrush(Highlight);
			InputBrush = new HCBrush(Input);
			InputTextBrush = new HCBrush(InputText);
			ShadowBrush = new HCBrush(new HCColor(60, new HCColor(0, 0, 0)));
			BorderPen = new HCPen(Border);
			ControlPen = new HCPen(Control);
			GrabPen = new HCPen(Highlight);
			GrabBackPen = new HCPen(new HCColor(255, 255, 255), 3);
			DisabledTextBrush = new HCBrush(Mix(Text, Window, 0.55));
			HighlightTextBrush = new HCBrush(new HCColor(255, 255, 255));
			HelpTextBrush = new HCBrush(Mix(Text, Window, 0.35));
			PressedHelpTextBrush = new HCBrush(new HCColor(220, new HCColor(255, 255, 255)));
		}

		/// <summary>
		/// The colour Amount (0 to 1) of the way from A to B.
		/// </summary>
		static HCColor Mix(HCColor A, HCColor B, double Amount) {
			return new HCColor((int)(A.R + (B.R - A.R) * Amount), (int)(A.G + (B.G - A.G) * Amount), (int)(A.B + (B.B - A.B) * Amount));
		}

		/// <summary>
		/// The brush for text on a button or row in the given state: white on a pressed (highlight
		/// coloured) button, faded when disabled.
		/// </summary>
		public static HCBrush GetTextBrush(bool Over, bool Pressed, bool Disabled) {
			if (Disabled) {
				return DisabledTextBrush;
			}
			if (Pressed) {
				return HighlightTextBrush;
			}
			return TextBrush;
		}
		/// <summary>
		/// The brush for the help line under a caption: fainter than GetTextBrush.
		/// </summary>
		public static HCBrush GetHelpTextBrush(bool Over, bool Pressed, bool Disabled) {
			if (Disabled) {
				return DisabledTextBrush;
			}
			if (Pressed) {
				return PressedHelpTextBrush;
			}
			return HelpTextBrush;
		}
	}
}
