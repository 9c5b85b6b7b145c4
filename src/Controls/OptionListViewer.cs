/*
 * Shows an option list as a nest of rows that the user can drag and rename, rebuilding every row
 * from the list through Reload whenever the list changes. Edits arrive by three routes: the popup
 * menu (right-click or menu key), the Rename and Delete shortcut keys, and drag and drop between
 * rows. Each route changes the list, then reloads and refreshes; the menu and drop routes also
 * announce the change through GlobalChange. The viewer listens to GlobalChange too, so that
 * selecting one option elsewhere ticks its row and deselects every other option.
 */
using System;
using System.Collections.Generic;

using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Core.Menus;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;

namespace DalraNia.Controls
{
	// A nest of named option list items, that allow for user editing on a drag/drop menu basis.
	class OptionListViewer : Nest
	{
		/// <summary>
		/// The list being edited. Each row's Object is one of its items, and a row's position from
		/// FindIndex is used as the item's index here, so the rows must be rebuilt after any change
		/// of order.
		/// </summary>
		private OptionList MyOptionList = new OptionList();
		private PopupMenu MyMenu = new PopupMenu();
		
		private Library MyLibrary;
		
		/// <summary>
		/// Set by ShowMenu and by the shortcut keys. Menu commands act on the row and index stored
		/// when the menu was opened.
		/// </summary>
		private NestItem CurrentNestItem;
		
		private int CurrentIndex = -1;
		
		public OptionListViewer()
		{
			MyMenu.AddItem(new HCMenuItem("~Rename", "Rename", "InputText", new VObjectString(OnMenuPress), new ShortcutKey(Keys.F2), new ShortcutKey(Keys.Control, Keys.R)));
			MyMenu.AddItem(new HCMenuItem("~MoveToStart", "MoveToStart", "Top", new VObjectString(OnMenuPress)));
			MyMenu.AddItem(new HCMenuItem("~MoveUp", "MoveUp", "Up", new VObjectString(OnMenuPress)));
			MyMenu.AddItem(new HCMenuItem("~MoveDown", "MoveDown", "Down", new VObjectString(OnMenuPress)));
			MyMenu.AddItem(new HCMenuItem("~MoveToEnd", "MoveToEnd", "Bottom", new VObjectString(OnMenuPress)));
			MyMenu.AddItem(new HCMenuItem("~Reverse", "Reverse", "FlipV", new VObjectString(OnMenuPress)));
			MyMenu.AddItem(new HCMenuItem("~Delete", "Delete", "Delete", new VObjectString(OnMenuPress), 
				new ShortcutKey(Keys.Delete), new ShortcutKey(Keys.Back)));
			
			OnRightClick += new VNestItemXY(OptionListViewer_OnRightClick);
			OnMenu += new VNestItem(OptionListViewer_OnMenu);
			GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);
		}

		/// <summary>
		/// Only an OptionListItem that is now selected and has a row here is acted on. Its row gets
		/// the tick, and every other item is deselected and its row blanked. If deselecting raises
		/// a further change, this handler ignores it because that item is no longer selected.
		/// </summary>
		void GlobalChange_OnValueChanged(object Value1, string Value2)
		{
			// Update any selected items if there's a change in selection.
			OptionListItem OLI = Value1 as OptionListItem;
			if (OLI != null)
			{
				if (OLI.OptionSelected)
				{
					NestItem Item = FindObject(OLI);
					if (Item != null)
					{
						Item.Addition = Additions.Tick;
						for (int i = 0; i < MyOptionList.Count; i++)
						{
							if (MyOptionList[i] != OLI)
							{
								MyOptionList[i].OptionSelected = false;
								Item = FindObject(MyOptionList[i]);
								if (Item != null)
								{
									Item.Addition = Additions.BlankSpace;
								}
							}
						}
					}
				}
			}
		}
	
