/*
 * Shows an image list in its stored order, one row per entry, named after the library item it
 * refers to, and changes that order through a popup menu, the Delete key and drag-and-drop. Every
 * edit changes ImageList first, reports the change through GlobalChange.ChangeValue with a command
 * id, then rebuilds the rows with Reload and refreshes them. Rows are built only while Library is
 * set, so Library must be assigned before ImageList or Add for anything to appear.
 */
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Core.Languages;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Controls
{
    class ImageListViewer : Nest
    {
        ImageList MyImageList = new ImageList();
        PopupMenu MyMenu = new PopupMenu();
        /// <summary>
        /// Row index of the entry chosen by ShowMenu or the Delete key; unlike the layer list, rows
        /// match list positions one to one.
        /// </summary>
        int CurrentIndex = -1;


        /// <summary>
        /// Rows whose drag handlers are attached, kept so that Reload can detach them before the
        /// rows are discarded.
        /// </summary>
        List<NestItem> DragItems = new List<NestItem>();

        public ImageListViewer()
            : base()
        {
            // ShowMenu hides the first four entries by position; Reverse and Delete are always
            // shown.
            MyMenu.AddItem(new HCMenuItem("~MoveToStart", "MoveToStart", "Top", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~MoveUp", "MoveUp", "Up", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~MoveDown", "MoveDown", "Down", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~MoveToEnd", "MoveToEnd", "Bottom", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~Reverse", "Reverse", "FlipV", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~Delete", "Delete", "Delete", new VObjectString(OnMenuPress)));

            OnRightClick += new VNestItemXY(ImageListViewer_OnRightClick);
            OnMenu += new VNestItem(ImageListViewer_OnMenu);
        }

        /// <summary>
        /// Uses CurrentIndex from ShowMenu; Reverse ignores it. The change notification and the
        /// rebuild run for every id, including ones the switch does not match.
        /// </summary>
        void OnMenuPress(object Sender, string NewId)
        {
            switch (NewId)
            {
                case "Reverse":
                    ImageList.Reverse();
                    break;
                case "Delete":
                    ImageList.Remove(CurrentIndex);
                    break;
                case "MoveToStart":
                    ImageList.MoveToTop(CurrentIndex);
                    break;
                case "MoveToEnd":
                    ImageList.MoveToEnd(CurrentIndex);
                    break;
                case "MoveUp":
                    ImageList.MoveUp(CurrentIndex);
                    break;
                case "MoveDown":
                    ImageList.MoveDown(CurrentIndex);
                    break;
            }
            GlobalChange.ChangeValue(ImageList, NewId);
            Reload();
            Refresh();
        }

        void ImageListViewer_OnMenu(NestItem Item)
        {
            ShowMenu(Item, 14, 16);
        }

        void ImageListViewer_OnRightClick(NestItem Item, int X, int Y)
        {
            ShowMenu(Item, X, Y);
        }

        void ShowMenu(NestItem Item, int X, int Y)
        {
            // On the first row, MoveToStart and MoveUp are hidden; on the last row, MoveDown and
            // MoveToEnd are hidden.
            CurrentIndex = FindIndex(Item);
            MyMenu[0].Visible = CurrentIndex > (0);
            MyMenu[1].Visible = CurrentIndex > (0);
            MyMenu[2].Visible = CurrentIndex < (ImageList.Count - 1);
            MyMenu[3].Visible = CurrentIndex < (ImageList.Count - 1);

            Controls.HostForm.ShowPopup(MyMenu, Item, new HCPoint(X, Y));
        }
 
        Library MyLibrary;
        public Library Library
        {
            get
            {
                return MyLibrary;
            }
            // Setting the library does not rebuild rows; they change only on the next reload.
            set
            {
                if (MyLibrary != value)
                {
                    MyLibrary = value;
                }
            }
        }

        public ImageList ImageList
        {
            get
            {
                return MyImageList;
            }
            // Replacing the list rebuilds the rows at once.
            set
            {
                MyImageList = value;
                Reload();
                Refresh();
            }
        }

        public void Add(string NewImage)
        {
            MyImageList.Value.Add(new ImageListItem(NewImage));
            Reload();
            Refresh();
        }

        /// <summary>
        /// The rows are rebuilt once, after all names have been appended.
        /// </summary>
        public void Add(List<string> NewImages)
        {
            for (int i = 0; i < NewImages.Count; i++)
            {
                MyImageList.Value.Add(new ImageListItem(NewImages[i]));
            }
            Reload();
            Refresh();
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

        void Reload()
        {
            ClearDrag();
            Clear();
            // Without a library the list is cleared and stays empty.
            if (MyLibrary != null)
            {
                NestItem Row;
                string Id = null;
                ILibraryItem LibraryObject;
                for (int i = 0; i < MyImageList.Count; i++)
                {
                    Id = MyImageList[i].Name;
                    // Each entry's name is looked up in the library, and the result becomes the
                    // row's object, which the drag handlers check for ILibraryItem.
                    LibraryObject = MyLibrary[Id];
                    Row = new NestItem(null, new LangText(Id));
                    Row.Id = Id;
                    Row.Object = LibraryObject;
                    Row.AllowDrag = true;
                    Row.AllowDrop = true;
                    Row.DragEnter += new VObjectDrag(NI_DragEnter);
                    Row.DragDrop += new VObjectDrag(NI_DragDrop);
                    Row.DragLeave += new VObject(NI_DragLeave);
                    Row.Menu = true;
                    Add(Row);
                    DragItems.Add(Row);
                }
            }
        }

        /// <summary>
        /// The Delete key on a focused row removes that entry and returns true to consume the key;
        /// other keys go to the base.
        /// </summary>
        public override bool ProcessCmdKey(ShortcutKey keyData)
        {
            if (Tools.ActiveControl is NestItem && keyData.IsDelete)
            {
                CurrentIndex = FindIndex((NestItem)Tools.ActiveControl);
                ImageList.Remove(CurrentIndex);
                GlobalChange.ChangeValue(ImageList, "Delete");
                Reload();
                Refresh();
                return true;
            }
            else
                return base.ProcessCmdKey(keyData);
        }

        void NI_DragLeave(object sender)
        {
            ((NestItem)sender).ShowDrop = false;
        }

        /// <summary>
        /// The target row gives To, and the dragged row, carried in the NamedObject's Spare, gives
        /// From. After the move the same library item is selected again.
        /// </summary>
        void NI_DragDrop(object sender, HCDragEvent drgevent)
        {
            ((NestItem)sender).ShowDrop = false;
            string[] Formats;
            Formats = drgevent.GetFormats();

            object Data = drgevent.GetData(Formats[0]);
            object DragObject = null;
            if (Data is NamedObject)
            {
                DragObject = ((NamedObject)Data).Object;
            }
            if (DragObject is ILibraryItem)
            {
                int To = FindIndex((NestItem)sender);
                int From = FindIndex((NestItem)((NamedObject)Data).Spare);
                if (From < 0)
                    return;
                ImageList.Move(From, To);
                GlobalChange.ChangeValue(ImageList, "Move");
                Reload();
                Refresh();
                Select(DragObject);
                OnResize();
            }
        }

        /// <summary>
        /// Accepts only drags that carry a library item and marks the target row for them.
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
            if (DragObject is ILibraryItem)
            {
                drgevent.Effect = DragDropEffects.Move;
                ((NestItem)sender).ShowDrop = true;
            }
        }
    }
}
