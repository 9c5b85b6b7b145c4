/*
 * A row of tabs over a page area: each page is a MultiTabControl with a title and an icon, the
 * selected page is shown, and closable pages have a close button. OnClosing lets the owner keep
 * a page open when the user closes it; OnClosed and OnSelectedIndexChanged report the changes.
 * The row is Art.PanelTitleHeight high and the page area lies 2 pixels inside the rest. The
 * first page added is selected; later pages are only added, and SelectedIndex or Show selects
 * them. Pages that are closed are taken off the tab, not disposed, so they can be added again.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;

namespace Drarevex.Core {
	public class HCTab : HCControl {
		/// <summary>
		/// Gets the page's control and id; returning false keeps the page open.
		/// </summary>
		public event BoolObjectString OnClosing;
		public event VObjectString OnClosed;
		public event VObject OnSelectedIndexChanged;

		List<HCTabPage> MyPages = new List<HCTabPage>();
		int MySelectedIndex = -1;
		/// <summary>
		/// The boxes of the tabs and of their close buttons as last drawn; a page that cannot be
		/// closed has a null close box.
		/// </summary>
		List<HCRectangle> TabBoxes = new List<HCRectangle>();
		List<HCRectangle> CloseBoxes = new List<HCRectangle>();
		/// <summary>
		/// The tab under the pointer and whether the pointer is on its close button; the tab whose
		/// close button was pressed.
		/// </summary>
		int OverTab = -1;
		bool OverClose;
		int PressedClose = -1;

		public HCTab() {
			IsSolid = true;
		}

		public HCTabPage this[int Index] {
			get { return MyPages[Index]; }
		}

		public int Count {
			get { return MyPages.Count; }
		}

		/// <summary>
		/// The selected page, -1 for none. Setting it shows that page and raises
		/// OnSelectedIndexChanged when it changes.
		/// </summary>
		public int SelectedIndex {
			get { return MySelectedIndex; }
			set {
				if (value != MySelectedIndex) {
					MySelectedIndex = value;
					SelectPage();
					Invalidate();
					if (OnSelectedIndexChanged != null)
						OnSelectedIndexChanged(this);
				}
			}
		}

		/// <summary>
		/// The id of the selected page, or null.
		/// </summary>
		public string SelectedId {
			get { return MySelectedIndex >= 0 ? MyPages[MySelectedIndex].Id : null; }
		}

		/// <summary>
		/// The control of the selected page, or null.
		/// </summary>
		public MultiTabControl CurrentControl {
			get { return MySelectedIndex >= 0 ? MyPages[MySelectedIndex].Control : null; }
		}

		/// <summary>
		/// The area the selected page fills.
		/// </summary>
		HCRectangle PageBounds {
			get { return new HCRectangle(2, Art.PanelTitleHeight + 2, Math.Max(0, Width - 4), Math.Max(0, Height - Art.PanelTitleHeight - 4)); }
		}

		public HCTabPage AddPage(LangText Text, string Id, string Icon, bool Closable, MultiTabControl Control) {
			HCTabPage Page = new HCTabPage();
			Page.Text = Text;
			Page.Id = Id;
			Page.Icon = Icon;
			Page.Closable = Closable;
			Page.Control = Control;
			Control.Visible = false;
			Controls.Add(Control);
			MyPages.Add(Page);
			if (MySelectedIndex == -1)
				SelectedIndex = 0;
			Invalidate();
			return Page;
		}

		/// <summary>
		/// Takes the page off the tab; when it was selected, the page that takes its place (or the
		/// one before it, for the last page) is selected. OnClosed comes last.
		/// </summary>
		public void ClosePage(int Index) {
			HCTabPage Page = MyPages[Index];
			MultiTabControl OldControl = CurrentControl;
			MyPages.RemoveAt(Index);
			Controls.Remove(Page.Control);
			if (Index < MySelectedIndex || MySelectedIndex == MyPages.Count)
				MySelectedIndex--;
			OverTab = -1;
			SelectPage();
			Invalidate();
			if (CurrentControl != OldControl && OnSelectedIndexChanged != null)
				OnSelectedIndexChanged(this);
			if (OnClosed != null)
				OnClosed(Page.Control, Page.Id);
		}

		/// <summary>
		/// The index of the first page with the id Id, or -1.
		/// </summary>
		public int FindIndex(string Id) {
			for (int i = 0; i < MyPages.Count; i++) {
				if (MyPages[i].Id == Id)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The index of the page with the title Text and the id Id, or -1.
		/// </summary>
		public int FindTitle(LangText Text, string Id) {
			for (int i = 0; i < MyPages.Count; i++) {
				if (MyPages[i].Id == Id && MyPages[i].Text.Text == Text.Text)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Selects the page that shows Control.
		/// </summary>
		public void Show(MultiTabControl Control) {
			for (int i = 0; i < MyPages.Count; i++) {
				if (MyPages[i].Control == Control)
					SelectedIndex = i;
			}
		}

		/// <summary>
		/// Shows the selected page's control over the page area and hides the others.
		/// </summary>
		public void SelectPage() {
			for (int i = 0; i < MyPages.Count; i++) {
				if (i != MySelectedIndex)
					MyPages[i].Control.Visible = false;
			}
			if (MySelectedIndex >= 0) {
				MultiTabControl Page = MyPages[MySelectedIndex].Control;
				Page.Visible = true;
				Page.Bounds = PageBounds;
			}
		}

		protected override void OnResize() {
			SelectPage();
		}

		/// <summary>
		/// Works out the tab boxes: each holds an icon, its title and, when it can be closed, a
		/// close button. When the tabs are wider together than the row, all are narrowed alike.
		/// </summary>
		void MeasureTabs(HCGraphics G) {
			int H = Art.PanelTitleHeight;
			int Gap = Art.Gap;
			int Close = H / 2;
			HCFont Font = Art.GetFont(Art.TextHeight);
			List<int> Widths = new List<int>();
			int Total = 0;
			foreach (HCTabPage Page in MyPages) {
				int TabWidth = Gap + (H - 6) + Gap + (int)Math.Ceiling(G.MeasureString(Page.Text.Text, Font, 10000, Art.SFormat).Width) + Gap;
				if (Page.Closable)
					TabWidth += Close + Gap;
				Widths.Add(TabWidth);
				Total += TabWidth;
			}
			double Squeeze = Total > Width ? (double)Width / Total : 1;
			TabBoxes.Clear();
			CloseBoxes.Clear();
			int X = 0;
			for (int i = 0; i < MyPages.Count; i++) {
				int TabWidth = (int)(Widths[i] * Squeeze);
				TabBoxes.Add(new HCRectangle(X, 0, TabWidth, H));
				CloseBoxes.Add(MyPages[i].Closable ? new HCRectangle(X + TabWidth - Gap - Close, (H - Close) / 2, Close, Close) : null);
				X += TabWidth;
			}
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			int H = Art.PanelTitleHeight;
			int Gap = Art.Gap;
			G.FillFlatRectangle(ArtColors.AppWorkspaceBrush, new HCRectangle(0, 0, Width, H));
			G.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, H, Width, Height - H));
			MeasureTabs(G);
			for (int i = 0; i < MyPages.Count; i++) {
				HCTabPage Page = MyPages[i];
				HCRectangle Box = TabBoxes[i];
				HCRectangle CloseBox = CloseBoxes[i];
				bool Over = i == OverTab;
				if (i == MySelectedIndex)
					G.FillFlatRectangle(ArtColors.WindowBrush, Box);
				else if (Over)
					G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(225), Box);
				else
					G.DrawLine(ArtColors.BorderPen, Box.Right - 1, 4, Box.Right - 1, H - 4);
				Art.DrawImageInCentre(G, ImageManager.Get(Page.Icon), new HCRectangle(Box.X + Gap, 3, H - 6, H - 6));
				int TextX = Box.X + Gap + (H - 6) + Gap;
				HCRectangle TextBox = new HCRectangle(TextX, 0, Math.Max(0, (CloseBox != null ? CloseBox.X : Box.Right) - Gap - TextX), H);
				G.SaveState();
				G.ClipRectangle(TextBox, GraphicsClipTypes.Intersect);
				Art.DrawTextInCenterLeft(G, Page.Text.Text, Art.TextHeight, ArtColors.GetTextBrush(Over, false, false), TextBox);
				G.RestoreState();
				if (CloseBox != null) {
					if (Over && OverClose)
						G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(180), CloseBox);
					HCPen Cross = new HCPen(ArtColors.GetTextBrush(Over && OverClose, false, false).Color, 1.5);
					int Inset = CloseBox.Width / 4;
					G.SaveState();
					G.Smooth();
					G.DrawLine(Cross, CloseBox.X + Inset, CloseBox.Y + Inset, CloseBox.Right - Inset, CloseBox.Bottom - Inset);
					G.DrawLine(Cross, CloseBox.Right - Inset, CloseBox.Y + Inset, CloseBox.X + Inset, CloseBox.Bottom - Inset);
					G.RestoreState();
				}
			}
		}

		/// <summary>
		/// The tab at Point as last drawn, or -1.
		/// </summary>
		int TabAt(HCPoint Point) {
			for (int i = 0; i < TabBoxes.Count && i < MyPages.Count; i++) {
				if (TabBoxes[i].Contains(Point))
					return i;
			}
			return -1;
		}

		bool OnCloseBox(int Index, HCPoint Point) {
			return Index >= 0 && CloseBoxes[Index] != null && CloseBoxes[Index].Contains(Point);
		}

		public override void OnMouseDown(HCMouseEvent e) {
			int Index = TabAt(e.Location);
			PressedClose = -1;
			if (Index == -1 || e.Button != MouseButtons.Left)
				return;
			if (OnCloseBox(Index, e.Location))
				PressedClose = Index;
			else
				SelectedIndex = Index;
		}

		/// <summary>
		/// A click on a close button asks OnClosing, then closes the page if allowed.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e) {
			int Index = TabAt(e.Location);
			if (Index != -1 && Index == PressedClose && OnCloseBox(Index, e.Location)) {
				HCTabPage Page = MyPages[Index];
				if (OnClosing == null || OnClosing(Page.Control, Page.Id))
					ClosePage(Index);
			}
			PressedClose = -1;
		}

		public override void OnMouseMove(HCMouseEvent e) {
			int Index = TabAt(e.Location);
			bool Close = OnCloseBox(Index, e.Location);
			if (Index != OverTab || Close != OverClose) {
				OverTab = Index;
				OverClose = Close;
				Invalidate(new HCRectangle(0, 0, Width, Art.PanelTitleHeight));
			}
		}

		public override void OnMouseLeave() {
			OverTab = -1;
			OverClose = false;
			Invalidate(new HCRectangle(0, 0, Width, Art.PanelTitleHeight));
		}
	}
}
