/*
 * Shows the drawing's layers as a list with the last layer in DrawingData at the top, and changes
 * their order through a popup menu, menu commands and drag-and-drop. Each edit turns the row
 * position into a data index (Count - 1 - row), records an undo step, changes DrawingData,
 * rebuilds the rows with Refresh and raises OnStyle with the layer that should now be current.
 * ShowMenu stores Index and CurrentNestItem so that a later menu press acts on the row the menu
 * was opened for. Drawing must be set before any reload, because Reload reads DrawingData from it
 * without a null check.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Controls;
using Drarevex.Common.VectorDrawing;


namespace DalraNia.Controls
{
    class DrawingLayers : Nest
    {
        /// <summary>
        /// Raised with a layer and its name when a layer is selected, renamed, moved or created,
        /// and with (null, null) once the last layer is deleted.
        /// </summary>
        public event VObjectString OnStyle;

        public DrawingLayers()
            : base()
        {
            // Focus and click share one handler, so moving through the rows with the keyboard
            // reports layers in the same way a click does.
            OnFocusItem += new VNestItem(DrawingLayers_OnSelect);
            OnClickItem += new VNestItem(DrawingLayers_OnSelect);
            OnMenu += new VNestItem(DrawingLayers_OnMenu);
            OnRightClick += new VNestItemXY(DrawingLayers_OnRightClick);
            OnRenamed += new StringNestItemString(DrawingLayers_OnRenamed);

            // ShowMenu hides entries by position (0 and 1 move toward the front, 2 and 3 toward
            // the back), so these four must stay first and in this order.
            MyMenu.AddItem(new HCMenuItem("~MoveToFront", "MoveToFront" , "Top", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~MoveForward", "MoveForward" , "Up", new VObjectString(OnMenuPress), new ShortcutKey(Keys.Control, Keys.Oemplus)));
            MyMenu.AddItem(new HCMenuItem("~MoveBackward", "MoveBackward" , "Down", new VObjectString(OnMenuPress), new ShortcutKey(Keys.Control, Keys.OemMinus)));
            MyMenu.AddItem(new HCMenuItem("~MoveToBack", "MoveToBack" , "Bottom", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~Duplicate", "Duplicate" , "Copy", new VObjectString(OnMenuPress), new ShortcutKey(Keys.Control, Keys.D)) );
            MyMenu.AddItem(new HCMenuItem("~Rename", "Rename" , "InputText", new VObjectString(OnMenuPress), new ShortcutKey(Keys.F2), new ShortcutKey(Keys.Control, Keys.R)) );
            MyMenu.AddItem(new HCMenuItem("~Delete", "Delete" , "Delete", new VObjectString(OnMenuPress), new ShortcutKey(Keys.Delete), new ShortcutKey(Keys.Back)) );
        }

        PopupMenu MyMenu = new PopupMenu();

        /// <summary>
        /// Data index into DrawingData, where 0 is the back-most layer and is shown at the bottom;
        /// it is -1 until ShowMenu or RunMenuId sets it.
        /// </summary>
        int Index = -1;

        NestItem CurrentNestItem;

        /// <summary>
        /// Returns the name the row should keep. It returns the current text unchanged when the
        /// input is empty, cleans to nothing, or is refused by RenameItem.
        /// </summary>
        string DrawingLayers_OnRenamed(NestItem Item, string Value)
        {
            if (String.IsNullOrEmpty(Value))
                return (string)Item.Text;
            string NewName = "";
            // These are the characters Windows does not allow in file names; each one found is
            // dropped instead of rejecting the whole name.
            char[] nasties = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' } ;
            char Character;
            bool Dropped = false;
            // Only the first 50 input characters are examined, so the result is at most 50 long;
            // for example "a/b:c" becomes "abc".
            for (int i = 0; i < Value.Length && i < 50; i++)
            {
                Character = Value[i];
                Dropped = false;
                for (int n = 0; n < nasties.Length; n++)
                {
                    if (Value[i] == nasties[n])
                    {
                        Dropped = true;
                        break;
                    }
                }
                if (!Dropped)
                    NewName += Character;
            }
            // Input made only of dropped characters, such as "//", leaves the name as it was.
            if (String.IsNullOrEmpty(NewName))
                return (string)Item.Text;

            // Nothing is recorded or marked unsaved unless the drawing accepts the new name.
            if (MyDrawing.DrawingData.RenameItem((string)Item.Text, NewName))
            {
                Item.Id = NewName;
                // The old name is read from Item.Text, which this method has not changed, and NewName is
                // the new name.
                UndoHistory.RenameItem(MyDrawing.DrawingData, (string)Item.Text, NewName);
                LocalChange.Saved = false;
                if (OnStyle != null)
                    OnStyle(Item.Object, NewName);
                return NewName;
            }
            return (string)Item.Text;
        }

        UndoHistory MyUndoHistory;
        public UndoHistory UndoHistory
        {
            get
            {
               return MyUndoHistory;
            }
            set
            {
                MyUndoHistory = value;
           }
        }

        void DrawingLayers_OnRightClick(NestItem Item, int X, int Y)
        {
            ShowMenu(Item, X , Y );
        }

        void DrawingLayers_OnMenu(NestItem Item)
        {
            ShowMenu(Item, 14, 16);
        }

        /// <summary>
        /// Converts the row to a data index because rows are listed front-first. For example, with
        /// 4 layers the top row (row 0) is index 3, so the two "toward front" entries are hidden.
        /// </summary>
        void ShowMenu(NestItem Item, int X, int Y)
        {
            Index = FindIndexFromText(Item.Text.Value);
            Index = (MyDrawing.DrawingData.Count - 1) - Index;

            CurrentNestItem = Item;
            MyMenu[0].Visible = Index < (MyDrawing.DrawingData.Count - 1);
            MyMenu[1].Visible = Index < (MyDrawing.DrawingData.Count - 1);
            MyMenu[2].Visible = Index > 0;
            MyMenu[3].Visible = Index > 0;

            Controls.HostForm.ShowPopup(MyMenu, Item, new HCPoint(X, Y));
        }

        private List<NestItem> DragItems = new List<NestItem>();


        /// <summary>
        /// Acts on Index and CurrentNestItem stored by ShowMenu, not on the sender.
        /// </summary>
        void OnMenuPress(object Sender, string NewId)
        {
            DrawingLayer DrawLayer;
            // An out-of-range index is only reported through TrackError; the switch still runs
            // afterwards.
            if (Index < 0 || Index >= MyDrawing.DrawingData.Count)
            {
                Tools.TrackError("Drawing Layers " + NewId + " " + MyDrawing.DrawingData.Count + " " + Index);
            }
            try
            {
                switch (NewId)
                {
                    case "Delete":
                        if (Index < MyDrawing.DrawingData.Count)
                        {
                            // The undo step is recorded before removal, while the layer is still
                            // at Index.
                            UndoHistory.RemoveItem(MyDrawing.DrawingData, Index, MyDrawing.DrawingData[Index]);
                            MyDrawing.DrawingData.Remove(Index);
                            Refresh();
                            if (OnStyle != null)
                            {
                                if (MyDrawing.DrawingData.Count == 0)
                                    OnStyle(null, null);
                                else
                                {
                                    // Selects the layer that was just behind the deleted one,
                                    // clamped at 0. For example, deleting index 0 of 3 gives -1,
                                    // then 0, which is the new back-most layer.
                                    Index--;
                                    if (Index < 0)
                                        Index = 0;
                                    OnStyle(MyDrawing.DrawingData[Index], MyDrawing.DrawingData[Index].Name);
                                }
                            }
                        }
                        break;
                    case "Duplicate":
                        // The copy is appended at the end, which makes it the front layer and the
                        // top row.
                        DrawLayer = MyDrawing.DrawingData[Index].Duplicate();
                        DrawLayer.Name = MyDrawing.DrawingData.FindName(DrawLayer.IsClosed);
                        DrawLayer.Refresh();
                        MyDrawing.DrawingData.Add(DrawLayer);
                        // Count - 1 is read after Add, so it is the copy's own index.
                        UndoHistory.AddItem(MyDrawing.DrawingData, MyDrawing.DrawingData.Count - 1, DrawLayer);
                        Refresh();
                        if (OnStyle != null)
                        {
                            OnStyle(DrawLayer, DrawLayer.Name);
                        }
                        break;
                    case "Rename":
                        if (CurrentNestItem != null)
                            CurrentNestItem.StartRename();
                        break;
                    case "MoveBackward": 
                        if (Index > 0)
                        {
                            DrawLayer = MyDrawing.DrawingData[Index];
                            // The move is recorded with its from and to indices before the list
                            // changes.
                            UndoHistory.MoveItem(MyDrawing.DrawingData, Index , Index - 1 , DrawLayer);
                            MyDrawing.DrawingData.Remove(Index);
                            // With [A,B,C] and Index 2, C is removed and inserted at 1, which
                            // gives [A,C,B].
                            MyDrawing.DrawingData.Add(Index - 1, DrawLayer);
                            Refresh();
                            if (OnStyle != null)
                            {
                                OnStyle(DrawLayer, DrawLayer.Name);
                            }
                        }
                        break;
                    case "MoveForward":
                        if (Index < MyDrawing.DrawingData.Count - 1)
                        {
                            DrawLayer = MyDrawing.DrawingData[Index];
                            UndoHistory.MoveItem(MyDrawing.DrawingData, Index , Index + 1 , DrawLayer);
                            MyDrawing.DrawingData.Remove(Index);
                            // With [A,B,C] and Index 0, removal gives [B,C] and inserting at 1
                            // gives [B,A,C], a one-step move.
                            MyDrawing.DrawingData.Add(Index + 1, DrawLayer);
                            Refresh();
                            if (OnStyle != null)
                            {
                                OnStyle(DrawLayer, DrawLayer.Name);
                            }
                        }
                        break;
                    case "MoveToBack":
                        if (Index > 0)
                        {
                            DrawLayer = MyDrawing.DrawingData[Index];
                            UndoHistory.MoveItem(MyDrawing.DrawingData, Index , 0 , DrawLayer);
                            MyDrawing.DrawingData.Remove(Index);
                            MyDrawing.DrawingData.Add(0, DrawLayer);
                            Refresh();
                            if (OnStyle != null)
                            {
                                OnStyle(DrawLayer, DrawLayer.Name);
                            }
                        }
                        break;
                    case "MoveToFront":
                        if (Index < MyDrawing.DrawingData.Count - 1)
                        {
                            DrawLayer = MyDrawing.DrawingData[Index];
                            // Count - 1 is taken before removal and equals Count after removal, so
                            // the undo target and the append slot below are the same index.
                            UndoHistory.MoveItem(MyDrawing.DrawingData, Index , MyDrawing.DrawingData.Count - 1 , DrawLayer);
                            MyDrawing.DrawingData.Remove(Index);
                            MyDrawing.DrawingData.Add(MyDrawing.DrawingData.Count, DrawLayer);
                            Refresh();
                            if (OnStyle != null)
                            {
                                OnStyle(DrawLayer, DrawLayer.Name);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // Any exception from the switch is replaced by one whose message carries Index,
                // the layer count and the command id.
                throw new Exception("Drawing Layers error? " + Index + " " + MyDrawing.DrawingData.Count + " " + NewId);
            }
        }

        void DrawingLayers_OnSelect(NestItem Item)
        {
            if (OnStyle != null)
            {
                OnStyle(Item.Object, (string)Item.Text);
            }
        }

        Drawing MyDrawing;
        public Drawing Drawing
        {
            get
            {
               return MyDrawing;
            }
            set
            {
                if (MyDrawing != value)
                {
                    MyDrawing = value;
                }
            }
        }

        /// <summary>
        /// Every edit ends here: rows are rebuilt from DrawingData, then laid out again.
        /// </summary>
        public override void Refresh()
        {
            Reload();
            Arrange();
        }

        void ClearDrag()
        {
            for (int i = 0; i < DragItems.Count; i++)
            {
                DragItems[i].DragEnter -= new VObjectDrag(NI_DragEnter);
                DragItems[i].DragDrop -= new VObjectDrag(NI_DragDrop);
                DragItems[i].DragLeave -= new VObject(NI_DragLeave);
            }
            DragItems.Clear();
        }

        /// <summary>
        /// Rows are thrown away and rebuilt on every reload, so a row reference held across Refresh
        /// no longer points to a live row.
        /// </summary>
        void Reload()
        {
            ClearDrag();
            Clear();
            if (MyDrawing.DrawingData != null)
            {
                NestItem Row;
                DrawingLayer DrawLayer;
                // The loop runs from the last layer down, so row 0 is the front layer; every
                // row-to-index conversion in this class depends on this order.
                for (int i = MyDrawing.DrawingData.Count - 1; i >= 0; i--)
                {
                    DrawLayer = (DrawingLayer)MyDrawing.DrawingData[i];

                    Row = new NestItem(null, new LangText(DrawLayer.Name));
                    Row.Menu = true;
                    Row.RenameAdjust = -32;
                    Row.AllowedKeyTypes = KeyControlTypes.Keyboard | KeyControlTypes.Alpha | KeyControlTypes.Beta;
                    Row.AllowDrop = true;
                    Row.AllowDrag = true;
                    Row.DragEnter += new VObjectDrag(NI_DragEnter);
                    Row.DragDrop += new VObjectDrag(NI_DragDrop);
                    Row.DragLeave += new VObject(NI_DragLeave);
                    // The layer object is stored on the row so that selection handlers can pass it
                    // to OnStyle.
                    Row.Object = DrawLayer;
                    // The current layer's row is the selected one again.
                    if (DrawLayer.Chosen)
                        NewChoice(DrawLayer);
                    Add(Row);
                }
            }
        }

        void NI_DragLeave(object sender)
        {
            ((NestItem)sender).ShowDrop = false;
        }

        /// <summary>
        /// Moves the dragged layer so that it sits directly behind the target layer, which shows it
        /// just below the target row.
        /// </summary>
        void NI_DragDrop(object sender, HCDragEvent drgevent)
        {
            ((NestItem)sender).ShowDrop = false;
            string[] Formats;
            Formats = drgevent.GetFormats();

           // Only the first format offered by the drag is read.
           object Data = drgevent.GetData(Formats[0]);
            object DragObject = null;
            if (Data is NamedObject)
            {
                DragObject = ((NamedObject)Data).Object;
            }
            if (DragObject is DrawingLayer)
            {
                DrawingLayer DraggedLayer = (DrawingLayer)DragObject;

                // X stays 0 if the dragged layer is not found in this drawing.
                int X = 0;
                for (int i = 0; i < MyDrawing.DrawingData.Count; i++)
                {
                    if ((DrawingLayer)MyDrawing.DrawingData[i] == DraggedLayer)
                    {
                        X = i;
                        break;
                    }
                }
                // Y is the data index of the row that received the drop.
                int Y = (MyDrawing.DrawingData.Count - 1) - FindIndexFromText(((NestItem)sender).Text.Value);
                if (X != Y)
                {
                    // Both branches insert just behind the target. [A,B,C,D] with D (3) dropped on
                    // B (1) gives Y 2, then insertion at 1, which gives [A,D,B,C]. A (0) dropped
                    // on C (2) inserts at 1, which gives [B,A,C,D].
                    if (Y < X)
                        Y++;
                    UndoHistory.MoveItem(MyDrawing.DrawingData, X , Y - 1 , DraggedLayer);
                    MyDrawing.DrawingData.Remove(X);
                    MyDrawing.DrawingData.Add(Y - 1, DraggedLayer);
                    Refresh();
                    Select(DragObject);
                    if (OnStyle != null)
                    {
                        OnStyle(DraggedLayer, DraggedLayer.Name);
                    }
                }
                // Layout is redone even when the layer was dropped on itself and nothing moved.
                OnResize();
            }
        }

        /// <summary>
        /// Accepts only drags that carry a DrawingLayer and marks the target row; other drags get
        /// no effect and no marker.
        /// </summary>
        void NI_DragEnter(object sender, HCDragEvent drgevent)
        {
            string[] Formats;
            Formats = drgevent.GetFormats();

            object Data = drgevent.GetData(Formats[0]);
            object DragObject = null;
            if (Data is NamedObject)
            {
                DragObject = ((NamedObject)Data).Object;
            }
            if (DragObject is DrawingLayer)
            {
                drgevent.Effect = DragDropEffects.Move;
                ((NestItem)sender).ShowDrop = true;
            }
        }

        /// <summary>
        /// Works out Index from the given row itself, so it does not depend on a menu having been
        /// opened. It handles Delete, Duplicate and Rename only, and always passes the command on
        /// to the base afterwards.
        /// </summary>
        public override bool RunMenuId(NestItem Item, string Value)
        {
            Index = FindIndexFromText(Item.Text.Value);
            Index = (MyDrawing.DrawingData.Count - 1) - Index;
            DrawingLayer DrawLayer;
            switch (Value)
            {
                case "Delete":
                    if (Index < MyDrawing.DrawingData.Count)
                    {
                        UndoHistory.RemoveItem(MyDrawing.DrawingData, Index, MyDrawing.DrawingData[Index]);
                        MyDrawing.DrawingData.Remove(Index);
                        Refresh();
                        if (OnStyle != null)
                        {
                            if (MyDrawing.DrawingData.Count == 0)
                            {
                                OnStyle(null, null);
                            }
                            else
                            {
                                Index--;
                                if (Index < 0)
                                    Index = 0;
                                OnStyle(MyDrawing.DrawingData[Index], MyDrawing.DrawingData[Index].Name);
                            }
                        }
                    }
                    break;
                case "Duplicate":
                    DrawLayer = MyDrawing.DrawingData[Index].Duplicate();
                    DrawLayer.Name = MyDrawing.DrawingData.FindName(DrawLayer.IsClosed);
                    DrawLayer.Refresh();
                    MyDrawing.DrawingData.Add(DrawLayer);
                    UndoHistory.AddItem(MyDrawing.DrawingData, MyDrawing.DrawingData.Count - 1, DrawLayer);
                    Refresh();
                   if (OnStyle != null)
                    {
                        OnStyle(DrawLayer, DrawLayer.Name);
                    }
                    break;
                case "Rename":
                    if (Item != null)
                        Item.StartRename();
                    break;
                default:
                    break;
            }
            return base.RunMenuId(Item, Value);
        }
    }
}
