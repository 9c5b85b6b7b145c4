/*
 * A panel of an editor page: a title bar (Art.PanelTitleHeight high) with a text, a second text
 * with an icon, then the buttons, drop menus and zoom label in the order they were added, and a
 * content control below it, inside a one-pixel border. OnSelect gives the id of a pressed button
 * or of a chosen zoom. A timeline panel also shows a time ruler in its title bar, over the
 * frames of the timeline below it (which start after the timeline's 225-pixel label column);
 * OnTime reports a time picked on it with the mouse.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class EditPanel : HCControl {
		public event VString OnSelect;
		public event VObjectInt OnTime;

		/// <summary>
		/// The width of the timeline's label column, where its frames start.
		/// </summary>
		const int TimelineLabelWidth = 225;
		/// <summary>
		/// Measures texts while the panel is laid out, outside painting.
		/// </summary>
		static HCGraphics Measure;

		LangText MyText;
		LangText MySubText;
		string MySubIcon;
		int MyFrameZoom = 8;
		HCControl MyControl;
		HCControl MyTitleControl;
		/// <summary>
		/// The buttons and the zoom label of the title bar; null stands for a spacer.
		/// </summary>
		List<HCControl> MyItems = new List<HCControl>();
		bool MyShowTimeline;
		int MyScrollX, MyTime;
		bool PickingTime;
		int LastPicked;

		public EditPanel() {
			IsSolid = true;
		}

		public new LangText Text {
			get { return MyText; }
			set {
				MyText = value;
				Arrange();
				Invalidate();
			}
		}

		/// <summary>
		/// A second text shown after Text, with the icon SubIcon (for example the current scene).
		/// </summary>
		public LangText SubText {
			get { return MySubText; }
			set {
				MySubText = value;
				Arrange();
				Invalidate();
			}
		}

		public string SubIcon {
			get { return MySubIcon; }
			set {
				MySubIcon = value;
				Arrange();
				Invalidate();
			}
		}

		/// <summary>
		/// The width in pixels of one frame on the time ruler; 8 at first, as the timeline's.
		/// </summary>
		public int FrameZoom {
			get { return MyFrameZoom; }
			set {
				MyFrameZoom = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The content control, filling the panel under the title bar.
		/// </summary>
		public HCControl Control {
			get { return MyControl; }
			set {
				if (MyControl != null)
					Controls.Remove(MyControl);
				MyControl = value;
				if (MyControl != null)
					Controls.Add(MyControl);
				Arrange();
			}
		}

		/// <summary>
		/// A control shown at the top of the content area, above Control, two title bars high.
		/// </summary>
		public HCControl TitleControl {
			get { return MyTitleControl; }
			set {
				if (MyTitleControl != null)
					Controls.Remove(MyTitleControl);
				MyTitleControl = value;
				if (MyTitleControl != null)
					Controls.Add(MyTitleControl);
				Arrange();
			}
		}

		public void AddButton(string Id, string Help, string Icon) {
			AddItem(new EditPanelButton(Id, null, Icon, null, false), new HCTooltip(new LangText(Help), new LangText("")));
		}

		/// <summary>
		/// Adds a button that shows its Text beside the icon.
		/// </summary>
		public void AddButton(string Id, string Text, string Help, string Icon) {
			AddItem(new EditPanelButton(Id, new LangText(Text), Icon, null, false), new HCTooltip(new LangText(Text), new LangText(Help)));
		}

		/// <summary>
		/// Adds a button that repeats OnSelect while it is held down.
		/// </summary>
		public void AddRepeatButton(string Id, string Help, string Icon) {
			AddItem(new EditPanelButton(Id, null, Icon, null, true), new HCTooltip(new LangText(Help), new LangText("")));
		}

		/// <summary>
		/// Adds a text button that opens Menu; it shows the Help text.
		/// </summary>
		public void AddDropMenu(string Id, string Help, PopupMenu Menu) {
			AddItem(new EditPanelButton(Id, new LangText(Help), null, Menu, false), new HCTooltip(new LangText(Help), new LangText("")));
		}

		/// <summary>
		/// Adds an icon button that opens Menu.
		/// </summary>
		public void AddMenu(string Id, string Help, string Icon, PopupMenu Menu) {
			AddItem(new EditPanelButton(Id, null, Icon, Menu, false), new HCTooltip(new LangText(Help), new LangText("")));
		}

		void AddItem(EditPanelButton Button, HCTooltip Tip) {
			Button.Tip = Tip;
			Button.OnPress += new VString(Select);
			MyItems.Add(Button);
			Controls.Add(Button);
			Arrange();
		}

		public void AddSpacer() {
			MyItems.Add(null);
			Arrange();
		}

		/// <summary>
		/// Adds the zoom label and returns it. Its menu offers 20% to 400% (ids Zoom20 ... Zoom400);
		/// ShowFit adds ZoomFitWidth, ZoomFitHeight and ZoomFitAll, ShowFrames the frame zoom
		/// steps TimelineZoomPlus and TimelineZoomMinus. A choice raises OnSelect with its id.
		/// </summary>
		public PanelZoom AddZoom(bool ShowFit, bool ShowFrames) {
			PopupMenu Menu = new PopupMenu();
			foreach (int Zoom in new int[] { 20, 50, 100, 200, 400 })
				Menu.AddItem(new HCMenuItem(Zoom + "%", "Zoom" + Zoom, null, new VObjectString(Menu_OnClick)));
			if (ShowFit) {
				Menu.AddItem(new HCMenuItem("~ZoomFitWidth", "ZoomFitWidth", null, new VObjectString(Menu_OnClick)));
				Menu.AddItem(new HCMenuItem("~ZoomFitHeight", "ZoomFitHeight", null, new VObjectString(Menu_OnClick)));
				Menu.AddItem(new HCMenuItem("~ZoomFitAll", "ZoomFitAll", null, new VObjectString(Menu_OnClick)));
			}
			if (ShowFrames) {
				Menu.AddItem(new HCMenuItem("~ZoomPlus", "TimelineZoomPlus", "ZoomPlus", new VObjectString(Menu_OnClick)));
				Menu.AddItem(new HCMenuItem("~ZoomMinus", "TimelineZoomMinus", "ZoomMinus", new VObjectString(Menu_OnClick)));
			}
			PanelZoom Label = new PanelZoom();
			Label.Menu = Menu;
			MyItems.Add(Label);
			Controls.Add(Label);
			Arrange();
			return Label;
		}

		void Menu_OnClick(object Item, string Id) {
			Select(Id);
		}

		void Select(string Id) {
			if (OnSelect != null)
				OnSelect(Id);
		}

		/// <summary>
		/// Shows the time ruler scrolled by ScrollX pixels, with the time Time marked.
		/// </summary>
		public void ShowTimeline(int ScrollX, int Time) {
			MyShowTimeline = true;
			MyScrollX = ScrollX;
			MyTime = Time;
			Invalidate(RulerBounds);
		}

		/// <summary>
		/// The time ruler's part of the title bar.
		/// </summary>
		HCRectangle RulerBounds {
			get {
				int Left = 1 + TimelineLabelWidth;
				return new HCRectangle(Left, 0, Math.Max(0, Width - Left - 1), Art.PanelTitleHeight);
			}
		}

		protected override void OnResize() {
			Arrange();
		}

		/// <summary>
		/// Places the title bar's items after the texts, and the title control and the content
		/// control under the title bar.
		/// </summary>
		void Arrange() {
			int TitleHeight = Art.PanelTitleHeight;
			if (Measure == null)
				Measure = HCGraphics.FromImage(new HCImage(1, 1));
			int X = DrawTitle(Measure, false);
			foreach (HCControl Item in MyItems) {
				if (Item == null) {
					X += 2 * Art.Gap;
				} else {
					int ItemWidth = Item is EditPanelButton ? ((EditPanelButton)Item).GetWidth(Measure, TitleHeight - 4) : 2 * TitleHeight;
					Item.Bounds = new HCRectangle(X, 2, ItemWidth, TitleHeight - 4);
					X += ItemWidth + 2;
				}
			}
			int Top = TitleHeight;
			if (MyTitleControl != null) {
				MyTitleControl.Bounds = new HCRectangle(1, Top, Math.Max(0, Width - 2), 2 * TitleHeight);
				Top += 2 * TitleHeight;
			}
			if (MyControl != null)
				MyControl.Bounds = new HCRectangle(1, Top, Math.Max(0, Width - 2), Math.Max(0, Height - Top - 1));
		}

		/// <summary>
		/// Measures, and when Draw is set draws, the title texts: Text in bold, then SubIcon and
		/// SubText. Returns where the items start.
		/// </summary>
		int DrawTitle(HCGraphics G, bool Draw) {
			int TitleHeight = Art.PanelTitleHeight;
			int X = Art.Gap;
			if (MyText != null && !string.IsNullOrEmpty(MyText.Text)) {
				int TextWidth = (int)Math.Ceiling(G.MeasureString(MyText.Text, Art.GetFontBold(Art.TextHeight), 10000, Art.SFormat).Width);
				if (Draw)
					Art.DrawBoldTextInCenterLeft(G, MyText.Text, Art.TextHeight, ArtColors.TextBrush, new HCRectangle(X, 0, TextWidth, TitleHeight));
				X += TextWidth + Art.Gap;
			}
			if (MySubIcon != null) {
				if (Draw)
					Art.DrawImageInCentre(G, ImageManager.Get(MySubIcon), new HCRectangle(X, 3, TitleHeight - 6, TitleHeight - 6));
				X += TitleHeight - 6 + Art.Gap / 2;
			}
			if (MySubText != null && !string.IsNullOrEmpty(MySubText.Text)) {
				int TextWidth = (int)Math.Ceiling(G.MeasureString(MySubText.Text, Art.GetFont(Art.TextHeight), 10000, Art.SFormat).Width);
				if (Draw)
					Art.DrawTextInCenterLeft(G, MySubText.Text, Art.TextHeight, ArtColors.TextBrush, new HCRectangle(X, 0, TextWidth, TitleHeight));
				X += TextWidth + Art.Gap;
			}
			return X;
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			int TitleHeight = Art.PanelTitleHeight;
			G.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, 0, Width, Height));
			G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(200), new HCRectangle(0, 0, Width, TitleHeight));
			DrawTitle(G, true);
			if (MyShowTimeline)
				DrawRuler(G);
			G.DrawRectangle(ArtColors.BorderPen, new HCRectangle(0, 0, Width - 1, Height - 1));
		}

		/// <summary>
		/// Draws the time ruler: a tick for each frame, a longer one with the time for every
		/// step of frames at least 40 pixels apart, and the current time marked.
		/// </summary>
		void DrawRuler(HCGraphics G) {
			HCRectangle Ruler = RulerBounds;
			int Bottom = Ruler.Bottom;
			int Step = 1;
			int Multiplier = 0;
			while (Step * MyFrameZoom < 40) {
				Step = Multiplier % 3 == 1 ? Step * 5 / 2 : Step * 2;
				Multiplier++;
			}
			HCFont Font = Art.GetFont(Ruler.Height * 0.45f);
			G.SaveState();
			G.ClipRectangle(Ruler, GraphicsClipTypes.Intersect);
			G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(235), Ruler);
			G.FillFlatRectangle(new HCBrush(new HCColor(120, ArtColors.Highlight)), new HCRectangle(Ruler.X - MyScrollX + MyTime * MyFrameZoom, 0, MyFrameZoom, Ruler.Height));
			int First = Math.Max(0, MyScrollX / MyFrameZoom);
			int Last = (MyScrollX + Ruler.Width) / MyFrameZoom + 1;
			for (int Time = First; Time <= Last; Time++) {
				int X = Ruler.X - MyScrollX + Time * MyFrameZoom;
				if (Time % Step == 0) {
					G.DrawLine(ArtColors.BorderPen, X, Bottom - Ruler.Height / 2, X, Bottom);
					G.DrawString(Time.ToString(), Font, ArtColors.TextBrush, X + 2, 1, Art.SFormat);
				} else if (MyFrameZoom >= 4) {
					G.DrawLine(ArtColors.BorderPen, X, Bottom - Ruler.Height / 6, X, Bottom);
				}
			}
			G.DrawLine(ArtColors.BorderPen, Ruler.X, Bottom - 1, Ruler.Right, Bottom - 1);
			G.RestoreState();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (MyShowTimeline && e.Button == MouseButtons.Left && RulerBounds.Contains(e.Location)) {
				PickingTime = true;
				PickTime(e.X, true);
			}
		}

		public override void OnMouseMove(HCMouseEvent e) {
			if (PickingTime)
				PickTime(e.X, false);
		}

		public override void OnMouseUp(HCMouseEvent e) {
			PickingTime = false;
		}

		/// <summary>
		/// Reports the time under X; while dragging, only when it differs from the last one.
		/// </summary>
		void PickTime(int X, bool First) {
			int Time = Math.Max(0, (X - RulerBounds.X + MyScrollX) / MyFrameZoom);
			if ((First || Time != LastPicked) && OnTime != null)
				OnTime(this, Time);
			LastPicked = Time;
		}
	}
}
