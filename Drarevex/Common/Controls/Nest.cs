/*
 * A tree list of NestItem rows with keyboard and mouse selection, in-place rename, row menus and
 * drag and drop. The rows are child controls, laid out from the top (children under their open
 * parents) as they are added and by Arrange and Refresh; the Nest takes the height of its rows,
 * so a ScrollControl can scroll it. The events report the row acted on.
 *
 * Selecting a row by mouse, keyboard, Select or SelectObject raises OnFocusItem and OnShow; a click (or Return)
 * then raises OnClickItem. With a row focused, the arrow keys move between rows and open or close
 * folders, the menu key raises OnMenu, and the rename, delete and Control + D keys run RunMenuId
 * with "Rename", "Delete" and "Duplicate".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;

namespace Drarevex.Common.Controls {
	public class Nest : HCControl {
		public event VNestItem OnClickItem;
		public event VNestItem OnFocusItem;
		/// <summary>
		/// A row's menu was asked for from the keyboard or its menu button.
		/// </summary>
		public event VNestItem OnMenu;
		public event VNestItemXY OnRightClick;
		public event VNestItem OnOpenChanged;
		/// <summary>
		/// A row should be scrolled into view.
		/// </summary>
		public event VNestItem OnShow;
		/// <summary>
		/// Gets the row and the typed text; returns the text the row keeps.
		/// </summary>
		public event StringNestItemString OnRenamed;

		List<NestItem> Items = new List<NestItem>();
		object MyNewChoice;

		/// <summary>
		/// The selected row, or null.
		/// </summary>
		internal NestItem Selected;

		public Nest() {
			IsSolid = true;
		}

		public void Add(NestItem Item) {
			Item.ParentItem = null;
			Item.Level = 0;
			Items.Add(Item);
			Join(Item);
		}

		/// <summary>
		/// Adds Item as a child row of Parent.
		/// </summary>
		public void Add(NestItem Parent, NestItem Item) {
			Item.ParentItem = Parent;
			Item.Level = Parent.Level + 1;
			Parent.Children.Add(Item);
			Join(Item);
		}

		void Join(NestItem Item) {
			Item.Owner = this;
			if (MyNewChoice != null && Item.Object == MyNewChoice) {
				Selected = Item;
				MyNewChoice = null;
			}
			Controls.Add(Item);
			Arrange();
		}

		/// <summary>
		/// Removes every row. The rows are disposed once the event being handled is over, so a row
		/// may clear the Nest from its own events (a rename, a drop).
		/// </summary>
		public void Clear() {
			Selected = null;
			Items.Clear();
			List<NestItem> Old = new List<NestItem>();
			foreach (Control Child in Controls) {
				if (Child is NestItem) {
					Old.Add((NestItem)Child);
				}
			}
			foreach (NestItem Item in Old) {
				Controls.Remove(Item);
				DisposeLater(Item);
			}
			Arrange();
		}

		/// <summary>
		/// Disposes Value after the event being handled, or at once when the Nest has no window.
		/// </summary>
		internal void DisposeLater(Control Value) {
			MethodInvoker Disposer = Value is HCControl ? new MethodInvoker(((HCControl)Value).Dispose) : new MethodInvoker(Value.Dispose);
			if (IsHandleCreated && !IsDisposed) {
				BeginInvoke(Disposer);
			} else {
				Disposer();
			}
		}

		/// <summary>
		/// Lays the rows out from the top, children under their open parents, hides the rows of
		/// closed parents and makes the Nest as high as the rows shown.
		/// </summary>
		public void Arrange() {
			int Y = 0;
			foreach (NestItem Item in Items) {
				Y = Place(Item, Y, true);
			}
			if (Height != Y) {
				Height = Y;
			}
		}

		int Place(NestItem Item, int Y, bool Shown) {
			if (Shown) {
				if (Item.Top != Y || Item.Left != 0 || Item.Width != Width || Item.Height != Art.NestItemHeight) {
					Item.SetBounds(0, Y, Width, Art.NestItemHeight);
				}
				Y += Item.Height;
			}
			if (Item.Visible != Shown) {
				Item.Visible = Shown;
			}
			foreach (NestItem Child in Item.Children) {
				Y = Place(Child, Y, Shown && Item.Open);
			}
			return Y;
		}

		/// <summary>
		/// Lays the rows out, then repaints.
		/// </summary>
		public override void Refresh() {
			Arrange();
			base.Refresh();
		}

		protected override void OnResize() {
			foreach (Control Child in Controls) {
				if (Child is NestItem && Child.Width != Width) {
					Child.Width = Width;
				}
			}
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, 0, 0, Width, Height);
		}

		/// <summary>
		/// The position of Item among the top-level rows, or -1.
		/// </summary>
		public int FindIndex(NestItem Item) {
			return Items.IndexOf(Item);
		}

		/// <summary>
		/// The position of the top-level row whose text is Text (its key, untranslated), or -1.
		/// </summary>
		public int FindIndexFromText(string Text) {
			return Items.FindIndex(Item => Item.Text != null && Item.Text.Value == Text);
		}

		/// <summary>
		/// The row whose Object is Value, or null.
		/// </summary>
		public NestItem FindObject(object Value) {
			return Find(Items, Value);
		}

		static NestItem Find(List<NestItem> Rows, object Value) {
			foreach (NestItem Item in Rows) {
				if (Item.Object == Value) {
					return Item;
				}
				NestItem Child = Find(Item.Children, Value);
				if (Child != null) {
					return Child;
				}
			}
			return null;
		}

		/// <summary>
		/// Selects and focuses the row whose Object is Value.
		/// </summary>
		public void Select(object Value) {
			NestItem Item = FindObject(Value);
			if (Item != null) {
				Choose(Item, true);
			}
		}

		/// <summary>
		/// Selects the row whose Object is Value, and starts renaming it when Rename is true.
		/// </summary>
		public void Select(object Value, bool Rename) {
			NestItem Item = FindObject(Value);
			if (Item != null) {
				Choose(Item, true);
				if (Rename) {
					Item.StartRename();
				}
			}
		}

		/// <summary>
		/// Selects the row whose Object is Value without focusing it; the row is scrolled into
		/// view and OnFocusItem is raised.
		/// </summary>
		public void SelectObject(object Value) {
			NestItem Item = FindObject(Value);
			if (Item != null) {
				Choose(Item, false);
			}
		}

		public void SelectFirst() {
			if (Items.Count > 0) {
				Choose(Items[0], true);
			}
		}

		/// <summary>
		/// Selects the row at Index, or the last row when fewer rows are left.
		/// </summary>
		public void SelectNearest(int Index) {
			if (Items.Count > 0) {
				Choose(Items[Math.Max(0, Math.Min(Index, Items.Count - 1))], true);
			}
		}

		/// <summary>
		/// Marks Value as the newly chosen object, so its row is the selected one after the rows are rebuilt.
		/// </summary>
		public void NewChoice(object Value) {
			MyNewChoice = Value;
		}

		/// <summary>
		/// Runs the menu command Value on Item; returns true when it was handled. The Nest itself
		/// handles "Rename" (when OnRenamed is listened to) by opening the rename box.
		/// </summary>
		public virtual bool RunMenuId(NestItem Item, string Value) {
			if (Value == "Rename" && OnRenamed != null) {
				Item.StartRename();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves between the rows and runs the row commands while a row of this Nest has the focus;
		/// other keys go on to the parent.
		/// </summary>
		public override bool ProcessCmdKey(ShortcutKey keyData) {
			NestItem Item = Tools.ActiveControl as NestItem;
			if (Item == null || Item.Owner != this) {
				Item = Selected != null && Selected.Focused ? Selected : null;
			}
			if (Item == null) {
				return base.ProcessCmdKey(keyData);
			}
			if (keyData.IsUp || keyData.IsDown) {
				List<NestItem> Shown = new List<NestItem>();
				ListShown(Items, Shown);
				int Index = Shown.IndexOf(Item) + (keyData.IsUp ? -1 : 1);
				if (Index >= 0 && Index < Shown.Count) {
					Choose(Shown[Index], true);
				}
				return true;
			}
			if (keyData.IsLeft) {
				if (Item.Count > 0 && Item.Open) {
					Item.Toggle();
				} else if (Item.ParentItem != null) {
					Choose(Item.ParentItem, true);
				}
				return true;
			}
			if (keyData.IsRight) {
				if (Item.Count > 0 && !Item.Open) {
					Item.Toggle();
				}
				return true;
			}
			if (keyData.IsReturn) {
				RaiseClick(Item);
				return true;
			}
			if (keyData.IsApps) {
				if (Item.Menu) {
					RaiseMenu(Item);
				}
				return true;
			}
			if (keyData.IsRename && RunMenuId(Item, "Rename")) {
				return true;
			}
			if (keyData.IsDelete && RunMenuId(Item, "Delete")) {
				return true;
			}
			if (keyData == ShortcutKey.ControlD && RunMenuId(Item, "Duplicate")) {
				return true;
			}
			return base.ProcessCmdKey(keyData);
		}

		static void ListShown(List<NestItem> Rows, List<NestItem> Shown) {
			foreach (NestItem Item in Rows) {
				Shown.Add(Item);
				if (Item.Open) {
					ListShown(Item.Children, Shown);
				}
			}
		}

		void SetSelected(NestItem Item) {
			NestItem Old = Selected;
			Selected = Item;
			if (Old != null) {
				Old.Invalidate();
			}
			Item.Invalidate();
		}

		/// <summary>
		/// Selects Item, focuses it when Focus is true, scrolls it into view and raises
		/// OnFocusItem.
		/// </summary>
		internal void Choose(NestItem Item, bool Focus) {
			SetSelected(Item);
			if (Focus) {
				Item.Focus();
			}
			Show(Item);
			if (OnFocusItem != null) {
				OnFocusItem(Item);
			}
		}

		/// <summary>
		/// Clears the tick of every row but Item (single choice of ManualChoose rows).
		/// </summary>
		internal void Unchoose(NestItem Item) {
			List<NestItem> All = new List<NestItem>();
			ListAll(Items, All);
			foreach (NestItem Other in All) {
				if (Other != Item && Other.Addition == Additions.Tick) {
					Other.Addition = Additions.None;
				}
			}
		}

		static void ListAll(List<NestItem> Rows, List<NestItem> All) {
			foreach (NestItem Item in Rows) {
				All.Add(Item);
				ListAll(Item.Children, All);
			}
		}

		internal void Show(NestItem Item) {
			if (OnShow != null) {
				OnShow(Item);
			}
		}

		internal void RaiseClick(NestItem Item) {
			if (OnClickItem != null) {
				OnClickItem(Item);
			}
		}

		internal void RaiseMenu(NestItem Item) {
			if (OnMenu != null) {
				OnMenu(Item);
			}
		}

		internal void RaiseRightClick(NestItem Item, int X, int Y) {
			if (OnRightClick != null) {
				OnRightClick(Item, X, Y);
			}
		}

		internal void RaiseOpenChanged(NestItem Item) {
			if (OnOpenChanged != null) {
				OnOpenChanged(Item);
			}
		}

		/// <summary>
		/// The text a renamed row keeps: OnRenamed's answer, or the typed text when nobody listens.
		/// </summary>
		internal string RaiseRenamed(NestItem Item, string Value) {
			if (OnRenamed != null) {
				return OnRenamed(Item, Value);
			}
			return Value;
		}
	}
}
