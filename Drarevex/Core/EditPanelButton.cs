/*
 * A button on an EditPanel's title bar: an icon, a text, or an icon with a text beside it. A
 * click raises OnPress with the button's id; a repeat button raises it at once on the press and
 * again while it is held; a button with a menu opens the menu under itself instead. A button
 * with a text and a menu but no icon (a drop menu) shows a small triangle after its text.
 */
using System;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	internal class EditPanelButton : HCControl {
		public event VString OnPress;

		string MyId;
		LangText MyText;
		string MyIcon;
		PopupMenu MyMenu;
		bool MyRepeat;
		bool Over, Down;
		System.Windows.Forms.Timer RepeatTimer = new System.Windows.Forms.Timer();

		/// <summary>
		/// Text, Icon and Menu may be null.
		/// </summary>
		public EditPanelButton(string Id, LangText Text, string Icon, PopupMenu Menu, bool Repeat) {
			MyId = Id;
			MyText = Text;
			MyIcon = Icon;
			MyMenu = Menu;
			MyRepeat = Repeat;
			RepeatTimer.Tick += RepeatTimer_Tick;
		}

		/// <summary>
		/// The width the button needs at the height Height.
		/// </summary>
		public int GetWidth(HCGraphics Measure, int Height) {
			if (MyText == null)
				return Height;
			int Width = MyIcon != null ? Height : Art.Gap;
			Width += (int)Math.Ceiling(Measure.MeasureString(MyText.Text, Art.GetFont(Art.TextHeight), 10000, Art.SFormat).Width) + Art.Gap;
			if (MyIcon == null && MyMenu != null)
				Width += Height / 2;
			return Width;
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			HCRectangle Box = new HCRectangle(0, 0, Width, Height);
			if (Over || Down)
				Art.DrawButton(G, Box, PushButtonState.Standard | (Over ? PushButtonState.Over : PushButtonState.Normal) | (Down ? PushButtonState.Pressed : PushButtonState.Normal));
			int X = Art.Gap;
			if (MyIcon != null) {
				Art.DrawImageInCentre(G, ImageManager.Get(MyIcon), new HCRectangle(0, 0, Height, Height), 3);
				X = Height;
			}
			if (MyText != null) {
				int TextWidth = Width - X - (MyIcon == null && MyMenu != null ? Height / 2 : 0);
				Art.DrawTextInCenterLeft(G, MyText.Text, Art.TextHeight, ArtColors.GetTextBrush(Over, Down, !Enabled), new HCRectangle(X, 0, TextWidth, Height));
				if (MyIcon == null && MyMenu != null) {
					int Size = Height / 4;
					G.SaveState();
					G.Smooth();
					G.FillPath(ArtColors.GetTextBrush(Over, Down, !Enabled), ArtSymbols.Get(Symbols.TriangleDown, new HCRectangle(Width - Art.Gap - Size, (Height - Size) / 2, Size, Size)));
					G.RestoreState();
				}
			}
		}

		public override void OnMouseEnter() {
			Over = true;
			Invalidate();
		}

		public override void OnMouseLeave() {
			Over = false;
			Invalidate();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button != MouseButtons.Left)
				return;
			Down = true;
			Invalidate();
			if (MyMenu != null) {
				Controls.HostForm.ShowPopup(MyMenu, this, new HCPoint(0, Height));
				Down = false;
				Invalidate();
			} else if (MyRepeat) {
				Press();
				RepeatTimer.Interval = 400;
				RepeatTimer.Start();
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			RepeatTimer.Stop();
			if (Down && !MyRepeat && MyMenu == null && e.X >= 0 && e.Y >= 0 && e.X < Width && e.Y < Height)
				Press();
			Down = false;
			Invalidate();
		}

		void RepeatTimer_Tick(object sender, EventArgs e) {
			RepeatTimer.Interval = 80;
			Press();
		}

		void Press() {
			if (OnPress != null)
				OnPress(MyId);
		}
	}
}