		/// <summary>
		/// Rename and Delete prefer the focused row and fall back to the row last targeted by the
		/// menu. Other keys, and these two when no row is known, go to the base handling.
		/// </summary>
		public override bool ProcessCmdKey(ShortcutKey keyData)
		{
			if (keyData.IsRename)
			{
				if (Tools.ActiveControl is NestItem)
				{
					CurrentNestItem = (NestItem)Tools.ActiveControl;
				}			
				if (CurrentNestItem != null)
				{
					CurrentNestItem.StartRename();
					return true;
				}
			}
			if (keyData.IsDelete)
			{
				if (Tools.ActiveControl is NestItem)
				{
					CurrentNestItem = (NestItem)Tools.ActiveControl;
				}			
				if (CurrentNestItem != null)
				{
					// A row that is not found gives -1. The key then falls through to the base
					// handling and nothing is deleted.
					CurrentIndex = FindIndex(CurrentNestItem);
					if (CurrentIndex > -1)
					{
						OptionList.Remove(CurrentIndex);
						Reload();
						Refresh();
						// Called after Reload, so the selection is made among the rebuilt rows.
						SelectNearest(CurrentIndex);
						return true;
					}
				}			
			}
			return base.ProcessCmdKey(keyData); // Moves in NestItem.
		}

		/// <summary>
		/// Every command except Rename changes the list at CurrentIndex, then broadcasts the
		/// command id as the change name and rebuilds the rows. Rename returns early when there is
		/// a current row; with none, it only broadcasts and reloads.
		/// </summary>
		void OnMenuPress(object Sender, string NewId)
		{
			switch (NewId)
			{
			case "Rename":
				if (CurrentNestItem != null)
				{
					CurrentNestItem.StartRename();
					return;
				}
				break;
			case "Reverse":
				OptionList.Reverse();
				break;
			case "Delete":
				OptionList.Remove(CurrentIndex);
				break;
			case "MoveToStart":
				OptionList.MoveToTop(CurrentIndex);
				break;
			case "MoveToEnd":
				OptionList.MoveToEnd(CurrentIndex);
				break;
			case "MoveUp":
				OptionList.MoveUp(CurrentIndex);
				break;
			case "MoveDown":
				OptionList.MoveDown(CurrentIndex);
				break;
			}
			GlobalChange.ChangeValue(OptionList, NewId);
			Reload();
			Refresh();
			if (NewId == "Delete")
			{
				SelectNearest(CurrentIndex);
			}
		}

		void OptionListViewer_OnMenu(NestItem Item)
		{
			// The menu key opens the menu at a fixed point 14, 16 inside the row, since there is
			// no pointer position.
			ShowMenu(Item, 14, 16);			
		}

		void OptionListViewer_OnRightClick(NestItem Item, int X, int Y)
		{
			ShowMenu(Item, X, Y);
		}
		
		private void ShowMenu(NestItem Item, int X, int Y)
		{
			CurrentNestItem = Item;
			CurrentIndex = FindIndex(Item);
			// Entries 1 and 2 (move to start, move up) show only when the row is not first.
			// Entries 3 and 4 (move down, move to end) show only when it is not last. In a list of
			// 3, the row at index 2 shows only the first pair. These indices follow the AddItem
			// order in the constructor.
			MyMenu[1].Visible = CurrentIndex > 0;
			MyMenu[2].Visible = CurrentIndex > 0;
			MyMenu[3].Visible = CurrentIndex < OptionList.Count - 1;
			MyMenu[4].Visible = CurrentIndex < OptionList.Count - 1;
			Controls.HostForm.ShowPopup(MyMenu, Item, new HCPoint(X, Y));
		}
		
		/// <summary>
		/// Reload only tests Library for null. Until one is set, the viewer shows no rows even when
		/// the list has items; setting it rebuilds the rows.
		/// </summary>
		public Library Library
		{
			get
			{
				return MyLibrary;
			}
			set
			{
				if (MyLibrary != value)
				{
					MyLibrary = value;
					Reload();
					Refresh();
				}
			}
		}
		public OptionList OptionList
		{
			get 
			{
				return MyOptionList; 
			}
			set 
			{ 
				// Replacing the list rebuilds the rows at once.
				MyOptionList = value;
				Reload();
				Refresh();
			}
		}

