/*
 * Shows a Library as a tree of folder rows and item rows in a Nest, and turns menu, keyboard,
 * rename and drag actions into changes on that library. Reload rebuilds every row from the
 * library, and Refresh runs Reload then Arrange after each change. ShowMenu stores the clicked row
 * in CurrentNestItem, CurrentId and CurrentItem, and OnMenuPress and OnFolderMenuPress read those
 * fields later, so they act on whichever row opened the last menu. Changes mark LocalChange.Saved
 * false and are passed to the host through events such as OnEditProperties, OnDelete and
 * OnAddSprite, which this control raises but never handles.
 */
using System;
using System.Collections.Generic;

using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Core.Languages;
using Drarevex.Common;
using Drarevex.Common.Controls;

using Drarevex.Common.Animation;
using Animator = DalraNia;
using Common = Drarevex.Common;
using Core = Drarevex.Core;

namespace DalraNia.Controls
{
    /// <summary>
    /// Tree control over one Library. In timeline mode it lists only the items whose
    /// AllowInTimeline is true. Rows are rebuilt rather than patched, so a NestItem reference held
    /// across Refresh points at a discarded row. Reselect by the library object instead, as the
    /// Select(Item.Object, ...) calls here do.
    /// </summary>
    class LibraryViewer : Nest
    {
        /// <summary>
        /// Raised only by the AddToTimeline menu entry, with this control and the item's library
        /// name.
        /// </summary>
        public event VObjectString OnAddSprite;
        /// <summary>
        /// Raised with an item and its name when the selection, a rename, a duplicate or a
        /// conversion yields an item to show, and with (null, null) after an item is deleted.
        /// LibraryViewer_OnSelect does nothing at all, not even folder tracking, when no handler is
        /// attached.
        /// </summary>
        public event VObjectString OnEditProperties;
        /// <summary>
        /// Raised by the Edit menu entry with the current item and its name.
        /// </summary>
        public event VObjectString OnEdit;
        /// <summary>
        /// Raised with the item or folder object before RemoveFolder or Remove runs, while the
        /// object is still in the library.
        /// </summary>
        public event VObject OnDelete;
        /// <summary>
        /// Asked before an item is deleted. A false result skips the confirmation; a true result,
        /// or no handler at all, means the user is asked.
        /// </summary>
        public event BoolObject OnInUse;
        /// <summary>
        /// Set only through the Library property, which rebuilds the rows. Null leaves the tree
        /// empty.
        /// </summary>
        Library MyLibrary;
        /// <summary>
        /// CurrentItem, CurrentNestItem and CurrentId are set by ShowMenu and read by the menu
        /// handlers afterwards. CurrentItem keeps its value from the last item menu when a folder
        /// menu is opened.
        /// </summary>
        ILibraryItem CurrentItem;
        NestItem CurrentNestItem;
        string CurrentId;
        /// <summary>
        /// Name of the folder last selected or toggled, or the folder of the last selected item. It
        /// is null after every Reload and for items at the root.
        /// </summary>
        public string CurrentFolderName { get { return MyLastFolderName; } }
        /// <summary>
        /// MyMenu is the item menu and MyFolderMenu the folder menu. ShowMenu hides MyMenu entries
        /// by index, so the order in which the constructor adds them must stay fixed.
        /// </summary>
        PopupMenu MyMenu, MyFolderMenu;
        /// <summary>
        /// Move-to-folder submenu of MyMenu. Each Reload refills it with one entry per folder,
        /// whose id is the folder index as text.
        /// </summary>
        HCMenuItem MyFolderMenuItem;
        /// <summary>
        /// Folder rows that got drag handlers in the last Reload, kept so that ClearDrag can detach
        /// those handlers before the rows are replaced.
        /// </summary>
        List<NestItem> DragItems;
        /// <summary>
        /// When true, Allow filters items for timeline use. It is set once by the constructor.
        /// </summary>
        bool MyIsTimeline;
        string MyLastFolderName;
        /// <summary>
        /// Handles a folder being expanded or collapsed. The open state is copied into the
        /// LibraryFolder so the next Reload, which reads NewFolder.Open, restores it. The project
        /// is marked unsaved because that state is kept in the library. Rendering is off while the
        /// change is made.
        /// </summary>
        void LibraryViewer_OnOpenChanged(NestItem Item)
        {
            Rendering = false;
            MyLastFolderName = (string)Item.Text;
            ((LibraryFolder)Item.Object).Open = Item.Open;            
            LocalChange.Saved = false;
            Rendering = true;
        }
        /// <summary>
        /// Cleans a typed name and applies it. The returned string is the text the row keeps, so
        /// returning Item.Text rejects the rename. Characters from BadCharacters are dropped, not
        /// replaced: "a/b:c" becomes "abc". A name made only of such characters leaves NewName
        /// empty, which is rejected.
        /// </summary>
        string LibraryViewer_OnRenamed(NestItem Item, string Value)
        {
            if (string.IsNullOrEmpty(Value))
                return (string)Item.Text;
            string NewName = "";
            char[] BadCharacters = { '\\', '/', ':', '*', '?', '\"', '<', '>', '|' };
            char CurrentChar;
            bool Bad = false;
            // A counts characters scanned, not characters kept. For example, a 60-character input
            // with ten bad characters among its first 50 yields a 40-character name.
            for (int A = 0; A < Value.Length && A < 50; A++)
            {
                CurrentChar = Value[A];
                Bad = false;
                for (int B = 0; B < BadCharacters.Length; B++)
                    if (Value[A] == BadCharacters[B])
                    {
                        Bad = true;
                        break;
                    }
                if (!Bad) NewName += CurrentChar;
            }
            if (string.IsNullOrEmpty(NewName))
                return (string)Item.Text;
            // Folder rows are recognised by the "Folder" icon that Reload gives them.
            if (Item.Icon == "Folder")
            {
                // A false result from the library keeps the row's old text and records nothing.
                if (MyLibrary.RenameFolder((string)Item.Text, NewName))
                {
                    Item.Id = NewName;
                    // This method never changes Item.Text, so it still gives the old name for the
                    // undo entry, next to NewName.
                    LocalChange.Get(MyLibrary.Movie).Undo.RenameFolder(MyLibrary, (string)Item.Text, NewName);
                    LocalChange.Saved = false;
                    // The library panels and their Move to folder submenus name the folder, so
                    // they are built again, this folder staying selected.
                    NewChoice(Item.Object);
                    GlobalChange.ChangeItem("Library");
                    // When Sort reports a change of order, the rows are rebuilt and the renamed
                    // object is selected again, because the old row is discarded.
                    if (MyLibrary.Sort())
                    {
                        Refresh();
                        Select(Item.Object, false);
                    }
                    return NewName;
                }
                else return (string)Item.Text;                
            }
            else if (MyLibrary.RenameItem((string)Item.Text, NewName))
            {
                Item.Id = NewName;                
                LocalChange.Get(MyLibrary.Movie).Undo.RenameItem(MyLibrary, (string)Item.Text, NewName);
                LocalChange.Saved = false;
                // Unlike a folder rename, an item rename passes the new name to the properties
                // panel at once.
                if (OnEditProperties != null)
                    OnEditProperties(Item.Object, NewName);                
                if (MyLibrary.Sort())
                {
                    Refresh();
                    Select(Item.Object, false);
                }
                return NewName;
            }
            else return (string)Item.Text;
        }
        /// <summary>
        /// A right click opens the menu at the mouse position.
        /// </summary>
        void LibraryViewer_OnRightClick(NestItem Item, int X, int Y)
        {
            ShowMenu(Item, X, Y);
        }
        /// <summary>
        /// The keyboard menu request has no mouse position, so the menu opens at a fixed offset of
        /// 14, 16.
        /// </summary>
        void LibraryViewer_OnMenu(NestItem Item)
        {
            ShowMenu(Item, 14, 16);
        }
        /// <summary>
        /// Stores the row for the menu handlers and opens the matching menu. For items, entries are
        /// shown or hidden by index in the constructor's order: 0 AddToTimeline, 1 Edit, 3 Rename,
        /// 4 Reload, 5 Save, 6 ConvertToImage. Duplicate (2), MoveToFolder (7) and Delete (8) are
        /// always shown. Adding or reordering entries in the constructor shifts these indices.
        /// </summary>
        void ShowMenu(NestItem Item, int X, int Y)
        {
            CurrentNestItem = Item;
            CurrentId = Item.Id;
            if (Item.Icon == "Folder")
                Controls.HostForm.ShowPopup(MyFolderMenu, Item, new HCPoint(X, Y));
            else
            {
                CurrentItem = (ILibraryItem)Item.Object;
                MyMenu[0].Visible = CurrentItem.AllowInMovie;//AddToTimeline
                MyMenu[1].Visible = CurrentItem.AllowEdit;//Edit
                MyMenu[3].Visible = CurrentItem.AllowRename;//Rename
                MyMenu[4].Visible = CurrentItem.AllowReload;//Reload Image
                MyMenu[5].Visible = CurrentItem.AllowSave;//Save Image
                MyMenu[6].Visible = CurrentItem.AllowConvertToImage;//Convert to Image
                Controls.HostForm.ShowPopup(MyMenu, Item, new HCPoint(X, Y));
            }
        }
        /// <summary>
        /// Handles the folder menu and also the MoveToFolder submenu entries built by Reload.
        /// NewFolder, RemoveFromFolder and the numeric ids therefore act on CurrentItem, the item
        /// whose menu was opened. Delete and Rename act on CurrentNestItem, the folder row.
        /// </summary>
        void OnFolderMenuPress(object Sender, string NewId)
        {
            if (NewId == "Delete")
            {
                // A folder row with no children is deleted without asking. Only a folder that has
                // children shows the warning.
                DialogResult Result = DialogResult.Yes;
                if (CurrentNestItem.Count > 0)
                {
                    Result = MessageForm.Show(this, Lang.Get("LibraryDeleteWarning", CurrentId), Lang.Get("Delete"), "Delete", MessageBoxButtons.YesNo);//Delete warning
                }
                if (Result == DialogResult.Yes)
                {
                    if (OnDelete != null)
                        OnDelete(CurrentNestItem.Object);
                    MyLibrary.RemoveFolder(CurrentId);
                    Refresh();
                    GlobalChange.ChangeValue(MyLibrary, "Remove");
                    LocalChange.Saved = false;
                }
            }
            else if (NewId == "Rename")
            {
                if (CurrentNestItem != null)
                    CurrentNestItem.StartRename();
            }
            else if (NewId == "NewFolder")
            {
                // AddFolder creates the folder and picks its name. The current item then moves
                // into it, and the new folder is selected with true as the second argument.
                LibraryFolder NewFolder = MyLibrary.AddFolder();
                CurrentItem.Folder = NewFolder.Name;
                LocalChange.Saved = false;
                Refresh();
                Select(NewFolder, true);
            }
            else if (NewId == "RemoveFromFolder")
            {
                // A null folder places the item at the root on the next Reload.
                CurrentItem.Folder = null;
                LocalChange.Saved = false;
                Refresh();
            }
            else
            {
                // Any other id is a folder index written by Reload with A.ToString(), for example
                // "2" for the third folder. When GetFolder returns null, the item stays where it
                // is, but the tree is still rebuilt and the project marked unsaved.
                int Selected = Tools.ToInt(NewId);
                LibraryFolder TargetFolder = MyLibrary.GetFolder(Selected);
                if (TargetFolder != null)
                {
                    CurrentItem.Folder = TargetFolder.Name;
                    // Opening the target folder lets the reselected item be seen after the
                    // rebuild.
                    TargetFolder.Open = true;
                }
                LocalChange.Saved = false;
                Refresh();
                if (TargetFolder != null)
                    Select(CurrentItem, false);
            }
        }
        /// <summary>
        /// Runs an item menu entry on the CurrentItem and CurrentId stored by ShowMenu. Steps that
        /// rebuild rows turn the host form's Rendering off first and back on at the end.
        /// </summary>
        void OnMenuPress(object Sender, string NewId)
        {            
            HCForm Parent = Controls.HostForm;
            if (NewId == "ConvertToImage")
            {                
                // Shapes are rendered at the size chosen in ConvertToImageForm. Nothing happens if
                // the dialog is not confirmed.
                if (CurrentItem is Shape)
                {
                    Animator.Forms.ConvertToImageForm ConvertForm = Animator.Forms.ConvertToImageForm.Create();
                    if (ConvertForm.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        Parent.Rendering = false;                        
                        // The new bitmap joins the source item's folder. AddItem returns the name
                        // the library gave it, and that name goes to the properties panel.
                        BitmapItem NewImage = new BitmapItem(Common.Utilities.PNGRender.ShapeImage((Shape)CurrentItem, ConvertForm.NewWidth, ConvertForm.NewHeight));
                        if (NewImage != null)
                            NewImage.Folder = CurrentItem.Folder;
                        string NewName = MyLibrary.AddItem(NewImage);                        
                        Refresh();
                        LocalChange.Saved = false;
                        if (OnEditProperties != null)
                            OnEditProperties(NewImage, NewName);
                        Select(NewImage, false);
                        Parent.Rendering = true;
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.Drawing)
                {
                    Parent.Rendering = false;
                    HCImage Render = Common.Utilities.PNGRender.Drawing(Library, (Drawing)CurrentItem, ((Shapes)(Drawing)CurrentItem).AllBounds.Size);
                    BitmapItem NewImage = new BitmapItem(Render);
                    if (NewImage != null)
                        NewImage.Folder = CurrentItem.Folder;
                    string NewName = MyLibrary.AddItem(NewImage);                    
                    Refresh();
                    LocalChange.Saved = false;
                    if (OnEditProperties != null)
                        OnEditProperties(NewImage, NewName);
                    Select(NewImage, false);
                    Parent.Rendering = true;
                }
            }
            else if (NewId == "Reload")
            {
                // Reload reads each item again from its Source path and gives the data back to the
                // library together with the item's current name from GetName. Each branch reads
                // the folder before the call and puts it on the returned item, so the item stays
                // in its folder.
                if (CurrentItem.Type == LibraryItemTypes.Image)
                {
                    BitmapItem TempImageItem = (BitmapItem)CurrentItem;
                    try
                    {
                        string TempFolder = TempImageItem.Folder;
                        HCImage NewImage = new HCImage(TempImageItem.Source);
                        TempImageItem = Library.AddImage(Library.GetName(TempImageItem), NewImage, TempImageItem.Source);
                        if (TempImageItem != null)
                            TempImageItem.Folder = TempFolder;
                    }
                    catch (Exception Ex)
                    {
                        // If the read or the Add call throws, TempImageItem still refers to the
                        // original item. After the message, the tree is still rebuilt and the
                        // original item is reselected.
                        MessageForm.Show(this, Lang.Get("ErrorImage") + "\r\n\r\n" + Ex.Message, Lang.Get("Image"), "Image");//Image error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempImageItem != null)
                        Select(TempImageItem, false);                    
                    LocalChange.Saved = false;
                    Invalidate();
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.GIF)
                {
                    // GIF and cursor files are reloaded as raw bytes, whereas images are first
                    // decoded into an HCImage.
                    GIFItem TempImageItem = (GIFItem)CurrentItem;
                    try
                    {
                        string TempFolder = TempImageItem.Folder;
                        byte[] NewImage = Core.HCIO.LoadBytes(TempImageItem.Source);
                        TempImageItem = Library.AddGIF(Library.GetName(TempImageItem), NewImage, TempImageItem.Source);
                        if (TempImageItem != null)
                            TempImageItem.Folder = TempFolder;
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorImage") + "\r\n\r\n" + Ex.Message, Lang.Get("Image"), "Image");//Image error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempImageItem != null)
                        Select(TempImageItem, false);                    
                    LocalChange.Saved = false;
                    Invalidate();
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.Cursor)
                {
                    CursorItem TempImageItem = (CursorItem)CurrentItem;
                    try
                    {
                        string TempFolder = TempImageItem.Folder;
                        byte[] NewImage = Core.HCIO.LoadBytes(TempImageItem.Source);
                        TempImageItem = Library.AddCursor(Library.GetName(TempImageItem), NewImage, TempImageItem.Source);
                        if (TempImageItem != null)
                            TempImageItem.Folder = TempFolder;
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorImage") + "\r\n\r\n" + Ex.Message, Lang.Get("Image"), "Image");//Image error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempImageItem != null)
                        Select(TempImageItem, false);                    
                    LocalChange.Saved = false;
                    Invalidate();
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.Script)
                {
                    // Scripts, style sheets and XML are reloaded as text with Core.HCIO.Load and
                    // keep their LinkFile value.
                    ScriptFile TempImageItem = (ScriptFile)CurrentItem;
                    try
                    {
                        string TempFolder = TempImageItem.Folder;
                        TempImageItem = Library.AddScriptFile(Library.GetName(TempImageItem), Core.HCIO.Load(TempImageItem.Source), TempImageItem.LinkFile, TempImageItem.Source);
                        if (TempImageItem != null)
                            TempImageItem.Folder = TempFolder;
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorFile") + "\r\n\r\n" + Ex.Message, Lang.Get("Script"), "Script");//Script error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempImageItem != null)
                        Select(TempImageItem, false);                    
                    LocalChange.Saved = false;
                    Invalidate();
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.CSS)
                {
                    CSSFile TempImageItem = (CSSFile)CurrentItem;
                    try
                    {
                        string TempFolder = TempImageItem.Folder;
                        TempImageItem = Library.AddCSSFile(Library.GetName(TempImageItem), Core.HCIO.Load(TempImageItem.Source), TempImageItem.LinkFile, TempImageItem.Source);
                        if (TempImageItem != null)
                            TempImageItem.Folder = TempFolder;                    
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorFile") + "\r\n\r\n" + Ex.Message, Lang.Get("CSS"), "CSSFile");//CSS error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempImageItem != null)
                        Select(TempImageItem, false);                    
                    LocalChange.Saved = false;
                    Invalidate();
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.XML)
                {
                    XMLFile TempImageItem = (XMLFile)CurrentItem;
                    try
                    {
                        string TempFolder = TempImageItem.Folder;
                        TempImageItem = Library.AddXMLFile(Library.GetName(TempImageItem), Core.HCIO.Load(TempImageItem.Source), TempImageItem.LinkFile, TempImageItem.Source);
                        if (TempImageItem != null)
                            TempImageItem.Folder = TempFolder;                    
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorFile") + "\r\n\r\n" + Ex.Message, Lang.Get("XML"), "XMLFile");//XML error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempImageItem != null)
                        Select(TempImageItem, false);
                    LocalChange.Saved = false;
                    Invalidate();
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.Sound)
                {
                    // A .wav source is first converted to Temp.mp3 in the system temp folder, and
                    // those bytes are stored, so the library holds MP3 data whatever the source
                    // format. The Source path passed on is still the .wav file. The name is
                    // lower-cased before the check, so .WAV matches too.
                    SoundItem TempSoundItem = (SoundItem)CurrentItem;
                    try
                    {
                        string TempFolder = TempSoundItem.Folder;
                        string FileName = TempSoundItem.Source;
                        if (Tools.StringToLower(FileName).EndsWith(".wav"))
                        {
                            FileName = SystemInformation.TempFolder + System.IO.Path.DirectorySeparatorChar + "Temp.mp3";
                            Common.Utilities.Lame.WavToMp3(TempSoundItem.Source, FileName);
                        }
                        TempSoundItem = Library.AddSound(Library.GetName(TempSoundItem), Core.HCIO.LoadBytes(FileName), TempSoundItem.Source);
                        if (TempSoundItem != null)
                            TempSoundItem.Folder = TempFolder;
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorSound") + "\r\n\r\n" + Ex.Message, Lang.Get("Sound"), "Sound");//Sound error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempSoundItem != null)
                        Select(TempSoundItem, true);
                    LocalChange.Saved = false;                    
                    Parent.Rendering = true;
                }
                else if (CurrentItem.Type == LibraryItemTypes.OggSound)
                {
                    // Ogg files are stored as read, without conversion.
                    OggItem TempSoundItem = (OggItem)CurrentItem;
                    try
                    {
                        string TempFolder = TempSoundItem.Folder;
                        TempSoundItem = Library.AddOgg(Library.GetName(TempSoundItem), Core.HCIO.LoadBytes(TempSoundItem.Source), TempSoundItem.Source);
                        if (TempSoundItem != null)
                            TempSoundItem.Folder = TempFolder;
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorSound") + "\r\n\r\n" + Ex.Message, Lang.Get("Sound"), "Sound");//Sound error
                    }
                    Parent.Rendering = false;
                    Refresh();
                    if (TempSoundItem != null)
                        Select(TempSoundItem, true);
                    LocalChange.Saved = false;
                    Parent.Rendering = true;
                }
            }
            else if (NewId == "Save")
            {
                // Every export starts in the last folder used, if that folder still exists. The
                // existence check sits in an empty try/catch, so an unusable setting only loses
                // the starting folder. After a confirmed save, the chosen folder is stored back.
                string DefaultDir = SoftwareSettings.GetString("LastSaveDir");
                if (CurrentItem.Type == LibraryItemTypes.Image)
                {
                    // Images are written with HCImage.Save to the chosen path. The dialog offers
                    // only .png.
                    HCImage Render = (HCImage)CurrentItem.Value;
                    if (Render != null)
                    {
                        SaveFileDialog SaveDialog = new SaveFileDialog();
                        SaveDialog.Filter = "Image (*.png)|*.png;";
                        SaveDialog.FilterIndex = 1;
                        try
                        {
                            if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                        }
                        catch { }
                        SaveDialog.FileName = CurrentId + ".png";
                        DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                        if (Result == DialogResult.OK)
                        {
                            SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                            SoftwareSettings.Save();
                            Render.Save(SaveDialog.FileName);                            
                        }
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.GIF)
                {
                    if (CurrentItem.Value != null)
                    {
                        SaveFileDialog SaveDialog = new SaveFileDialog();
                        SaveDialog.Filter = "GIF (*.gif)|*.gif;";
                        SaveDialog.FilterIndex = 1;
                        try
                        {
                            if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                        }
                        catch { }
                        SaveDialog.FileName = CurrentId + ".gif";
                        DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                        if (Result == DialogResult.OK)
                        {
                            SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                            SoftwareSettings.Save();
                            // The stored GIF bytes are copied from position 0 in 1024-byte blocks
                            // until Read returns 0, and the last pass writes zero bytes. Position
                            // is reset because any earlier read leaves the stream further on, and
                            // the copy would then start mid-file.
                            GIFItem TempItem = (GIFItem)CurrentItem;
                            int Read = 0;
                            System.IO.FileStream Writer = Core.HCIO.FileOpenWrite(SaveDialog.FileName);
                            byte[] Buffer = new byte[1024];
                            TempItem.Data.Position = 0;
                            do
                            {
                                Read = TempItem.Data.Read(Buffer, 0, 1024);
                                Writer.Write(Buffer, 0, Read);
                            } while (Read > 0);
                            Writer.Close();                             
                        }
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.Cursor)
                {
                    SaveFileDialog SaveDialog = new SaveFileDialog();
                    SaveDialog.Filter = "Cursor (*.cur)|*.cur;";
                    SaveDialog.FilterIndex = 1;
                    try
                    {
                        if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                    }
                    catch { }
                    SaveDialog.FileName = CurrentId + ".cur";
                    DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);

                    if (Result == DialogResult.OK)
                    {
                        SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                        SoftwareSettings.Save();
                        // Same block copy as for GIFs, applied to the cursor's stored bytes.
                        CursorItem TempItem = (CursorItem)CurrentItem;
                        int Read = 0;
                        System.IO.FileStream Writer = Core.HCIO.FileOpenWrite(SaveDialog.FileName);
                        byte[] Buffer = new byte[1024];
                        TempItem.Data.Position = 0;
                        do
                        {
                            Read = TempItem.Data.Read(Buffer, 0, 1024);
                            Writer.Write(Buffer, 0, Read);
                        } while (Read > 0);
                        Writer.Close();
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.Script)
                {
                    // Scripts, CSS and XML are saved as the text held in their Value objects.
                    Common.CustomValues.Script TempScript = (Common.CustomValues.Script)CurrentItem.Value;
                    SaveFileDialog SaveDialog = new SaveFileDialog();
                    SaveDialog.Filter = "JavaScript (*.js)|*.js;";
                    SaveDialog.FilterIndex = 1;
                    try
                    {
                        if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                    }
                    catch { }
                    SaveDialog.FileName = CurrentId + ".js";
                    DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                    if (Result == DialogResult.OK)
                    {
                        SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                        SoftwareSettings.Save();                        
                        HCIO.Save(SaveDialog.FileName, TempScript.Value);
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.CSS)
                {
                    Common.CustomValues.CSS TempCSSFile = (Common.CustomValues.CSS)CurrentItem.Value;
                    SaveFileDialog SaveDialog = new SaveFileDialog();
                    SaveDialog.Filter = "CSS (*.css)|*.css;";
                    SaveDialog.FilterIndex = 1;
                    try
                    {
                        if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                    }
                    catch { }
                    SaveDialog.FileName = CurrentId + ".css";
                    DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                    if (Result == DialogResult.OK)
                    {
                        SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                        SoftwareSettings.Save();                        
                        HCIO.Save(SaveDialog.FileName, TempCSSFile.Value);
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.XML)
                {
                    Common.CustomValues.XMLSource TempXML = (Common.CustomValues.XMLSource)CurrentItem.Value;
                    SaveFileDialog SaveDialog = new SaveFileDialog();
                    SaveDialog.Filter = "XML (*.xml)|*.xml;";
                    SaveDialog.FilterIndex = 1;
                    try
                    {
                        if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                    }
                    catch { }
                    SaveDialog.FileName = CurrentId + ".xml";
                    DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                    if (Result == DialogResult.OK)
                    {
                        SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                        SoftwareSettings.Save();
                        HCIO.Save(SaveDialog.FileName, TempXML.Value);
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.Drawing)
                {
                    Drawing TempDrawing = (Drawing)CurrentItem;
                    if (TempDrawing != null)
                    {
                        SaveFileDialog SaveDialog = new SaveFileDialog();
                        SaveDialog.Filter = "Drawing (*.hdrw)|*.hdrw;|SVG (*.svg)|*.svg;";
                        // The filter index remembers the last drawing format: 1 for .hdrw, 2 for
                        // .svg. After saving, it is set from the chosen file's ending, so any name
                        // not ending in "hdrw" records 2.
                        SaveDialog.FilterIndex = SoftwareSettings.GetInteger("DefaultDrawingExt", 1);
                        try
                        {
                            if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                        }
                        catch { }
                        SaveDialog.FileName = CurrentId + SaveDialog.DefaultExt;
                        DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);                        
                        if (Result == DialogResult.OK)
                        {
                            if (Tools.StringToLower(SaveDialog.FileName).EndsWith("hdrw"))
                                SoftwareSettings.SetInteger("DefaultDrawingExt", 1);
                            else SoftwareSettings.SetInteger("DefaultDrawingExt", 2);
                            SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                            SoftwareSettings.Save();
                            TempDrawing.Save(SaveDialog.FileName);                            
                        }
                    }
                }
                else if (CurrentItem.Type == LibraryItemTypes.OggSound)
                {
                    // Ogg data is written exactly as stored. Here the folder is remembered only
                    // after the write succeeds.
                    byte[] Data = (byte[])CurrentItem.Value;
                    if (Data != null)
                    {
                        SaveFileDialog SaveDialog = new SaveFileDialog();
                        SaveDialog.Filter = "Ogg Files (*.ogg)|*.ogg;";
                        try
                        {
                            if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                        }
                        catch { }
                        SaveDialog.FileName = CurrentId + SaveDialog.DefaultExt;
                        DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                        if (Result == DialogResult.OK)
                        {
                            HCIO.SaveBytes(SaveDialog.FileName, Data);
                            SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                            SoftwareSettings.Save();
                        }
                    }
                }
                else
                {
                    // Every remaining type is handled as sound held as a byte array.
                    // DefaultSoundExt records 1 for .mp3 and 2 for .wav, updated from the chosen
                    // ending.
                    byte[] Data = (byte[])CurrentItem.Value;
                    if (Data != null)
                    {
                        SaveFileDialog SaveDialog = new SaveFileDialog();
                        SaveDialog.Filter = "Mp3 Files (*.mp3)|*.mp3;|Wav Files (*.wav)|*.wav;";
                        SaveDialog.FilterIndex = SoftwareSettings.GetInteger("DefaultSoundExt", 1);
                        try
                        {
                            if (System.IO.Directory.Exists(DefaultDir)) SaveDialog.InitialDirectory = DefaultDir;
                        }
                        catch { }
                        SaveDialog.FileName = CurrentId + SaveDialog.DefaultExt;
                        DialogResult Result = SaveDialog.ShowDialog(Controls.HostForm);
                        if (Result == DialogResult.OK)
                        {
                            // For .wav, the stored MP3 bytes go to Temp.mp3 in the temp folder,
                            // and Lame converts that file to the chosen path. Otherwise the bytes
                            // are written unchanged.
                            if (Tools.StringToLower(SaveDialog.FileName).EndsWith(".wav"))
                            {
                                SoftwareSettings.SetInteger("DefaultSoundExt", 2);
                                string Folder = SystemInformation.TempFolder + System.IO.Path.DirectorySeparatorChar + "Temp.mp3";
                                HCIO.SaveBytes(Folder, Data);
                                Common.Utilities.Lame.MP3ToWav(Folder, SaveDialog.FileName);
                            }
                            else
                            {
                                SoftwareSettings.SetInteger("DefaultSoundExt", 1);
                                HCIO.SaveBytes(SaveDialog.FileName, Data);
                            }
                            SoftwareSettings.SetString("LastSaveDir", System.IO.Path.GetDirectoryName(SaveDialog.FileName));
                            SoftwareSettings.Save();
                        }
                    }
                }
            }
            else if (NewId == "Delete")
            {
                // OnInUse decides whether to ask. If a handler reports the item unused, it is
                // deleted at once; otherwise the warning shows and only Yes continues.
                DialogResult Result;
                if (OnInUse == null || OnInUse(CurrentItem))
                    Result = MessageForm.Show(this, Lang.Get("LibraryDeleteWarning", CurrentId), Lang.Get("Delete"), "Delete", MessageBoxButtons.YesNo);//Delete warning
                else Result = DialogResult.Yes;
                if (Result == DialogResult.Yes)
                {
                    Parent.Rendering = false;
                    if (OnDelete != null)
                        OnDelete(CurrentItem);
                    MyLibrary.Remove(CurrentId);
                    // Calling OnEditProperties with (null, null) stops the properties panel from
                    // showing the deleted item.
                    if (OnEditProperties != null)
                        OnEditProperties(null, null);
                    Refresh();
                    GlobalChange.ChangeValue(MyLibrary, "Remove");
                    LocalChange.Saved = false;
                    Parent.Rendering = true;
                }
            }
            else if (NewId == "AddToTimeline")
            {
                // The host receives this control and the item's name, not the item itself.
                if (OnAddSprite != null)
                    OnAddSprite(this, CurrentId);
            }
            else if (NewId == "Rename")
            {
                // Rename only starts editing on the row. LibraryViewer_OnRenamed applies the
                // result.
                if (CurrentNestItem != null)
                    CurrentNestItem.StartRename();
            }
            else if (NewId == "Duplicate")
            {
                // Asks the item for a copy, lets AddItem choose the copy's name, then selects it.
                // The second argument to Select is true only for items that allow renaming.
                Parent.Rendering = false;
                ILibraryItem TempItem = CurrentItem.Duplicate();
                string NewName = MyLibrary.AddItem(TempItem);
                Refresh();
                LocalChange.Saved = false;
                if (OnEditProperties != null)
                    OnEditProperties(TempItem, NewName);
                Select(TempItem, TempItem.AllowRename);                
                Parent.Rendering = true;
            }
            else if (NewId == "Edit")
            {
                if (OnEdit != null)
                    OnEdit(CurrentItem, CurrentId);                
            }
        }        
        /// <summary>
        /// Rebuilds all rows from the library and lays them out. Every change in this control calls
        /// it, so no row object survives a change.
        /// </summary>
        public override void Refresh()
        {
            Reload();
            Arrange();
        }
        /// <summary>
        /// Tracks the folder for CurrentFolderName and reports the selected item. It is bound to
        /// both focus and click, so keyboard moves count too. A folder row only updates the folder
        /// name. A row with no object sets a null folder but is still passed on.
        /// </summary>
        void LibraryViewer_OnSelect(NestItem Item)
        {
            if (OnEditProperties != null)
            {
                if (Item.Icon == "Folder")
                {
                    MyLastFolderName = (string)Item.Text;                    
                    return;
                }
                else
                {
                    ILibraryItem TempItem = (ILibraryItem)Item.Object;
                    if (TempItem == null)
                        MyLastFolderName = null;
                    else MyLastFolderName = TempItem.Folder;
                }
                OnEditProperties(Item.Object, Item.Id);
            }
        }
        /// <summary>
        /// Detaches the handlers that Reload put on the previous folder rows and empties the list,
        /// so replaced rows keep no handlers and the list does not grow with each rebuild.
        /// </summary>
        void ClearDrag()
        {
            for (int A = 0; A < DragItems.Count; A++)
            {
                DragItems[A].DragEnter -= new VObjectDrag(NI_DragEnter);
                DragItems[A].DragDrop -= new VObjectDrag(NI_DragDrop);
                DragItems[A].DragLeave -= new VObject(NI_DragLeave);
            }
            DragItems.Clear();
        }
        /// <summary>
        /// Outside timeline mode every item is listed. In timeline mode only items whose
        /// AllowInTimeline is true are listed.
        /// </summary>
        bool Allow(ILibraryItem Item)
        {
            if (!MyIsTimeline)
                return true;
            else
            {
                return Item.AllowInTimeline;
            }
        }
        /// <summary>
        /// Rebuilds the tree in this order: clear rows and drag handlers, refill the move-to-folder
        /// submenu, add each folder row with its items, then place at the root any item that has no
        /// folder or names an unknown one.
        /// </summary>
        void Reload()
        {            
            MyLastFolderName = null;
            ClearDrag();
            Clear();
            if (MyLibrary != null)
            {
                NestItem ItemChild;
                LibraryFolder NewFolder = null;
                // The submenu starts with NewFolder and RemoveFromFolder, and the loop below adds
                // one entry per folder.
                MyFolderMenuItem.Clear();
                MyFolderMenuItem.AddItem(new HCMenuItem("~NewFolder", "NewFolder", "AddFolder", new VObjectString(OnFolderMenuPress)));
                MyFolderMenuItem.AddItem(new HCMenuItem("~RemoveFromFolder", "RemoveFromFolder", "RemoveFolder", new VObjectString(OnFolderMenuPress)));
                // Maps folder names to their rows. Dictionary.Add throws ArgumentException if two
                // folders share a name, so Reload finishes only when folder names are unique.
                Dictionary<string, NestItem> FolderItems = new Dictionary<string, NestItem>();
                for (int A = 0; A < MyLibrary.FolderCount; A++)
                {
                    NewFolder = MyLibrary.GetFolder(A);                    
                    ItemChild = new NestItem("Folder", new LangText(NewFolder.Name));
                    ItemChild.Menu = true;
                    ItemChild.Open = NewFolder.Open;
                    // The row's Id is the folder name. NI_DragDrop copies it into a dropped item's
                    // Folder.
                    ItemChild.Id = NewFolder.Name;
                    ItemChild.Object = NewFolder;
                    ItemChild.AllowedKeyTypes = KeyControlTypes.ArrowKeys | KeyControlTypes.Delete;
                    ItemChild.AllowDrop = true;
                    ItemChild.DragEnter += new VObjectDrag(NI_DragEnter);
                    ItemChild.DragDrop += new VObjectDrag(NI_DragDrop);
                    ItemChild.DragLeave += new VObject(NI_DragLeave);
                    DragItems.Add(ItemChild);
                    Add(ItemChild);
                    FolderItems.Add(NewFolder.Name, ItemChild);
                    // The entry id is the folder index, not its name. OnFolderMenuPress turns it
                    // back into a folder with GetFolder.
                    MyFolderMenuItem.AddItem(new HCMenuItem(NewFolder.Name, A.ToString(), "Folder", new VObjectString(OnFolderMenuPress)));
                    ILibraryItem CurrentItem;
                    string Id = null;
                    // Every library item is scanned once per folder, so the work grows with the
                    // number of folders times the number of items.
                    for (int B = 0; B < MyLibrary.Count; B++)
                    {
                        // MyLibrary[B] gives the name at index B, and MyLibrary[Id] gives the item
                        // with that name.
                        Id = MyLibrary[B];
                        CurrentItem = MyLibrary[Id];
                        if (CurrentItem.Folder == NewFolder.Name && Allow(CurrentItem))
                        {
                            // Items that cannot be renamed get a row without text.
                            if (!CurrentItem.AllowRename)
                                ItemChild = new NestItem(null);
                            else
                            {
                                ItemChild = new NestItem(null, new LangText(Id));
                                if (CurrentItem is Common.CustomValues.IEditableObject)
                                {
                                    // For a ratio other than 1, RenameAdjust becomes
                                    // NestItemHeight times (Ratio - 1), truncated to an int. With
                                    // a height of 20, a ratio of 1.5 gives 10 and a ratio of 0.5
                                    // gives -10.
                                    double Ratio = ((Common.CustomValues.IEditableObject)CurrentItem).GetEditorImageRatio();
                                    if (Ratio != 1)
                                        ItemChild.RenameAdjust = (int)(Core.Utilities.Art.NestItemHeight  * (Ratio - 1));
                                }
                            }
                            ItemChild.Id = Id;
                            ItemChild.AllowedKeyTypes = KeyControlTypes.ArrowKeys | KeyControlTypes.Delete | KeyControlTypes.Enter;
                            ItemChild.Menu = true;
                            ItemChild.AllowDrag = true;
                            if (CurrentItem.ContainsImages) ItemChild.State = MyLibrary;
                            ItemChild.Object = CurrentItem;
                            Add(FolderItems[CurrentItem.Folder], ItemChild);
                        }
                    }
                }
                // Second pass: an item goes to the root when its Folder is empty or names no
                // folder in FolderItems, so items whose folder is gone still appear.
                for (int A = 0; A < MyLibrary.Count; A++)
                {
                    string Id = MyLibrary[A];
                    ILibraryItem CurrentItem = MyLibrary[Id];
                    if (string.IsNullOrEmpty(CurrentItem.Folder) || !FolderItems.ContainsKey(CurrentItem.Folder))
                    {
                        if (Allow(CurrentItem))
                        {
                            if (!CurrentItem.AllowRename)
                                ItemChild = new NestItem(null);
                            else
                            {
                                ItemChild = new NestItem(null, new LangText(Id));
                                if (CurrentItem is Common.CustomValues.IEditableObject)
                                {
                                    double Ratio = ((Common.CustomValues.IEditableObject)CurrentItem).GetEditorImageRatio();
                                    if (Ratio != 1)
                                        ItemChild.RenameAdjust = (int)(Core.Utilities.Art.NestItemHeight * (Ratio - 1));
                                }
                            }                            
                            ItemChild.Id = Id;
                            ItemChild.Menu = true;
                            ItemChild.AllowedKeyTypes = KeyControlTypes.ArrowKeys | KeyControlTypes.Delete | KeyControlTypes.Enter;
                            ItemChild.AllowDrag = true;                            
                            if (CurrentItem.ContainsImages) ItemChild.State = MyLibrary;
                            ItemChild.Object = CurrentItem;
                            if (!string.IsNullOrEmpty(CurrentItem.Folder) && FolderItems.ContainsKey(CurrentItem.Folder))
                                Add(FolderItems[CurrentItem.Folder], ItemChild);
                            else Add(ItemChild);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the drop highlight when a drag leaves a folder row.
        /// </summary>
        void NI_DragLeave(object sender)
        {
            ((NestItem)sender).ShowDrop = false;
        }

        /// <summary>
        /// Moves a dragged library item into the folder row it was dropped on by setting the item's
        /// Folder to the row's Id, then rebuilds. Only data in the first offered format is read,
        /// and only a NamedObject wrapping an ILibraryItem is accepted; anything else is ignored.
        /// </summary>
        void NI_DragDrop(object sender, HCDragEvent drgevent)
        {
            ((NestItem)sender).ShowDrop = false;
            string[] Formats = drgevent.GetFormats();
            object Data = drgevent.GetData(Formats[0]);
            object Data2 = null;
            if (Data is Common.CustomValues.NamedObject)
                Data2 = ((Common.CustomValues.NamedObject)Data).Object;
            if (Data2 is ILibraryItem)
            {
                Rendering = false;                
                ((ILibraryItem)Data2).Folder = ((NestItem)sender).Id;
                Reload();
                Refresh();
                // The moved item is selected only if its target folder is open. In a closed folder
                // it stays unselected.
                for (int A = 0; A < MyLibrary.FolderCount; A++)
                {
                    if (MyLibrary.GetFolder(A).Open && MyLibrary.GetFolder(A).Name == ((NestItem)sender).Id)
                    {
                        Select((ILibraryItem)Data2, false);
                    }
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Marks the drag as a move and highlights the folder only for the NamedObject-wrapped
        /// library items that NI_DragDrop accepts. Other data gets no effect set.
        /// </summary>
        void NI_DragEnter(object sender, HCDragEvent drgevent)
        {
            string[] Formats = drgevent.GetFormats();
            object Data = drgevent.GetData(Formats[0]);
            object Data2 = null;
            if (Data is Common.CustomValues.NamedObject)
                Data2 = ((Common.CustomValues.NamedObject)Data).Object;
            if (Data2 is ILibraryItem)
            {
                drgevent.Effect = DragDropEffects.Move;                
                ((NestItem)sender).ShowDrop = true;
            }
        }
        /// <summary>
        /// Setting the same library again does nothing. A different library rebuilds the tree at
        /// once.
        /// </summary>
        public Library Library
        {
            get { return MyLibrary; }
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
        /// <summary>
        /// Runs an entry for a given row without going through ShowMenu, so it acts on Item rather
        /// than on CurrentItem. It returns true for Rename and Delete, and false for Duplicate and
        /// unknown ids, although it does perform Duplicate.
        /// </summary>
        public override bool RunMenuId(NestItem Item, string Value)
        {
            if (Value == "Duplicate")
            {
                ILibraryItem TempItem = ((ILibraryItem)Item.Object).Duplicate();
                string NewName = MyLibrary.AddItem(TempItem);
                Refresh();
                Select(TempItem, false);
                LocalChange.Saved = false;
                if (OnEditProperties != null)
                    OnEditProperties(TempItem, NewName);
                return false;
            }
            else if (Value == "Rename")
            {
                Item.StartRename();
                return true;
            }
            else if (Value == "Delete")
            {
                DialogResult Result = DialogResult.Yes;
                // Folder delete follows OnFolderMenuPress: only a folder with children asks first.
                if (Item.Icon == "Folder")
                {
                    if (Item.Count > 0)
                        Result = MessageForm.Show(this, Lang.Get("LibraryDeleteWarning", Item.Id), Lang.Get("Delete"), "Delete", MessageBoxButtons.YesNo);//Delete warning
                    if (Result == DialogResult.Yes)
                    {
                        if (OnDelete != null)
                            OnDelete(Item.Object);
                        MyLibrary.RemoveFolder(Item.Id);
                        Refresh();
                        GlobalChange.ChangeValue(MyLibrary, "Remove");
                        LocalChange.Saved = false;
                    }
                }
                else
                {
                    // Item delete follows OnMenuPress: OnInUse decides whether to ask.
                    if (OnInUse == null || OnInUse(Item.Object))
                        Result = MessageForm.Show(this, Lang.Get("LibraryDeleteWarning", Item.Id), Lang.Get("Delete"), "Delete", MessageBoxButtons.YesNo);//Delete warning
                    else Result = DialogResult.Yes;
                    if (Result == DialogResult.Yes)
                    {
                        if (OnDelete != null)
                            OnDelete(Item.Object);
                        MyLibrary.Remove(Item.Id);
                        if (OnEditProperties != null)
                            OnEditProperties(null, null);
                        Refresh();
                        GlobalChange.ChangeValue(MyLibrary, "Remove");
                        LocalChange.Saved = false;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds both menus and subscribes to the row events. NewIsTimeline fixes whether Allow
        /// filters items.
        /// </summary>
        public LibraryViewer(bool NewIsTimeline):base()
        {
            MyMenu = new PopupMenu();
            MyFolderMenu = new PopupMenu();
            DragItems = new List<NestItem>();
            MyIsTimeline = NewIsTimeline;
            // Focus and click both go to LibraryViewer_OnSelect, so a selection made by keyboard
            // updates the properties panel just as a click does.
            OnFocusItem += new VNestItem(LibraryViewer_OnSelect);
            OnClickItem += new VNestItem(LibraryViewer_OnSelect);
            OnMenu += new VNestItem(LibraryViewer_OnMenu);
            OnRightClick += new VNestItemXY(LibraryViewer_OnRightClick);            
            OnRenamed += new StringNestItemString(LibraryViewer_OnRenamed);
            OnOpenChanged += new VNestItem(LibraryViewer_OnOpenChanged);            
            //Library
            MyMenu.AddItem(new HCMenuItem("~AddToTimeline", "AddToTimeline", "Frame", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~Edit", "Edit", "Edit", new VObjectString(OnMenuPress)));
            // Ctrl+D duplicates, F2 or Ctrl+R renames, and Delete or Backspace deletes.
            MyMenu.AddItem(new HCMenuItem("~Duplicate", "Duplicate", "Copy", new VObjectString(OnMenuPress), new ShortcutKey(Keys.Control, Keys.D)));
            MyMenu.AddItem(new HCMenuItem("~Rename", "Rename", "InputText", new VObjectString(OnMenuPress), new ShortcutKey(Keys.F2), new ShortcutKey(Keys.Control, Keys.R)));
            MyMenu.AddItem(new HCMenuItem("~Reload", "Reload", "Redo", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~Save", "Save", "Save", new VObjectString(OnMenuPress)));
            MyMenu.AddItem(new HCMenuItem("~ConvertToImage", "ConvertToImage", "Image", new VObjectString(OnMenuPress)));
            // The MoveToFolder submenu starts empty here and is refilled by each Reload. Its
            // entries go to OnFolderMenuPress, while MoveToFolder itself goes to OnMenuPress,
            // which has no branch for it.
            MyFolderMenuItem = new HCMenuItem("~MoveToFolder", "MoveToFolder", "AddFolder", new VObjectString(OnMenuPress));
            MyMenu.AddItem(MyFolderMenuItem);
            MyMenu.AddItem(new HCMenuItem("~Delete", "Delete", "Delete", new VObjectString(OnMenuPress), new ShortcutKey(Keys.Delete), new ShortcutKey(Keys.Back)));
            //Folder
            MyFolderMenu.AddItem(new HCMenuItem("~Rename", "Rename", "InputText", new VObjectString(OnFolderMenuPress), new ShortcutKey(Keys.F2), new ShortcutKey(Keys.Control, Keys.R)));
            // The folder menu holds only Rename and Delete. New folders and moves come from the
            // item menu's submenu.
            MyFolderMenu.AddItem(new HCMenuItem("~Delete", "Delete", "Delete", new VObjectString(OnFolderMenuPress), new ShortcutKey(Keys.Delete), new ShortcutKey(Keys.Back)));
        }
    }
}
