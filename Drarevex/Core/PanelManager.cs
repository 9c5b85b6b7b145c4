/*
 * Splits an editor page into four EditPanels with movable dividers, and keeps the divider
 * positions in the settings under the manager's name. The first and third panels share the
 * left column (first on top), the second and fourth the right column (second on top); a
 * missing panel leaves its place to the other one of its column, a missing column to the other
 * column. The dividers are dragged with the mouse: the one between the columns sets the right
 * column's width, the one in each column the height of its top panel.
 */
using System;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PanelManager : HCControl {
		string MyKey;
		EditPanel[] MyPanels = new EditPanel[4];
		/// <summary>
		/// The stored places: the right column's width and the heights of the top panels.
		/// </summary>
		int MySideWidth, MyLeftTop, MyRightTop;
		/// <summary>
		/// The divider being dragged: 0 none, 1 between the columns, 2 in the left column, 3 in the
		/// right one.
		/// </summary>
		int Dragging;

		/// <summary>
		/// Name keys the stored divider positions; null uses the default key.
		/// </summary>
		public PanelManager(string Name) {
			IsSolid = true;
			MyKey = "Panels" + (Name ?? "Default");
			MySideWidth = SoftwareSettings.GetInteger(MyKey + "SideWidth", 300);
			MyLeftTop = SoftwareSettings.GetInteger(MyKey + "LeftTop", 200);
			MyRightTop = SoftwareSettings.GetInteger(MyKey + "RightTop", 250);
		}

		/// <summary>
		/// Places the panels; the argument order gives each its place. A null panel leaves its
		/// place to the others.
		/// </summary>
		public void SetControls(EditPanel Panel1, EditPanel Panel2, EditPanel Panel3, EditPanel Panel4) {
			foreach (EditPanel Panel in MyPanels) {
				if (Panel != null)
					Controls.Remove(Panel);
			}
			MyPanels = new EditPanel[] { Panel1, Panel2, Panel3, Panel4 };
			foreach (EditPanel Panel in MyPanels) {
				if (Panel != null)
					Controls.Add(Panel);
			}
			Arrange();
		}

		/// <summary>
		/// The width of a divider.
		/// </summary>
		int Divider {
			get { return Art.Gap; }
		}

		/// <summary>
		/// The smallest width or height a panel is given.
		/// </summary>
		int SmallestPanel {
			get { return 2 * Art.PanelTitleHeight; }
		}

		bool HasLeft {
			get { return MyPanels[0] != null || MyPanels[2] != null; }
		}

		bool HasRight {
			get { return MyPanels[1] != null || MyPanels[3] != null; }
		}

		/// <summary>
		/// Keeps Value between the minimum size and Space less the minimum size and a divider.
		/// </summary>
		int Limit(int Value, int Space) {
			return Math.Max(0, Math.Min(Math.Max(Value, SmallestPanel), Space - SmallestPanel - Divider));
		}

		/// <summary>
		/// The width of the left column.
		/// </summary>
		int LeftWidth {
			get {
				if (!HasRight)
					return Width;
				if (!HasLeft)
					return -Divider;
				return Width - Limit(MySideWidth, Width) - Divider;
			}
		}

		protected override void OnResize() {
			Arrange();
		}

		void Arrange() {
			int Left = LeftWidth;
			Stack(MyPanels[0], MyPanels[2], 0, Left, MyLeftTop);
			Stack(MyPanels[1], MyPanels[3], Left + Divider, Width - Left - Divider, MyRightTop);
		}

		/// <summary>
		/// Places a column at X, ColumnWidth wide: Top over Bottom with the divider at TopHeight, or
		/// the one that is there over the whole height.
		/// </summary>
		void Stack(EditPanel Top, EditPanel Bottom, int X, int ColumnWidth, int TopHeight) {
			ColumnWidth = Math.Max(0, ColumnWidth);
			if (Top != null && Bottom != null) {
				int Split = Limit(TopHeight, Height);
				Top.Bounds = new HCRectangle(X, 0, ColumnWidth, Split);
				Bottom.Bounds = new HCRectangle(X, Split + Divider, ColumnWidth, Math.Max(0, Height - Split - Divider));
			} else if (Top != null) {
				Top.Bounds = new HCRectangle(X, 0, ColumnWidth, Height);
			} else if (Bottom != null) {
				Bottom.Bounds = new HCRectangle(X, 0, ColumnWidth, Height);
			}
		}

		/// <summary>
		/// The divider at Point: 1 between the columns, 2 in the left column, 3 in the right, or 0.
		/// </summary>
		int DividerAt(HCPoint Point) {
			int Left = LeftWidth;
			if (HasLeft && HasRight && Point.X >= Left && Point.X < Left + Divider)
				return 1;
			if (MyPanels[0] != null && MyPanels[2] != null && Point.X < Left) {
				int Split = Limit(MyLeftTop, Height);
				if (Point.Y >= Split && Point.Y < Split + Divider)
					return 2;
			}
			if (MyPanels[1] != null && MyPanels[3] != null && Point.X >= Left + Divider) {
				int Split = Limit(MyRightTop, Height);
				if (Point.Y >= Split && Point.Y < Split + Divider)
					return 3;
			}
			return 0;
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.FillFlatRectangle(ArtColors.AppWorkspaceBrush, new HCRectangle(0, 0, Width, Height));
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button == MouseButtons.Left)
				Dragging = DividerAt(e.Location);
		}

		public override void OnMouseMove(HCMouseEvent e) {
			switch (Dragging) {
				case 0:
					int Over = DividerAt(e.Location);
					Cursor = Over == 1 ? HCCursor.VSplit : Over == 0 ? HCCursor.Default : HCCursor.HSplit;
					return;
				case 1:
					MySideWidth = Limit(Width - e.X - Divider / 2, Width);
					break;
				case 2:
					MyLeftTop = Limit(e.Y - Divider / 2, Height);
					break;
				case 3:
					MyRightTop = Limit(e.Y - Divider / 2, Height);
					break;
			}
			Arrange();
		}

		/// <summary>
		/// Stores the divider positions when a drag ends.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e) {
			if (Dragging != 0) {
				Dragging = 0;
				SoftwareSettings.SetInteger(MyKey + "SideWidth", MySideWidth);
				SoftwareSettings.SetInteger(MyKey + "LeftTop", MyLeftTop);
				SoftwareSettings.SetInteger(MyKey + "RightTop", MyRightTop);
				SoftwareSettings.Save();
			}
		}

		public override void OnMouseLeave() {
			if (Dragging == 0)
				Cursor = HCCursor.Default;
		}
	}
}
