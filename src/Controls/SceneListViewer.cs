/*
 * Shows the scenes of a SceneList as a list of NestItems, each holding its Scene in Object. A
 * popup menu, shortcut keys and drag and drop all change the scene list, then announce the change
 * through GlobalChange, rebuild every item with Reload, refresh the list and select a scene again.
 * CurrentIndex links the menu to the item it was opened on: ShowMenu sets it and OnMenuPress uses
 * it. Renames are checked in SceneListViewer_OnRenamed and only stored as a temporary name in the
 * list. Drag handlers are attached to every item in Reload and removed again in ClearDrag.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common;
using Drarevex.Common.CustomValues;
using Drarevex.Core.Menus;
using Drarevex.Core.Languages;
using Core = Drarevex.Core;

namespace DalraNia.Controls
{
    class SceneListViewer : Drarevex.Common.Controls.Nest
    {
        public SceneListViewer()
        {
            MySceneList = new SceneList();
            MyMenu = new PopupMenu();
            // -1 means no item has opened the menu yet.
            CurrentIndex = -1;
            DragItems = new List<NestItem>();


            # region Menu Creation
            // Create a dropdawn menu that is used in various locations in the software
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~MoveToStart", "MoveToStart", "Top", new VObjectString(OnMenuPress)));
            // ShowMenu hides entries by position (0 and 1 at the first scene, 2 and 3 at the
            // last), so these four move entries must stay first and in this order.
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~MoveUp", "MoveUp", "Up", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~MoveDown", "MoveDown", "Down", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~MoveToEnd", "MoveToEnd", "Bottom", new VObjectString(OnMenuPress)));
            // Ctrl+D and F2 or Ctrl+R are also handled directly in ProcessCmdKey when an item has
            // the focus.
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~Duplicate", "Duplicate", "Copy", new VObjectString(OnMenuPress),new ShortcutKey(Keys.Control, Keys.D)));
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~Rename", "Rename", "InputText", new VObjectString(OnMenuPress), new ShortcutKey(Keys.F2), new ShortcutKey(Keys.Control, Keys.R)));
            MyMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~Delete", "Delete", "Delete", new VObjectString(OnMenuPress)));
            # endregion

            
            // Methods used in conjunction with the Nest Item.
            this.OnRightClick += new VNestItemXY(OpenListMenu);
            // Both the right click and an item's menu button lead to ShowMenu.
            this.OnMenu += new VNestItem(SceneListMenuButton_Click);

            // The handler's return value becomes the item's shown text, so returning the old text
            // rejects the rename.
            this.OnRenamed += new StringNestItemString(SceneListViewer_OnRenamed);
        }
        private SceneList MySceneList;
        private PopupMenu MyMenu;
        private int CurrentIndex;
        private List<NestItem> DragItems;

        /// <summary>
        /// Validate a new scene name and apply it when it is usable
        /// </summary>
        /// <param name="Item">The renamed item</param>
        /// <param name="Value">The entered name</param>
        /// <returns>The name the item shows</returns>
        private string SceneListViewer_OnRenamed(NestItem Item, string Value)
        {
            // An empty entry keeps the current name.
            if (string.IsNullOrEmpty(Value))
            {
                return (string)Item.Text;
            }

            // Strip the characters that are not allowed and limit the length
            string NewName = "";
            char[] Invalid = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
            bool Found = false;
            // Only the first 50 entered characters are looked at, and invalid ones are dropped
            // rather than replaced. For example, "a/b:c" becomes "abc", and 60 characters with 5
            // invalid ones among the first 50 give a 45 character name.
            for (int X = 0; X < Value.Length && X < 50; X++)
            {
                Found = false;
                for (int Y = 0; Y < Invalid.Length; Y++)
                {
                    if (Value[X] == Invalid[Y])
                    {
                        Found = true;
                        break;
                    }
                }
                if (!Found)
                {
                    NewName += Value[X];
                }
            }
            // A name made only of invalid characters is rejected the same way as an empty one.
            if (string.IsNullOrEmpty(NewName))
            {
                return (string)Item.Text;
            }

            // The name must not be in use by another scene
            Found = false;
            // The check compares with every scene's Name and temporary name, including the scene
            // being renamed, so re-entering its own name is treated as taken and returns the old text.
            for (int X = 0; X < MySceneList.Count; X++)
            {
                if (MySceneList[X].Name == NewName || MySceneList.GetTempName(MySceneList[X]) == NewName)
                {
                    Found = true;
                    break;
                }
            }
            if (!Found)
            {
                // The name is stored as a temporary name in the list; the item Id follows it
                // because Reload also uses the temporary name as the Id.
                MySceneList.SetTempName((Scene)Item.Object, NewName);
                Item.Id = NewName;
                // Marks the project as having unsaved changes.
                LocalChange.Saved = false;
                return NewName;
            }
            return (string)Item.Text;
        }

        /// <summary>
        /// Process a menu press
        /// </summary>
        /// <param name="Sender">The popup menu</param>
        /// <param name="NewId">The Id of the chosen item</param>
        private void OnMenuPress(object Sender, string NewId)
        {
            // Stays null for every action except Duplicate, which later decides whether the copy
            // or the first chosen scene is selected.
            Scene NewScene = null;
            switch (NewId)
            {
                # region Move Up
                case "MoveUp":
                    // CurrentIndex is the position ShowMenu found for the item the menu was opened
                    // on.
                    SceneList.MoveUp(CurrentIndex);
                    break;
                # endregion
                # region Move Down
                case "MoveDown":
                    SceneList.MoveDown(CurrentIndex);
                    break;
                # endregion
                # region Move To Start
                case "MoveToStart":
                    SceneList.MoveToTop(CurrentIndex);
                    break;
                # endregion
                # region Move To End
                case "MoveToEnd":
                    SceneList.MoveToEnd(CurrentIndex);
                    break;
                # endregion
                # region Duplicate
                case "Duplicate":
                    // Rendering is turned off while the copy is made and chosen, so the list does
                    // not redraw halfway through.
                    this.Rendering = false;
                    NewScene = SceneList.Duplicate(CurrentIndex);
                    // The copy is marked chosen and passed to NewChoice so that it becomes the
                    // current selection.
                    NewScene.Chosen = true;
                    this.NewChoice(NewScene);
                    this.Rendering = true;
                    break;
                # endregion
                # region Rename
                case "Rename":
                    if (CurrentNestItem != null)
                    {
                        // A rename only starts the edit in place; the result arrives later through
                        // SceneListViewer_OnRenamed, which is why the rebuild below is skipped for
                        // it.
                        CurrentNestItem.StartRename();
                    }
                    break;
                # endregion
                # region Delete
                case "Delete":
                    SceneList.Remove(CurrentIndex);
                    break;
                # endregion
            }
            
            // Update the scenelistviewer
            if (NewId != "Rename")
            {
                this.Rendering = false;
                // The menu Id doubles as the change name, for example "MoveUp" or "Delete".
                GlobalChange.ChangeValue(SceneList, NewId);
                // Reload rebuilds every item from the new order, so the selection has to be set
                // again afterwards.
                Reload();
                Refresh();
                if (NewScene != null)
                {
                    // After a duplicate, the new copy is selected.
                    this.Select(NewScene, true);
                }
                else
                {
                    // Select the first chosen scene
                    for (int X = 0; X < MySceneList.Count; X++)
                    {
                        if (MySceneList[X].Chosen)
                        {
                            // After a move or delete, the first scene still marked chosen is
                            // selected; if none is chosen, nothing is selected.
                            this.SelectObject(MySceneList[X]);
                            break;
                        }
                    }
                }
                this.Rendering = true;
            }
        }

        private NestItem CurrentNestItem;
        private void SceneListMenuButton_Click(Drarevex.Common.Controls.NestItem Item)
        {
            // The menu button places the menu at a fixed offset on the item instead of at a mouse
            // position.
            ShowMenu(Item, 14, 16);
        }
        private void OpenListMenu(Drarevex.Common.Controls.NestItem Item, int X, int Y)
        {
            ShowMenu(Item, X, Y);
        }

        private void ShowMenu(Drarevex.Common.Controls.NestItem Item, int X, int Y)
        {
            this.CurrentNestItem = Item;
            // Remembered here because the menu callback only receives the chosen Id, not the item.
            CurrentIndex = this.FindIndex(Item);
            // Find out which items would be null
            MyMenu[0].Visible = CurrentIndex > 0;
            // With three scenes, index 0 hides Move to Start and Move Up, index 2 hides Move Down
            // and Move to End, and index 1 shows all four.
            MyMenu[1].Visible = CurrentIndex > 0;

            MyMenu[2].Visible = CurrentIndex < SceneList.Count - 1;
            MyMenu[3].Visible = CurrentIndex < SceneList.Count - 1;

            this.Controls.HostForm.ShowPopup(MyMenu, Item, new HCPoint(X, Y));
        }

        public override bool ProcessCmdKey(Drarevex.Core.Menus.ShortcutKey keyData)
        {
            // Keys are handled here only while a list item has the focus; everything else goes to
            // the base class.
            if(Core.Tools.ActiveControl is NestItem)
            {
                if(keyData.IsRename)
                {
                    ((NestItem)Core.Tools.ActiveControl).StartRename();
                    return true;
                }
                else if (keyData.IsDelete)
                {
                    // Delete selected scene
                    this.CurrentIndex = this.FindIndex((NestItem)Core.Tools.ActiveControl);
                    // FindIndex gives -1 when the focused item is not in this list, in which case
                    // the key is still used up but nothing changes.
                    if (this.CurrentIndex > -1)
                    {
                        SceneList.Remove(CurrentIndex);
                        GlobalChange.ChangeValue(SceneList, "Delete");
                        Reload();
                        Refresh();
                        // Select the first chosen scene
                        for (int X = 0; X < MySceneList.Count; X++)
                        {
                            if (MySceneList[X].Chosen)
                            {
                                this.SelectObject(MySceneList[X]);
                                break;
                            }
                        }
                    }
                    
                    // Returning true marks the key as handled so it goes no further.
                    return true;
                }
                else if (keyData == ShortcutKey.ControlD)
                {
                    // Duplicate
                    this.CurrentIndex = this.FindIndex((NestItem)Core.Tools.ActiveControl);
                    // Same steps as the Duplicate menu entry, but without turning Rendering off.
                    if (this.CurrentIndex > -1)
                    {
                        Scene NewScene = SceneList.Duplicate(CurrentIndex);
                        NewScene.Chosen = true;
                        this.NewChoice(NewScene);
                        GlobalChange.ChangeValue(SceneList, "Duplicate");
                        Reload();
                        Refresh();
                        
                        this.Select(NewScene, true);
                    }
                    return true;
                }
            }
            return base.ProcessCmdKey(keyData);
        }

        /// <summary>
        /// Assigning a new list rebuilds and redraws all items at once.
        /// </summary>
        public Drarevex.Common.Animation.SceneList SceneList
        {
            get { return MySceneList; }
            set
            {
                MySceneList = value;
                Reload();
                Refresh();
            }
        }
        public void Add(Drarevex.Common.Animation.Scene NewScene)
        {
            // The scene is added to the underlying Value collection, then the items are rebuilt so
            // the new scene appears and can be selected.
            MySceneList.Value.Add(NewScene);
            Reload();
            Refresh();
            this.Select(NewScene, true);
        }

        private void ClearDrag()
        {
            // The handlers are removed from the old items before they are discarded, so they stop
            // calling into this viewer; a delegate made from the same method on the same instance
            // removes the one added in Reload.
            for(int X = 0; X <DragItems.Count; X++)
            {
                DragItems[X].DragEnter -= new VObjectDrag(SceneListViewer_DragEnter);
                DragItems[X].DragDrop -= new VObjectDrag(SceneListViewer_DragDrop);
                DragItems[X].DragLeave -= new VObject(SceneListViewer_DragLeave);
            }
            DragItems.Clear();
        }
        private void Reload()
        {
            // ClearDrag must run before Clear, while DragItems still lists the old items.
            ClearDrag();
            this.Clear();
            NestItem NewList;
            string Value = null;
            for (int X = 0; X < MySceneList.Count; X++)
            {
                // Items show the temporary name, so an accepted rename is shown here.
                Value = MySceneList.GetTempName(this.MySceneList[X]);
                NewList = new NestItem(null, new LangText(Value));
                NewList.Id = Value;
                // Object links the item back to its Scene; rename, selection and drag and drop all
                // find the scene through it.
                NewList.Object = MySceneList[X];
                NewList.AllowDrag = true;
                NewList.AllowDrop = true;
                NewList.Menu = true;
                NewList.DragEnter += new VObjectDrag(SceneListViewer_DragEnter);
                NewList.DragDrop += new VObjectDrag(SceneListViewer_DragDrop);
                NewList.DragLeave += new VObject(SceneListViewer_DragLeave);
                NewList.RenameAdjust = 12;
                base.Add(NewList);
                // Tracked so that the next Reload can detach this item's drag handlers.
                DragItems.Add(NewList);
            }
        }

        /// <summary>
        /// Clears the drop highlight that DragEnter turned on.
        /// </summary>
        void SceneListViewer_DragLeave(object sender)
        {
            ((NestItem)sender).ShowDrop = false;
        }
        void SceneListViewer_DragDrop(object sender, HCDragEvent drgevent)
        {
            ((NestItem)sender).ShowDrop = false;
            string[] Names= drgevent.GetFormats();
            // Only the first data format is looked at, and the drop is used only when it holds a
            // NamedObject.
            if (drgevent.GetData(Names[0]) is NamedObject)
            {
                object Order = ((NamedObject)drgevent.GetData(Names[0])).Object; // move
                if (Order is Scene)
                {
                    int X = FindIndex((NestItem)sender);
                    // The dragged item travels in Spare, so Y is its position and X is the
                    // position of the item it was dropped on.
                    int Y = FindIndex((NestItem)((NamedObject)drgevent.GetData(Names[0])).Spare);
                    // Moves the scene from the dragged position to the target position; for
                    // example, dragging the first of four scenes onto the third gives Move(0, 2).
                    SceneList.Move(Y, X);
                    GlobalChange.ChangeValue(SceneList, "Move");
                    Reload();
                    Refresh();
                    // The moved scene is selected again by its object, since the rebuilt items are
                    // new.
                    base.Select(Order, false);
                    OnResize();
                }
            }
        }

        void SceneListViewer_DragEnter(object sender, HCDragEvent drgevent)
        {
            string[] Names = drgevent.GetFormats();
            if (drgevent.GetData(Names[0]) is NamedObject)
            {
                object Order = ((NamedObject)drgevent.GetData(Names[0])).Object; // move
                if (Order is Scene)
                {
                    // Accepts the drag as a move and highlights the target; drags of anything
                    // other than a scene get no highlight.
                    drgevent.Effect = DragDropEffects.Move;
                    ((NestItem)sender).ShowDrop = true;
                }
            }
        }


    }
}
