/*
 * Draws one timeline row for a layer and turns mouse, keyboard, menu and drag-and-drop input into
 * edits on the current scene. Most edits follow the same order: turn host rendering off, record an
 * undo step, change the scene or layer, update the shared selection in LocalChange, and turn
 * rendering back on. The menu ids, the keyboard shortcuts in RunShortcut and the drag handlers all
 * work on the layer selected in LocalChange, which is set to this row's layer whenever the row is
 * clicked. Copy, paste and library drops are passed to the owner through events, and the owner
 * does the actual inserting.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Controls;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;

#endregion

namespace DalraNia.Controls
{
    internal class TimelineLayer : HCControl, IKeyControl
    {
        #region Required

        #region Variables

        /// <summary>
        /// Handlers for OnOpenChanged, raised after the row's open state is toggled or set so the
        /// owner can show or hide the sprite rows under it.
        /// </summary>
        private VObject MyOnOpenChanged;

        #endregion

        #region Events

        public event VObject OnOpenChanged
        {
            add
            {
                // Lock-free add: read the current delegate, build the combined one, and store it
                // only if the field still holds what was read; if another thread changed it in
                // between, the loop retries with the newer value.
                VObject _oldEvent = MyOnOpenChanged;
                VObject _ev = null;
                VObject addingEvent;
                do
                {
                    _ev = _oldEvent;
                    addingEvent = (VObject)Delegate.Combine(_ev, value);
                    _oldEvent = Interlocked.CompareExchange<VObject>(ref MyOnOpenChanged, addingEvent, _ev);
                }
                while (_oldEvent != _ev);
            }
            remove
            {
                // Same compare-and-swap retry as the add accessor, using Delegate.Remove, so a
                // concurrent subscribe is never lost.
                VObject _oldEvent = MyOnOpenChanged;
                VObject _ev = null;
                VObject removingEvent;
                do
                {
                    _ev = _oldEvent;
                    removingEvent = (VObject)Delegate.Remove(_ev, value);
                    _oldEvent = Interlocked.CompareExchange<VObject>(ref MyOnOpenChanged, removingEvent, _ev);
                }
                while (_oldEvent != _ev);
            }
        }

        #endregion

        #endregion

        #region Miscellaneous

        #region Variables

        /// <summary>
        /// Handlers for OnDropLibraryItem, called with this row and the dropped library object;
        /// they do the insert, because this row only selects its layer first.
        /// </summary>
        private VObjectObject MyOnDropLibraryItem;

        #endregion

        #region Events

        public event VObjectObject OnDropLibraryItem
        {
            add
            {
                // Uses the same compare-and-swap retry loop as the other event accessors.
                VObjectObject _oldEvent = MyOnDropLibraryItem;
                VObjectObject _ev = null;
                VObjectObject addingEvent;
                do
                {
                    _ev = _oldEvent;
                    addingEvent = (VObjectObject)Delegate.Combine(_ev, value);
                    _oldEvent = Interlocked.CompareExchange<VObjectObject>(ref MyOnDropLibraryItem, addingEvent, _ev);
                }
                while (_oldEvent != _ev);
            }
            remove
            {
                VObjectObject _oldEvent = MyOnDropLibraryItem;
                VObjectObject _ev = null;
                VObjectObject removingEvent;
                do
                {
                    _ev = _oldEvent;
                    removingEvent = (VObjectObject)Delegate.Remove(_ev, value);
                    _oldEvent = Interlocked.CompareExchange<VObjectObject>(ref MyOnDropLibraryItem, removingEvent, _ev);
                }
                while (_oldEvent != _ev);
            }
        }

        /// <summary>
        /// Handlers for OnPasteFrames. The row only checks that the clipboard holds the
        /// "Drarevex.Frames" format, and the handler does the paste.
        /// </summary>
        private VEmpty MyOnPasteFrames;

        public event VEmpty OnPasteFrames
        {
            add
            {
                // Uses the same compare-and-swap retry loop as the other event accessors.
                VEmpty _oldEvent = MyOnPasteFrames;
                VEmpty _ev = null;
                VEmpty addingEvent;
                do
                {
                    _ev = _oldEvent;
                    addingEvent = (VEmpty)Delegate.Combine(_ev, value);
                    _oldEvent = Interlocked.CompareExchange<VEmpty>(ref MyOnPasteFrames, addingEvent, _ev);
                }
                while (_oldEvent != _ev);
            }
            remove
            {
                VEmpty _oldEvent = MyOnPasteFrames;
                VEmpty _ev = null;
                VEmpty removingEvent;
                do
                {
                    _ev = _oldEvent;
                    removingEvent = (VEmpty)Delegate.Remove(_ev, value);
                    _oldEvent = Interlocked.CompareExchange<VEmpty>(ref MyOnPasteFrames, removingEvent, _ev);
                }
                while (_oldEvent != _ev);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The scene holder is kept for every later edit, and LocalChange.Get(MyMovie) gives the
        /// per-movie selection, time and undo state.
        /// </summary>
        public TimelineLayer(ISceneHolder NewMovie)
            : base()
        {
            MyMovie = NewMovie;
            Selectable = true;

            // Add buttons
            MyMenuButton.Symbol = Symbols.More2;
            // Dragging the menu button starts a drag of the whole layer, the same as dragging the
            // row itself.
            MyMenuButton.Click += MyMenuButton_Click;
            MyMenuButton.Drag += new VObject(MyMenuButton_Drag);
            Controls.Add(MyMenuButton);

            // Add listeners
            GlobalChange.OnValueChanged += GlobalChange_OnValueChanged;

            // Setup menu
            MyMenu.AddItem(new HCMenuItem("~MoveToFront", "MoveToFront", "Top", OnMenuPress));
            // The second argument is the id OnMenuPress switches on. ShowLayerMenu looks items up
            // by position (0 to 12), so the order of these AddItem calls must not change.
            MyMenu.AddItem(new HCMenuItem("~MoveForward", "MoveForward", "Up", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~MoveBackward", "MoveBackward", "Down", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~MoveToBack", "MoveToBack", "Bottom", OnMenuPress));
            // The shortcut keys listed here only label the menu; they are handled by ProcessCmdKey
            // and RunShortcut.
            MyMenu.AddItem(new HCMenuItem("~Duplicate", "Duplicate", "Copy", OnMenuPress, new ShortcutKey(Keys.Control, Keys.D)));
            MyMenu.AddItem(new HCMenuItem("~CopyFrames", "CopyFrames", "Copy", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~PasteFrames", "PasteFrames", "Paste", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~Rename", "Rename", "InputText", OnMenuPress, new ShortcutKey(Keys.F2), new ShortcutKey(Keys.Control, Keys.R)));
            MyMenu.AddItem(new HCMenuItem("~InsertTime", "InsertTime", "AddTime", OnMenuPress, new ShortcutKey(Keys.Control, Keys.Alt, Keys.Right)));
            MyMenu.AddItem(new HCMenuItem("~RemoveTime", "RemoveTime", "RemoveTime", OnMenuPress, new ShortcutKey(Keys.Control, Keys.Alt, Keys.Left)));
            MyMenu.AddItem(new HCMenuItem("~Lock", "Lock", "Lock", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~Hidden", "Hidden", "Eye", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~DeleteLayer", "DeleteLayer", "Delete", OnMenuPress, new ShortcutKey(Keys.Delete), new ShortcutKey(Keys.Back)));

            // Other properties
            AllowDrop = true;
            // Subscribes to a shared event so the rename box font follows interface size changes.
            IsSolid = true;

            // Change size of text box
            Art.OnInterfaceSizeChanged += Art_OnInterfaceSizeChanged;
        }

        #endregion

        #region Variables

        /// <summary>
        /// The sprite rows shown under this layer. They are only added and read here, never
        /// removed.
        /// </summary>
        private List<TimelineSprite> MySprites = new List<TimelineSprite>();

        #endregion

        #endregion

        #region Methods

        #region Main

        /// <summary>
        /// The text box is created lazily in StartRename, so before the first rename there is
        /// nothing to resize.
        /// </summary>
        private void Art_OnInterfaceSizeChanged()
        {
            if (MyTextBox != null)
            {
                MyTextBox.FontSize = Art.TimelineSmallItemHeight * 0.7f;
            }
        }

        /// <summary>
        /// Ctrl+Alt+Right and Ctrl+Alt+Left shift later frames by one frame and consume the key.
        /// Other keys are stripped of modifiers, and Ctrl is read from the live keyboard state,
        /// where Ctrl or the left Windows key both count.
        /// </summary>
        public override bool ProcessCmdKey(ShortcutKey keyData)
        {
            if (keyData == ShortcutKey.ControlAltRight)
            {
                InsertTime();
                return true;
            }
            else if (keyData == ShortcutKey.ControlAltLeft)
            {
                RemoveTime();
                return true;
            }
            else
            {
                ShortcutKey clean = keyData.Duplicate();
                clean.RemoveModifiers();

                Keys key = clean.GetFirstKey();

                // The modifiers were removed above, so the live key state is the only way left to
                // tell C from Ctrl+C.
                bool ctrl = KeyboardInfo.IsPressed(Keys.ControlKey) || KeyboardInfo.IsPressed(Keys.LWin);

                switch (key)
                {
                    case Keys.C:
                        if (ctrl)
                        {
                            try
                            {
                                // Puts the XML of the current selection on the clipboard under the
                                // custom format; serialisation or clipboard errors are shown in a
                                // message box rather than thrown.
                                HCClipboard.SetData("Drarevex.Frames", LocalChange.Get(MyMovie).GetSelectedXml());
                            }
                            catch (Exception ex)
                            {
                                MessageForm.Show(this, ex.Message, Lang.Get("Error"), "Error", MessageBoxButtons.OK);
                            }
                            return true;
                        }
                        break;
                    case Keys.V:
                        // Pastes only when the clipboard has the frames format and someone handles
                        // the event; the method still returns false, so the key is not reported as
                        // consumed.
                        if (ctrl && HCClipboard.ContainsData("Drarevex.Frames") && MyOnPasteFrames != null)
                        {
                            MyOnPasteFrames();
                        }
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// This row's position in the current scene's layer list. The menu moves, delete and layer
        /// drops all compute target positions from it, so the owner must keep it matching the
        /// scene.
        /// </summary>
        public int Index
        {
            get { return MyIndex; }
            set
            {
                MyIndex = value;
            }
        }

        #endregion

        #region Drag

        #region Variables

        /// <summary>
        /// True while a sprite is dragged over the row; OnRender then draws a full outline.
        /// </summary>
        private bool MyShowDrop = false;

        /// <summary>
        /// True while a layer or library item is dragged over; OnRender then draws an insert line
        /// above or below, chosen by MyDropBelow.
        /// </summary>
        private bool MyShowInsertDrop = false;

        #endregion

        public bool ShowDrop
        {
            get { return MyShowDrop; }
            set
            {
                // Repaints only on a real change, so the drag handlers can set this on every event
                // cheaply.
                if (MyShowDrop != value)
                {
                    MyShowDrop = value;
                    Invalidate();
                }
            }
        }

        public bool ShowInsertDrop
        {
            get { return MyShowInsertDrop; }
            set
            {
                if (MyShowInsertDrop != value)
                {
                    MyShowInsertDrop = value;
                    Invalidate();
                }
            }
        }

        #endregion

        #region Menu

        /// <summary>
        /// Sets which menu items are visible from the layer's position and lock state, then opens
        /// the menu at (X, Y) in this control's coordinates. Indices follow the constructor order:
        /// 0 front, 1 forward, 2 backward, 3 back, 4 duplicate, 5 copy frames, 6 paste frames, 7
        /// rename, 8 insert time, 9 remove time, 10 lock, 11 hidden, 12 delete.
        /// </summary>
        private void ShowLayerMenu(int X, int Y)
        {
            // With 5 layers, Index 0 hides both front items and shows backward (0 < 3) and back.
            // Index 4 shows front and forward and hides backward (4 < 3 fails) and back (4 == 4).
            MyMenu[0].Visible = Index != 0;
            MyMenu[1].Visible = Index > 1;
            MyMenu[2].Visible = Index < MyMovie.CurrentScene.LayerCount - 2;
            MyMenu[3].Visible = Index != MyMovie.CurrentScene.LayerCount - 1;
            if (LocalChange.Get(MyMovie).SelectedLayer != null)
            {
                MyMenu[4].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
                // Copy frames also needs a selected frame, because it serialises the current
                // selection.
                MyMenu[5].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock && LocalChange.Get(MyMovie).SelectedFrame != null;
                try
                {
                    // Reading the clipboard can throw, so a failure just hides the paste item.
                    MyMenu[6].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock && HCClipboard.ContainsData("Drarevex.Frames");
                }
                catch
                {
                    MyMenu[6].Visible = false;
                }
                MyMenu[7].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
                MyMenu[8].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
                MyMenu[9].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
                // The lock item stays visible and is only checked, so a locked layer can still be
                // unlocked from the menu.
                MyMenu[10].Checked = LocalChange.Get(MyMovie).SelectedLayer.Lock;
                MyMenu[11].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
                MyMenu[11].Checked = LocalChange.Get(MyMovie).SelectedLayer.Hidden;
                MyMenu[12].Visible = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
            }
            else
            {
                // Items 10 to 12 are not touched here and keep whatever visibility they had the
                // last time the menu was shown.
                MyMenu[4].Visible = false;
                MyMenu[5].Visible = false;
                MyMenu[6].Visible = false;
                MyMenu[7].Visible = false;
                MyMenu[8].Visible = false;
                MyMenu[9].Visible = false;
            }
            Controls.HostForm.ShowPopup(MyMenu, this, new HCPoint(X, Y));
        }

        #endregion

        #region Lock

        /// <summary>
        /// The row's own lock flag, which is separate from Layer.Lock. It gates sprite and library
        /// drops and the arrow drawing in OnRender; the owner sets it.
        /// </summary>
        public bool Lock
        {
            get { return MyLock; }
            set
            {
                if (MyLock != value)
                {
                    MyLock = value;
                    Invalidate();
                }
            }
        }

        #endregion

        #region Sprites

        /// <summary>
        /// Appends with no duplicate check; the row keeps the TimelineSprite it is given.
        /// </summary>
        public void Add(TimelineSprite NewItem)
        {
            MySprites.Add(NewItem);
        }

        public int Count
        {
            get { return MySprites.Count; }
        }

        public TimelineSprite this[int Index]
        {
            get { return MySprites[Index]; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Repaints only when the shared change notice refers to this row's layer; the second
        /// argument is not used.
        /// </summary>
        private void GlobalChange_OnValueChanged(object Value1, string Value2)
        {
            if (Value1 == MyLayer)
            {
                Invalidate();
            }
        }

        #endregion

        #region Layer

        /// <summary>
        /// Must be set before the row is rendered or renamed, because OnRender and StartRename read
        /// it without a null check.
        /// </summary>
        public Layer Layer
        {
            get { return MyLayer; }
            set
            {
                MyLayer = value;
            }
        }

        #endregion

        #region ID

        public string Id
        {
            get { return MyId; }
            set
            {
                MyId = value;
            }
        }

        #endregion

        #region Renaming

        /// <summary>
        /// Creates the inline text box on first use and reuses it afterwards, then shows it filled
        /// with the current name and focused. Enter or losing focus commits the name, and Escape
        /// cancels.
        /// </summary>
        public void StartRename()
        {
            if (MyTextBox == null)
            {
                MyTextBox = new HCTextBox();
                Controls.Add(MyTextBox);
                // The box starts two row-heights in, past the arrow and icon, and stops short of
                // the menu button. For example, Width 200, Height 20 and a 16-pixel button give x
                // = 40 and width 200 - 40 - 16 - 2 = 142.
                MyTextBox.Bounds = new HCRectangle(Height + Height, 0, (Width - Height - Height) - MyMenuButton.Width - 2, Height - 1);
                MyTextBox.LostFocus += new VObject(MyTextBox_LostFocus);
                MyTextBox.OnEnterPressed += MyTextBox_OnEnter;
                MyTextBox.OnEscapePressed += new VObject(MyTextBox_OnEscapePressed);
                MyTextBox.FontSize = Art.TimelineSmallItemHeight * 0.7f;
                MyTextBox.AllowClear = true;
            }
            MyTextBox.Visible = true;
            MyTextBox.Text = Layer.Name;
            MyTextBox.Focus();
        }

        /// <summary>
        /// The LostFocus handler is detached while the box is hidden and focus moves back to the
        /// row; otherwise the focus change would call EndRename and commit the text that Escape was
        /// meant to throw away.
        /// </summary>
        private void MyTextBox_OnEscapePressed(object Value)
        {
            MyTextBox.LostFocus -= new VObject(MyTextBox_LostFocus);
            MyTextBox.Visible = false;
            Focus();
            MyTextBox.LostFocus += new VObject(MyTextBox_LostFocus);
        }

        /// <summary>
        /// Commits, then gives focus back to the row so keyboard shortcuts go to it again.
        /// </summary>
        private void MyTextBox_OnEnter(object Value)
        {
            EndRename();
            Focus();
        }

        /// <summary>
        /// Commits when the user clicks elsewhere, and repaints so the name is drawn again in place
        /// of the box.
        /// </summary>
        private void MyTextBox_LostFocus(object sender)
        {
            EndRename();
            Invalidate();
        }

        /// <summary>
        /// Expects StartRename to have created MyTextBox. The undo step is recorded before the name
        /// changes, and only when the text differs, so an unchanged rename adds nothing to undo
        /// history.
        /// </summary>
        public void EndRename()
        {
            if (MyTextBox.Text != Layer.Name)
            {
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Layer, "Name");
                // The typed text goes through LangText and is cast back to string before it is
                // stored.
                Layer.Name = (string)new LangText(MyTextBox.Text);
            }
            MyTextBox.Visible = false;
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Unhooks the shared GlobalChange event so the static list of handlers stops holding this
        /// row after it is removed.
        /// </summary>
        public override void Dispose()
        {
            GlobalChange.OnValueChanged -= GlobalChange_OnValueChanged;
            Art.OnInterfaceSizeChanged -= Art_OnInterfaceSizeChanged;
            MyMenuButton.Click -= MyMenuButton_Click;
            base.Dispose();
        }

        #endregion

        #region Variables

        private ISceneHolder MyMovie;

        /// <summary>
        /// Whether a drop goes after this row (true) or before it. It is set during drag enter and
        /// over, and read by OnDragDrop and OnRender.
        /// </summary>
        private bool MyDropBelow = true;
        private string MyId;
        /// <summary>
        /// Whether the layer's sprite rows are shown; it starts open and is mirrored into
        /// Layer.Open when toggled.
        /// </summary>
        private bool MyOpen = true;
        /// <summary>
        /// True between a press and its release (mouse or Return); it picks the pressed look and
        /// gates toggling and dragging.
        /// </summary>
        private bool MyPressed;
        private bool MyOver;
        private bool MyLock;
        private Layer MyLayer;
        private int MyIndex;
        private HCTextBox MyTextBox;
        private FlatButton MyMenuButton = new FlatButton();
        private PopupMenu MyMenu = new PopupMenu();
        /// <summary>
        /// Point recorded by OnMouseDown for the drag threshold in OnMouseMove.
        /// </summary>
        private HCPoint GrabPoint;

        #endregion

        #endregion

        #region Buttons

        /// <summary>
        /// Selects this row's layer first, because every menu action works on the selected layer,
        /// then opens the menu centred on the button.
        /// </summary>
        private void MyMenuButton_Click(object Value)
        {
            LocalChange.Get(MyMovie).SelectedLayer = Layer;
            ShowLayerMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
        }

        /// <summary>
        /// Pushes frames at or after the current time one frame later in unlocked sprites. Only
        /// script frames and frames that use the timeline move, but the undo step records Time for
        /// every frame collected.
        /// </summary>
        private void InsertTime()
        {
            Rendering = false;
            Frame[] Frames = GetFramesAfterTime();
            if (Frames.Length > 0)
            {
                // The shift is skipped when the last collected frame is already at
                // CommonSettings.TimeLineMaxFrame. That frame is the last one gathered, which
                // means the latest frame of the last unlocked sprite.
                if (Frames[Frames.Length - 1].Time < CommonSettings.TimeLineMaxFrame)
                {
                    LocalChange.Get(MyMovie).Undo.ChangeProperty(Frames, "Time");
                    for (int I = 0; I < Frames.Length; I++)
                    {
                        if (Frames[I].IsScript || Frames[I].UseTimeline)
	                    {
		                    Frames[I].Time += 1;
	                    }
                    }
                }
            }
            Rendering = true;
        }

        /// <summary>
        /// Pulls later frames one frame earlier. It applies only when the first collected frame is
        /// strictly after the current time; for example, with the current time at 10 and the first
        /// frame at 11, that frame moves to 10. A frame sitting exactly at 10 blocks the whole
        /// shift.
        /// </summary>
        private void RemoveTime()
        {
            Rendering = false;
            Frame[] Frames = GetFramesAfterTime();
            if (Frames.Length > 0)
            {
                if (Frames[0].Time > LocalChange.Get(MyMovie).Time)
                {
                    LocalChange.Get(MyMovie).Undo.ChangeProperty(Frames, "Time");
                    for (int I = 0; I < Frames.Length; I++)
                    {
                        if (Frames[I].IsScript || Frames[I].UseTimeline)
	                    {
		                    Frames[I].Time -= 1;
	                    }
                    }
                }
            }
            Rendering = true;
        }

        /// <summary>
        /// Gathers, sprite by sprite in order, every frame whose time is at or after the current
        /// time. A missing, empty or locked layer gives an empty array, and locked sprites are
        /// skipped, so both time shifts do nothing there.
        /// </summary>
        private Frame[] GetFramesAfterTime()
        {
            if (Layer == null || Layer.Count == 0 || Layer.Lock)
            {
                return new Frame[0];
            }

            List<Frame> Collected = new List<Frame>();
            Sprite MyContent;
            int MyTime, MyTrack;

            for (MyTrack = 0; MyTrack < Layer.Count; MyTrack++)
            {
                MyContent = Layer[MyTrack];
                if (!MyContent.Lock)
                {
                    for (MyTime = 0; MyTime < MyContent.Count; MyTime++)
                    {
                        if (MyContent[MyTime].Time >= LocalChange.Get(MyMovie).Time)
                        {
                            Collected.Add(MyContent[MyTime]);
                        }
                    }
                }
            }

            Frame[] Frames = new Frame[Collected.Count];
            for (int I = 0; I < Collected.Count; I++)
            {
                Frames[I] = Collected[I];
            }

            return Frames;
        }

        /// <summary>
        /// Runs the menu item whose id the constructor assigned. Reorder, lock, hide, duplicate and
        /// delete act on the selected layer from LocalChange, which was set to this row's layer
        /// just before the menu opened.
        /// </summary>
        private void OnMenuPress(object Sender, string NewId)
        {
            HCForm MyHost = Controls.HostForm;
            switch (NewId)
            {
                #region Insert Time

                case "InsertTime":
                {
                    InsertTime();
                    break;
                }

                #endregion

                #region Remove Time

                case "RemoveTime":
                {
                    RemoveTime();
                    break;
                }

                #endregion

                #region Copy and Paste Frames

                case "CopyFrames":
                {
                    try
                    {
                        HCClipboard.SetData("Drarevex.Frames", LocalChange.Get(MyMovie).GetSelectedXml());
                    }
                    catch (Exception ex)
                    {
                        MessageForm.Show(this, ex.Message, Lang.Get("Error"), "Error", MessageBoxButtons.OK);
                    }
                    break;
                }
                case "PasteFrames":
                {
                    try
                    {
                        // Any exception raised by a paste handler is caught here and shown in a
                        // message box.
                        if (HCClipboard.ContainsData("Drarevex.Frames") && MyOnPasteFrames != null)
                        {
                            MyOnPasteFrames();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageForm.Show(this, ex.Message, Lang.Get("Error"), "Error", MessageBoxButtons.OK);
                    }
                    break;
                }

                #endregion

                #region Move Forward

                case "MoveForward":
                {
                    // Moving forward means a lower index. The undo step is written before the
                    // remove and add, so it captures the old position.
                    if (Index > 0)
                    {
                        MyHost.Rendering = false;
                        LocalChange.Get(MyMovie).Undo.MoveItem(MyMovie.CurrentScene, Index, Index - 1, LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.RemoveLayer(LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.AddLayer(Index - 1, LocalChange.Get(MyMovie).SelectedLayer);
                        MyHost.Rendering = true;
                    }
                    break;
                }

                #endregion

                #region Move Backward

                case "MoveBackward":
                {
                    // Moving backward means a higher index, bounded by the last layer.
                    if (Index < MyMovie.CurrentScene.LayerCount - 1)
                    {
                        MyHost.Rendering = false;
                        LocalChange.Get(MyMovie).Undo.MoveItem(MyMovie.CurrentScene, Index, Index + 1, LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.RemoveLayer(LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.AddLayer(Index + 1, LocalChange.Get(MyMovie).SelectedLayer);
                        MyHost.Rendering = true;
                    }
                    break;
                }

                #endregion

                #region Move To Front

                case "MoveToFront":
                {
                    if (Index > 0)
                    {
                        MyHost.Rendering = false;
                        LocalChange.Get(MyMovie).Undo.MoveItem(MyMovie.CurrentScene, Index, 0, LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.RemoveLayer(LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.AddLayer(0, LocalChange.Get(MyMovie).SelectedLayer);
                        MyHost.Rendering = true;
                    }
                    break;
                }

                #endregion

                #region Move To Back

                // No bounds check here: the layer is removed and then added at the new LayerCount,
                // which after the removal is the end of the list.
                case "MoveToBack":
                {
                    MyHost.Rendering = false;
                    LocalChange.Get(MyMovie).Undo.MoveItem(MyMovie.CurrentScene, Index, MyMovie.CurrentScene.LayerCount - 1, LocalChange.Get(MyMovie).SelectedLayer);
                    MyMovie.CurrentScene.RemoveLayer(LocalChange.Get(MyMovie).SelectedLayer);
                    MyMovie.CurrentScene.AddLayer(MyMovie.CurrentScene.LayerCount, LocalChange.Get(MyMovie).SelectedLayer);
                    MyHost.Rendering = true;
                    break;
                }

                #endregion

                #region Lock

                // Target comes from the selected layer but is written to this row's Layer, which
                // are the same object when the menu was opened from this row. Locking clears the
                // frame and layer selection; unlocking also opens the row and the layer, marks the
                // document unsaved and raises OnOpenChanged.
                case "Lock":
                {
                    MyHost.Rendering = false;
                    bool Target = !LocalChange.Get(MyMovie).SelectedLayer.Lock;
                    if (Target)
                    {
                        LocalChange.Get(MyMovie).SelectedFrame = null;
                        LocalChange.Get(MyMovie).SelectedLayer = null;
                    }
                    else
                    {
                        Open = true;
                        Layer.Open = true;
                        LocalChange.Saved = false;
                        if (MyOnOpenChanged != null)
                        {
                            MyOnOpenChanged(this);
                        }
                    }
                    Layer.Lock = Target;
                    MyHost.Rendering = true;
                    break;
                }

                #endregion

                #region Hide

                case "Hidden":
                {
                    MyHost.Rendering = false;
                    // Hiding also clears the selection, so no frame on a hidden layer stays
                    // selected.
                    LocalChange.Get(MyMovie).SelectedLayer.Hidden = !LocalChange.Get(MyMovie).SelectedLayer.Hidden;
                    if (LocalChange.Get(MyMovie).SelectedLayer.Hidden)
                    {
                        LocalChange.Get(MyMovie).SelectedFrame = null;
                        LocalChange.Get(MyMovie).SelectedLayer = null;
                    }
                    MyHost.Rendering = true;
                    break;
                }

                #endregion

                #region Duplicate

                // Duplicate(false) builds the copy, which is inserted at the top (index 0) with
                // undo recorded first, then selected. MoveToTime at the current time refreshes the
                // scene so the new layer's content appears. RunShortcut repeats this sequence.
                case "Duplicate":
                {
                    MyHost.Rendering = false;
                    Layer NewLayer = LocalChange.Get(MyMovie).SelectedLayer.Duplicate(false);
                    LocalChange.Get(MyMovie).Undo.AddItem(MyMovie.CurrentScene, 0, NewLayer);
                    MyMovie.CurrentScene.AddLayer(0, NewLayer);
                    LocalChange.Get(MyMovie).SelectedLayer = NewLayer;
                    MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);
                    MyHost.Rendering = true;
                    break;
                }

                #endregion

                #region Rename

                case "Rename":
                {
                    StartRename();
                    break;
                }

                #endregion
                #region Delete Layer

                // After removal the layer that slid into the old slot is selected. With 5 layers
                // and Index 1, 4 remain and 4 > 2, so [1] is chosen. With Index 3, 4 > 4 fails and
                // [2] is chosen; with the last layer removed, nothing is selected.
                case "DeleteLayer":
                {
                    MyHost.Rendering = false;
                    LocalChange.Get(MyMovie).Undo.RemoveItem(MyMovie.CurrentScene, Index, LocalChange.Get(MyMovie).SelectedLayer);
                    MyMovie.CurrentScene.RemoveLayer(LocalChange.Get(MyMovie).SelectedLayer);
                    if (MyMovie.CurrentScene.LayerCount > Index + 1)
                    {
                        LocalChange.Get(MyMovie).SelectedLayer = MyMovie.CurrentScene[Index];
                    }
                    else
                    {
                        if (MyMovie.CurrentScene.LayerCount > 0)
                        {
                            if (Index == 0)
                            {
                                LocalChange.Get(MyMovie).SelectedLayer = MyMovie.CurrentScene[0];
                            }
                            else
                            {
                                LocalChange.Get(MyMovie).SelectedLayer = MyMovie.CurrentScene[Index - 1];
                            }
                        }
                        else
                        {
                            LocalChange.Get(MyMovie).SelectedLayer = null;
                        }
                    }
                    MyHost.Rendering = true;
                    break;
                }

                #endregion
            }
        }

        #endregion

        #region Menu

        /// <summary>
        /// Handles three kinds of payload, each wrapped in a NamedObject. A sprite is moved to the
        /// top of this layer, a layer is reordered to just above or below this row, and a library
        /// item goes to the OnDropLibraryItem handlers. Only the first offered data format is
        /// looked at.
        /// </summary>
        public override void OnDragDrop(HCDragEvent drgevent)
        {
            HCForm MyHost = Controls.HostForm;
            MyHost.Rendering = false;
            ShowDrop = false;
            string[] formats = drgevent.GetFormats();

            object Value = drgevent.GetData(formats[0]);
            object DragObject = null;
            if (Value is NamedObject)
            {
                DragObject = ((NamedObject)Value).Object;
            }

            if (!Lock && DragObject is Sprite)
            {
                Sprite SelectedSprite = (Sprite)DragObject;
                Layer OldParent = SelectedSprite.Parent;
                int OldIndex = -1;
                for (int I = 0; I < OldParent.Count; I++)
                {
                    if (OldParent[I] == SelectedSprite)
                    {
                        OldIndex = I;
                        break;
                    }
                }
                // Skips the move when the sprite is already first in this layer. When it comes
                // from another layer or a lower position, it is recorded for undo, detached and
                // inserted at index 0.
                if (OldParent != Layer || OldIndex > 0)
                {
                    LocalChange.Get(MyMovie).Undo.MoveFolderItem(OldParent, Layer, OldIndex, 0, SelectedSprite);
                    OldParent.RemoveSprite(SelectedSprite);
                    SelectedSprite.ParentItem = Layer;
                    Layer.AddSprite(0, SelectedSprite);
                }
            }
            else if (DragObject is Layer)
            {
                ShowInsertDrop = false;
                Layer SelectedLayer = (Layer)DragObject;
                int OldIndex = -1, NewIndex = -1;
                for (int I = 0; I < MyMovie.CurrentScene.LayerCount; I++)
                {
                    if (MyMovie.CurrentScene[I] == SelectedLayer)
                    {
                        OldIndex = I;
                        break;
                    }
                }
                // Removing the dragged layer first shifts later rows up, so a target after the old
                // position is reduced by one. Dragging layer 1 below row 3 gives 4, reduced to 3;
                // dragging it above row 3 gives 3, reduced to 2. Reordering layers is allowed even
                // when this row is locked.
                if (MyDropBelow)
                {
                    NewIndex = Index + 1;
                    if (OldIndex < NewIndex)
                    {
                        NewIndex--;
                    }

                    // Keep undo
                    LocalChange.Get(MyMovie).Undo.MoveItem(MyMovie.CurrentScene, OldIndex, NewIndex, SelectedLayer);
                }
                else
                {
                    NewIndex = Index;
                    if (OldIndex < NewIndex)
                    {
                        NewIndex--;
                    }

                    // Keep undo
                    LocalChange.Get(MyMovie).Undo.MoveItem(MyMovie.CurrentScene, OldIndex, NewIndex, SelectedLayer);
                }
                MyMovie.CurrentScene.RemoveLayer(SelectedLayer);
                MyMovie.CurrentScene.AddLayer(NewIndex, SelectedLayer);
            }
            else if (!Lock && DragObject is ILibraryItem)
            {
                // The layer is selected first so the handler inserts into it.
                ShowInsertDrop = false;
                LocalChange.Get(MyMovie).SelectedLayer = Layer;
                if (MyOnDropLibraryItem != null)
                {
                    MyOnDropLibraryItem(this, DragObject);
                }
            }
            MyHost.Rendering = true;
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Clears both indicators; each setter repaints only if it was on.
        /// </summary>
        public override void OnDragLeave()
        {
            ShowDrop = false;
            ShowInsertDrop = false;
        }

        /// <summary>
        /// Decides whether the payload is accepted and which indicator to show. For a layer, the
        /// drop goes below when the pointer is in the lower two thirds of the row: with Height 24
        /// (integer Height / 3 = 8), Y 8 and above means below. Bitmap, animation, video and sound
        /// library items are refused, because no effect is set for them.
        /// </summary>
        public override void OnDragEnter(HCDragEvent drgevent)
        {
            string[] formats = drgevent.GetFormats();

            object Value = drgevent.GetData(formats[0]);
            object DragObject = null;
            if (Value is NamedObject)
            {
                DragObject = ((NamedObject)Value).Object;
            }

            if (!Lock && DragObject is Sprite)
            {
                drgevent.Effect = DragDropEffects.Move;
                ShowDrop = true;
                MyDropBelow = true;
            }
            else if (DragObject is Layer && Layer != DragObject)
            {
                drgevent.Effect = DragDropEffects.Move;
                HCPoint Point = ScreenToPoint(new HCPoint(drgevent.X, drgevent.Y));
                MyDropBelow = Point.Y >= Height / 3;
                ShowInsertDrop = true;
            }
            else if (!Lock && DragObject is ILibraryItem)
            {
                ILibraryItem dragItem = (ILibraryItem)DragObject;
                if (dragItem.Type != LibraryItemTypes.Bitmap && dragItem.Type != LibraryItemTypes.Animation &&
                    dragItem.Type != LibraryItemTypes.Video && dragItem.Type != LibraryItemTypes.Sound)
                {
                    drgevent.Effect = DragDropEffects.Move;
                    ShowInsertDrop = true;
                    MyDropBelow = true;
                }
            }
        }

        /// <summary>
        /// Only layer drags update the above/below choice as the pointer moves; sprite and library
        /// indicators stay as OnDragEnter set them.
        /// </summary>
        public override void OnDragOver(HCDragEvent drgevent)
        {
            string[] formats = drgevent.GetFormats();

            object Value = drgevent.GetData(formats[0]);
            object DragObject = null;
            if (Value is NamedObject)
            {
                DragObject = ((NamedObject)Value).Object;
            }

            if (DragObject is Layer && Layer != DragObject)
            {
                drgevent.Effect = DragDropEffects.Move;
                ShowInsertDrop = true;
                HCPoint Point = ScreenToPoint(new HCPoint(drgevent.X, drgevent.Y));
                bool dropBelow = Point.Y >= Height / 3;
                if (dropBelow != MyDropBelow)
                {
                    MyDropBelow = dropBelow;
                    Invalidate();
                }
            }
        }

        #endregion
        #region Methods

        #region Focus

        /// <summary>
        /// Focus changes the background and text colours, so the row repaints on focus in and out.
        /// </summary>
        protected override void OnGotFocus()
        {
            Invalidate();
        }

        protected override void OnLostFocus()
        {
            Invalidate();
        }

        #endregion

        #region Mouse

        public override void OnMouseEnter()
        {
            MyOver = true;
            Invalidate();
        }

        public override void OnMouseLeave()
        {
            MyOver = false;
            Invalidate();
        }

        /// <summary>
        /// Every press records GrabPoint. The first click on an unfocused row selects its layer,
        /// focuses it and shows it pressed; on a focused row, a non-right press shows it pressed.
        /// </summary>
        public override void OnMouseDown(HCMouseEvent e)
        {
            if (e != null)
            {
                GrabPoint = new HCPoint(e.X, e.Y);
            }
            if (!Focused)
            {
                LocalChange.Get(MyMovie).SelectedLayer = Layer;
                Pressed = true;
                Focus();
                Invalidate();
            }
            else
            {
                if (e == null || e.Button != MouseButton.Right)
                {
                    Pressed = true;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Starts a layer drag once the pointer leaves the 2-pixel band on both axes while pressed.
        /// From GrabPoint (10,10), (13,13) starts a drag and (13,11) does not.
        /// </summary>
        public override void OnMouseMove(HCMouseEvent e)
        {
            if (Pressed)
            {
                if (e.X < GrabPoint.X - 2 || e.X > GrabPoint.X + 2)
                {
                    if (e.Y < GrabPoint.Y - 2 || e.Y > GrabPoint.Y + 2)
                    {
                        MyMenuButton_Drag(null);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by row dragging and the menu button's drag. It clears the pressed look, then
        /// drags the layer wrapped in a NamedObject, which the drop handlers unwrap.
        /// </summary>
        private void MyMenuButton_Drag(object Value)
        {
            if (Pressed)
            {
                Pressed = false;
                Invalidate();
            }
            if (Layer != null)
            {
                Drarevex.Core.Tools.WriteLine("Start Drag");
                DoDragDrop(new NamedObject(Layer.Name, Layer), DragDropEffects.Copy | DragDropEffects.Move, Parent);
            }
        }

        /// <summary>
        /// Every release selects the layer. A right release opens the menu at the pointer. A left
        /// release after a press, or a null event from Return, toggles the open state, but only
        /// when the pointer is within the arrow and icon area (X &lt; 16 + Height, so X &lt; 36 at
        /// Height 20) or there is no event.
        /// </summary>
        public override void OnMouseUp(HCMouseEvent e)
        {
            LocalChange.Get(MyMovie).SelectedLayer = Layer;
            HCForm MyHost = Controls.HostForm;
            if (e != null && e.Button == MouseButton.Right)
            {
                Pressed = false;
                if (MyHost != null)
                {
                    MyHost.Rendering = false;
                }
                Invalidate();
                ShowLayerMenu(e.X, e.Y);
                if (MyHost != null)
                {
                    MyHost.Rendering = true;
                }
            }
            else if (Pressed || e == null)
            {
                Pressed = false;
                if (MyHost != null)
                {
                    MyHost.Rendering = false;
                }
                Invalidate();
                if ((e != null && e.X < 16 + Height) || e == null)
                {
                    // The toggle is mirrored into the layer and marks the document unsaved, then
                    // the owner is told so it can lay out the sprite rows again.
                    Open = !Open;
                    Layer.Open = Open;
                    LocalChange.Saved = false;
                    if (MyOnOpenChanged != null)
                    {
                        MyOnOpenChanged(this);
                    }
                }
                if (MyHost != null)
                {
                    MyHost.Rendering = true;
                }
            }
        }

        /// <summary>
        /// Return gives the same pressed look as a mouse press; releasing it runs OnMouseUp(null),
        /// which toggles the open state.
        /// </summary>
        public override void OnKeyDown(HCKeyEvent e)
        {
            if (e.Key.IsReturn)
            {
                Pressed = true;
                Invalidate();
            }
            base.OnKeyDown(e);
        }

        public override void OnKeyUp(HCKeyEvent e)
        {
            if (e.Key.IsReturn)
            {
                OnMouseUp(null);
            }
            else if (e.Key.IsApps)
            {
                // The Applications key opens the menu centred on the menu button, the same as
                // clicking it. Unlike a click, it does not select the layer first.
                ShowLayerMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
            }
            base.OnKeyUp(e);
        }

        private bool Pressed
        {
            get { return MyPressed; }
            set
            {
                MyPressed = value;
            }
        }

        public bool Open
        {
            get { return MyOpen; }
            set
            {
                MyOpen = value;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// The menu button sits at the right edge with a 2-pixel margin; its width comes from the
        /// shared item height and its height from this row's height.
        /// </summary>
        protected override void OnResize()
        {
            int Size = Art.TimelineItemHeight - 4;
            MyMenuButton.Bounds = new HCRectangle(Width - Size - 2, 1, Size, Height - 3);
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Paints from left to right, with ButtonX tracking the x position. With Height 20 on an
        /// unlocked row, the arrow takes 4 + 18, so ButtonX = 22. The icon is drawn at 22 and
        /// ButtonX moves to 41, and the name fills 41 up to Width - 20. Drop indicators are drawn
        /// last so they sit on top.
        /// </summary>
        public override void OnRender(HCEvent e)
        {
            int ButtonX = 0;
                            
            // Draw background
            if (Layer.Lock)
            {
                // Layer.Lock chooses the background shade and hides the pressed and hover looks.
                // The row's own Lock is checked separately below for the arrow and the faded icon.
                e.Graphics.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(210), new HCRectangle(0, 0, Width, Height));
                if (Focused)
                {
                    Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width, Height - 1), PushButtonState.Selected);
                }
            }
            else
            {
                e.Graphics.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(170), new HCRectangle(0, 0, Width, Height));
                if (Pressed)
                {
                    Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width, Height - 1), PushButtonState.Pressed);
                }
                else if (Focused)
                {
                    Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width, Height - 1), PushButtonState.Selected);
                }
                else if (MyOver)
                {
                    Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width, Height - 1), PushButtonState.Normal);
                }
            }

            // Draw border
            e.Graphics.DrawLine(ArtColors.BorderPen, 0, Height - 1, Width, Height - 1);
            e.Graphics.DrawLine(ArtColors.BorderPen, Width - 1, 0, Width - 1, (Height));

            // draw open button
            HCImage MyImage = null;
            // The plain image variant is used only when the row is idle and the default interface
            // is active.
            bool Regular = !MyOver && !Focused && !Pressed && ArtColors.Interface == Interfaces.Default;
            // Icon priority: lock, then hidden, then open or closed folder.
            if (Layer.Lock)
            {
                MyImage = ImageManager.Get("Lock", Regular);
            }
            else if (Layer.Hidden)
            {
                MyImage = ImageManager.Get("Eye", Regular);
            }
            else if (Open)
            {
                MyImage = ImageManager.Get("Folder", Regular);
            }
            else
            {
                MyImage = ImageManager.Get("ClosedFolder", Regular);
            }
            if (!Lock)
            {
                Drarevex.Core.HCRectangle MyBounds = new HCRectangle(ButtonX + 2, (int)(Height * 0.05), (int)(Height * 0.9), (int)(Height * 0.9));
                if (Open)
                {
                    e.Graphics.FillPath(ArtColors.GetTextBrush(MyOver, MyPressed, false), ArtSymbols.Get(Symbols.TriangleDown, MyBounds));
                }
                else
                {   
                    // The pen is created on each paint and disposed right after the path is drawn.
                    Drarevex.Core.HCPen pen = new HCPen(ArtColors.GetTextBrush(MyOver, MyPressed, false).Color,1f);
                    e.Graphics.DrawPath( pen, ArtSymbols.Get(Symbols.TriangleRight, MyBounds));
                    pen.Dispose();
                }
                ButtonX += 4 + (int)(Height * 0.9);
            }
            if (Lock)
            {
                Art.DrawImageDisabled(e.Graphics, MyImage, new HCRectangle(ButtonX, 1, Height - 3, Height - 3), 0.7f);
            }
            else
            {
                Art.DrawImageInCentre(e.Graphics, MyImage, new HCRectangle(ButtonX, 1, Height - 3, Height - 3));
            }
            ButtonX += Height - 1;

            // Draw text
            if (!string.IsNullOrEmpty(Text))
            {
                if (MyTextBox == null || !MyTextBox.Visible)
                {
                    HCRectangle TextBounds = new HCRectangle(ButtonX, 0, Width - ButtonX - Height, Height - 2);
                    if (Layer.Lock)
                    {
                        Art.DrawBoldTextInCenterLeft(e.Graphics, Layer.Name, Art.TextHeight * .9f, ArtColors.GetTextBrush(false, false, true), TextBounds);
                    }
                    else
                    {
                        Art.DrawBoldTextInCenterLeft(e.Graphics, Layer.Name, Art.TextHeight * .9f, ArtColors.GetTextBrush(MyOver || Focused, MyPressed, false), TextBounds);
                    }
                }
            }

            // Draw drop
            if (ShowDrop)
            {
                e.Graphics.DrawRectangle(Art.DropPen, new HCRectangle(1, 1, Width - 4, Height - 4));
            }
            else if (ShowInsertDrop)
            {
                if (MyDropBelow)
                {
                    e.Graphics.DrawLine(Art.DropPen, 1, Height - 2, Width - 1, Height - 2);
                }
                else
                {
                    e.Graphics.DrawLine(Art.DropPen, 1, 0, Width - 1, 0);
                }
            }

            base.OnRender(e);
        }

        #endregion
        #region Keyboard

        #region KeyControl Members

        /// <summary>
        /// Clipboard keys are offered only while a frame is selected, because copying serialises
        /// the selection.
        /// </summary>
        public KeyControlTypes AllowedKeyTypes
        {
            get
            {
                if (LocalChange.Get(MyMovie).SelectedFrame != null)
                {
                    return KeyControlTypes.Menu | KeyControlTypes.Rename | KeyControlTypes.Delete | KeyControlTypes.Duplicate | KeyControlTypes.Clipboard;
                }
                else
                {
                    return KeyControlTypes.Menu | KeyControlTypes.Rename | KeyControlTypes.Delete | KeyControlTypes.Duplicate;
                }
            }
        }

        /// <summary>
        /// Double-clicking goes through the same path as the rename shortcut.
        /// </summary>
        public override bool OnDoubleClick()
        {
            RunShortcut("Rename");
            return true;
        }

        /// <summary>
        /// Keyboard-shortcut entry point. It returns true when the id was handled. Duplicate and
        /// Delete repeat the steps of the menu's "Duplicate" and "DeleteLayer" cases, including the
        /// choice of which layer to select after a delete, so both copies must be changed together.
        /// </summary>
        public bool RunShortcut(string NewId)
        {
            HCForm MyHost = Controls.HostForm;
            Tools.WriteLine("Host " + MyHost + " " + NewId);
            switch (NewId)
            {
                case "Duplicate":
                    {
                        if (LocalChange.Get(MyMovie).SelectedLayer == null)
                        {
                            return false;
                        }
                        MyHost.Rendering = false;
                        Layer NewLayer = LocalChange.Get(MyMovie).SelectedLayer.Duplicate(false);
                        LocalChange.Get(MyMovie).Undo.AddItem(MyMovie.CurrentScene, 0, NewLayer);
                        MyMovie.CurrentScene.AddLayer(0, NewLayer);
                        LocalChange.Get(MyMovie).SelectedLayer = NewLayer;
                        MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);
                        MyHost.Rendering = true;
                        return true;
                    }
                case "Rename":
                    {
                        StartRename();
                        return true;
                    }
                case "Delete":
                    {
                        MyHost.Rendering = false;
                        LocalChange.Get(MyMovie).Undo.RemoveItem(MyMovie.CurrentScene, Index, LocalChange.Get(MyMovie).SelectedLayer);
                        MyMovie.CurrentScene.RemoveLayer(LocalChange.Get(MyMovie).SelectedLayer);
                        if (MyMovie.CurrentScene.LayerCount > Index + 1)
                        {
                            LocalChange.Get(MyMovie).SelectedLayer = MyMovie.CurrentScene[Index];
                        }
                        else
                        {
                            if (MyMovie.CurrentScene.LayerCount > 0)
                            {
                                if (Index == 0)
                                {
                                    LocalChange.Get(MyMovie).SelectedLayer = MyMovie.CurrentScene[0];
                                }
                                else
                                {
                                    LocalChange.Get(MyMovie).SelectedLayer = MyMovie.CurrentScene[Index - 1];
                                }
                            }
                            else
                            {
                                LocalChange.Get(MyMovie).SelectedLayer = null;
                            }
                        }
                        MyHost.Rendering = true;
                        return true;
                    }
                default:
                    return false;
            }
        }

        #endregion

        #endregion
        #endregion
    }
}