		/// <summary>
		/// Appends an item with the given text to the end of the list, rebuilds the rows so it
		/// appears, and returns the item.
		/// </summary>
		public OptionListItem Add(string NewText)
		{
			OptionListItem Item = new OptionListItem(NewText, null);	
			MyOptionList.Value.Add(Item);
			Reload();
			Refresh();
			return Item;
		}
		
		/// <summary>
		/// Unhooks the drag handlers from every row made by the last Reload before those rows are
		/// discarded.
		/// </summary>
		private void ClearDrag()
		{
			for (int i = 0; i < DragItems.Count; i++)
			{
				DragItems[i].DragEnter -= new VObjectDrag(NI_DragEnter);
				DragItems[i].DragDrop -= new VObjectDrag(NI_DragDrop);
				DragItems[i].DragLeave -= new VObject(NI_DragLeave);
			}
			DragItems.Clear();			
		}
		
		private List<NestItem> DragItems = new List<NestItem>();
		
		/// <summary>
		/// Discards every row and recreates one per item in list order, so each row's position
		/// equals its item's index. Selected items get the tick.
		/// </summary>
		private void Reload()
		{
			ClearDrag();
			Clear();
			if (MyLibrary != null)
			{
				NestItem NI;
				OptionListItem Item;
				for (int i = 0; i < MyOptionList.Count; i++)
				{
					Item = MyOptionList[i];
					NI = new NestItem(null, new LangText(Item.OptionText));
					NI.Id = Item.OptionId;
					NI.Object = Item;
					NI.AllowDrag = true;
					NI.AllowDrop = true;
					NI.AllowedKeyTypes = KeyControlTypes.Value;
					if (Item.OptionSelected)
					{
						NI.Addition = Additions.Tick;
					}
					NI.DragEnter += new VObjectDrag(NI_DragEnter);
					NI.DragDrop += new VObjectDrag(NI_DragDrop);
					NI.DragLeave += new VObject(NI_DragLeave);
					NI.Menu = true;
					NI.RenameAdjust = -Art.NestItemHeight*2 + 2;
					Add(NI);
					DragItems.Add(NI);
				}
			}
		}

		void NI_DragLeave(object sender)
		{
			((NestItem)sender).ShowDrop = false;
		}

		/// <summary>
		/// A drop is handled only if the first data format holds a NamedObject wrapping an
		/// OptionListItem. Its Spare is the dragged row, whose index is the source; the target
		/// row's index is the destination.
		/// </summary>
		void NI_DragDrop(object sender, HCDragEvent drgevent)
		{
			((NestItem)sender).ShowDrop = false;
			string[] Frmts = drgevent.GetFormats();
			object Def = drgevent.GetData(Frmts[0]);
			object Obj = null;
			if (Def is NamedObject) Obj = ((NamedObject)Def).Object;
			if (Obj is OptionListItem)
			{
				// Both indices are read before Reload, while the rows still match the old order.
				// After rebuilding, the moved item is reselected by object because its row is new.
				int Index = FindIndex((NestItem)sender);
				int OldIndex = FindIndex((NestItem)((NamedObject)Def).Spare);
				OptionList.Move(OldIndex, Index);
				GlobalChange.ChangeValue(OptionList, "Move");
				Reload();
				Refresh();
				Select(Obj, false);

				OnResize();
			}
		}
		
		/// <summary>
		/// Shows the drop marker and allows a move only for dragged option items. For any other
		/// drag the effect is left as it was.
		/// </summary>
		private void NI_DragEnter(object sender, HCDragEvent drgevent)
		{
			string[] Frmts = drgevent.GetFormats();
			object Def = drgevent.GetData(Frmts[0]);
			object Obj = null;
			if (Def is NamedObject) Obj = ((NamedObject)Def).Object;
			if (Obj is OptionListItem)
			{
				drgevent.Effect = DragDropEffects.Move;
				((NestItem)sender).ShowDrop = true;
			}
		}

	}
}
