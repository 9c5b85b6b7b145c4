/*
 * Turns mouse, drag-and-drop and keyboard input into edits of the frames in the scene holder
 * MyMovie, which is drawn inside a margin of MyBorder pixels, half on each side. Mouse down picks
 * one mode (dragging a guide, grabbing a frame by the handle in CurrentOver, or rubber-band
 * selection). Mouse move applies each step after scaling pixels by 100/Zoom into movie units, and
 * mouse up ends the mode or opens a context menu. Each edit records old values in
 * LocalChange.Get(MyMovie).Undo before writing, with Rendering off around the batch. Adding,
 * deleting, duplicating and reordering sprites are raised as events for the owner.
 */
using System;

using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Core.Menus;

using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Controls;

namespace DalraNia.Controls
{
    /// <summary>
    /// Implements IKeyControl so the host can send shortcut ids to RunShortcut and ask
    /// AllowedKeyTypes which key set applies. All per-holder state (selection, time, undo, saved
    /// flag) is reached through LocalChange.Get(MyMovie) on every access, so replacing MyMovie
    /// through Load switches all of it at once.
    /// </summary>
    internal class MovieEditor : HCControl, IKeyControl
    {
        #region Events
        /// <summary>
        /// Raised from the context menu with one of MoveForward, MoveBackward, MoveToFront or
        /// MoveToBack. The listener does the reordering; this control only decides which of those
        /// items are visible.
        /// </summary>
        public event VString OnMoveSprite;
        /// <summary>
        /// Raised after a library item is dropped, with the item's name and the drop point already
        /// converted to movie units. OnDragDrop reads LocalChange.Get(MyMovie).SelectedFrame.Parent
        /// straight afterwards, so a frame must be selected by the time the handlers return.
        /// </summary>
        public event VStringIntInt OnDropSprite;
        /// <summary>
        /// Receives a screen position for the owner to show. The pair (-1, -1) means there is no
        /// position to show, which is sent when the mouse leaves or while a move or size handle is
        /// being dragged.
        /// </summary>
        public event VIntInt OnMove;
        /// <summary>
        /// Receives the screen X and Y of movie point (0,0) plus the current zoom percent, so the
        /// owner can line up its rulers with the board.
        /// </summary>
        public event VIntIntInt OnMoveScroll;
        public event VEmpty OnEdit;
        public event VEmpty OnEditMovie;
        public event VEmpty OnDelete;
        public event VEmpty OnDuplicate;
        public event VEmpty OnTransform;
        #endregion

        #region Variables
        /// <summary>
        /// Starts as an empty Movie so members such as Zoom and LockGuide can be read before Load
        /// is called. Load(ISceneHolder) replaces it outright.
        /// </summary>
        ISceneHolder MyMovie = new Movie();
        /// <summary>
        /// Total margin in pixels added to the control size. Half of it (400) lies on each side, so
        /// movie point (0,0) is always at control pixel (400,400) whatever the zoom. Every
        /// pixel-to-movie conversion subtracts MyBorder / 2 first.
        /// </summary>
        int MyBorder = 800;
        #endregion

        #region Menus
        /// <summary>
        /// Popup shown on right-click when a non-script frame is selected. OnMouseUp changes its
        /// items by position (2 to 5, 9 and 10), so the order of the AddItem calls in the
        /// constructor must not change.
        /// </summary>
        PopupMenu MyMenu = new PopupMenu();
        PopupMenu MyMovieMenu = new PopupMenu();
        #endregion
       
        #region Grab
        /// <summary>
        /// Control-pixel point, possibly grid-snapped, at which the last drag step was applied.
        /// Each mouse move takes its delta from here and then moves LastGrab to the new point, so
        /// deltas never add up twice.
        /// </summary>
        HCPoint LastGrab = new HCPoint();
        /// <summary>
        /// Offset in movie units from the frame's X,Y to the point where it was grabbed.
        /// ToGuideSnap removes it so that the frame, not the cursor, lines up with guides. It is
        /// zeroed when a drag enters the control.
        /// </summary>
        HCPoint LastOffset = new HCPoint();
        /// <summary>
        /// Last raw mouse position. OnDoubleClick reads it, since it receives no coordinates of its
        /// own.
        /// </summary>
        HCPoint LastMove = new HCPoint();
        #endregion

        #region Drop
        /// <summary>
        /// Default size of the library item being dragged in. It sets the size of the preview
        /// rectangle and the half-size grid correction in OnDragOver.
        /// </summary>
        HCSize MyDropSize = new HCSize();
        /// <summary>
        /// Control pixel at the centre of the drop preview, or the position of the guide line being
        /// dragged in.
        /// </summary>
        HCPoint MyDropPoint = new HCPoint(0, 0);
        #endregion

        #region Selection
        /// <summary>
        /// Corners of the rubber band in control pixels. They follow the drag direction until
        /// GetSelection swaps them into top-left and bottom-right order.
        /// </summary>
        HCPoint StartGrab = new HCPoint();
        HCPoint EndGrab = new HCPoint();
        #endregion

        #region Linkers
        /// <summary>
        /// Time of the last mouse down. OnMouseMove ignores moves for 0.2 seconds after it, so a
        /// click that wobbles slightly does not nudge or resize the frame it just selected.
        /// </summary>
        DateTime InitalSelect = DateTime.Now;
        #endregion

        /// <summary>
        /// Sets up the control as a focusable drop target and subscribes to GlobalChange for
        /// repaint and saved-flag tracking. It then builds both menus. MyMenu ends up with Edit at
        /// 0, EditMovie 1, MoveToFront 2, MoveForward 3, MoveBackward 4, MoveToBack 5, Duplicate 6,
        /// FlipHorizontal 7, FlipVertical 8, Visible 9, Transition 10, Transform 11, Reset 12 and
        /// Delete 13.
        /// </summary>
        public MovieEditor()
        {
            
            base.IsSolid = true;
            base.Selectable = true;
            base.AllowDrop = true;
            // Starts in the saved state. GlobalChange_OnValueChanged clears it on the first edit
            // that counts.
            LocalChange.Saved = true;
            GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);
            GlobalChange.OnItemChanged += new VString(GlobalChange_OnItemChanged);

            // The second argument is the id that OnMenuPress switches on. The first argument and
            // the icon name do not affect which action runs.
            MyMovieMenu.AddItem(new HCMenuItem("~EditMovie", "EditMovie", "Movie", OnMenuPress));

            MyMenu.AddItem(new HCMenuItem("~Edit", "Edit", "Edit", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~EditMovie", "EditMovie", "Movie", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~MoveToFront", "MoveToFront", "Top", OnMenuPress));
            // Ctrl plus the plus key is attached as a shortcut to the MoveForward item. Ctrl plus
            // minus does the same for MoveBackward below.
            MyMenu.AddItem(new HCMenuItem("~MoveForward", "MoveForward", "Up", OnMenuPress, new ShortcutKey(new Keys[] { Keys.Control, Keys.Oemplus })));
            MyMenu.AddItem(new HCMenuItem("~MoveBackward", "MoveBackward", "Down", OnMenuPress, new ShortcutKey(new Keys[] { Keys.Control, Keys.OemMinus })));
            MyMenu.AddItem(new HCMenuItem("~MoveToBack", "MoveToBack", "Bottom", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~Duplicate", "Duplicate", "Copy", OnMenuPress, new ShortcutKey(new Keys[] { Keys.Control, Keys.D })));
            MyMenu.AddItem(new HCMenuItem("~FlipHorizontal", "FlipHorizontal", "FlipH", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~FlipVertical", "FlipVertical", "FlipV", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~Visible", "Visible", "Visible", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~Transition", "Transition", "Transition", OnMenuPress));
            MyMenu.AddItem(new HCMenuItem("~Transform", "Transform", "SizeAll", OnMenuPress, new ShortcutKey(new Keys[] { Keys.Control, Keys.T })));
            MyMenu.AddItem(new HCMenuItem("~Reset", "Reset", "Undo", OnMenuPress));
            // The id here is Delete, not DeleteFrame, because OnMenuPress matches Delete.
            // Ctrl+Delete and Ctrl+Backspace both run it.
            MyMenu.AddItem(new HCMenuItem("~DeleteFrame", "Delete", "Delete", OnMenuPress, new ShortcutKey(new Keys[] { Keys.Control, Keys.Delete }), new ShortcutKey(new Keys[] { Keys.Control, Keys.Back })));
            // Moving the control inside its parent, for example when scrolling, shifts the board
            // on screen, so the origin is reported again.
            LocationChanged += new VObject(MovieEditor_Move);
        }

        /// <summary>
        /// Updates Rulers
        /// </summary>
        public void UpdateRulers()
        {
            MovieEditor_Move(null);
        }

        /// <summary>
        /// Reports the screen position of the movie origin
        /// </summary>
        private void MovieEditor_Move(object sender)
        {
            if (OnMoveScroll != null)
            {
                // Movie origin in control pixels is (MyBorder / 2, MyBorder / 2), which is
                // (400,400). It is converted to screen coordinates because rulers outside this
                // control need absolute positions.
                HCPoint Origin = this.PointToScreen(new HCPoint(MyBorder / 2, MyBorder / 2));
                OnMoveScroll(Origin.X, Origin.Y, Zoom);
            }
        }

        /// <summary>
        /// Gets the Movie Border
        /// </summary>
        public int Border
        {
            // Full margin width, both sides together. Callers subtract half of it to find the
            // board's origin.
            get { return MyBorder; }
        }

        #region Drag

        bool MyShowDrop = false;
        /// <summary>
        /// The setter repaints only when the value actually changes, so drag events that fire many
        /// times do not queue redundant repaints.
        /// </summary>
        private bool ShowDrop
        {
            get { return MyShowDrop; }
            set
            {
                if (MyShowDrop != value)
                {
                    MyShowDrop = value;
                    this.Invalidate();
                }
            }
        }

        bool MyShowDropGuide = false;
        private bool ShowDropGuide
        {
            get { return MyShowDropGuide; }
            set
            {
                if (MyShowDropGuide != value)
                {
                    MyShowDropGuide = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Orientation of the guide being dragged in. OnRender reads it to draw a vertical or a
        /// horizontal preview line.
        /// </summary>
        bool MyDropGuideVertical = false;

        /// <summary>
        /// When an object is dragged onto the Movie Editor we prepare to drop it
        /// </summary>
        public override void OnDragEnter(HCDragEvent drgevent)
        {
            // Only the first format offered by the drag is inspected. Data carried in any other
            // format is ignored.
            string[] Formats = drgevent.GetFormats();
            object Data = drgevent.GetData(Formats[0]);
            object Item = null;
            if (Data is NamedObject)
            {
                Item = ((NamedObject)Data).Object;
            }
            else if (!MyMovie.LockGuide && MyMovie.ShowGuide && Data is GuideDrag)
            {
                this.ShowDropGuide = true;
                drgevent.Effect = DragDropEffects.Copy;
                MyDropGuideVertical = ((GuideDrag)Data).Vertical;
                this.MyDropPoint = base.ScreenToPoint(new HCPoint(drgevent.X, drgevent.Y));
                this.Invalidate();
            }
            if (Item is ILibraryItem)
            {
                ILibraryItem Drop = (ILibraryItem)Item;

                // Unknown, sequence, sequence item, FlashText and TextData items cannot be placed
                // on the board, so no preview is shown and no Copy effect is offered for them.
                if (Drop.Type != LibraryItemTypes.Unknown && Drop.Type != LibraryItemTypes.Sequence &&
                    Drop.Type != LibraryItemTypes.SequenceItem && Drop.Type != LibraryItemTypes.FlashText &&
                    Drop.Type != LibraryItemTypes.TextData)
                {
                    this.ShowDrop = true;
                    drgevent.Effect = DragDropEffects.Copy;
                    MyDropSize = Drop.DefaultSize;
                    MyDropPoint = base.ScreenToPoint(new HCPoint(drgevent.X, drgevent.Y));
                    // The offset is cleared so that guide snapping during this drag aligns the
                    // item itself, not the point of an earlier frame grab.
                    LastOffset = new HCPoint();
                    this.Invalidate();
                }
            }
            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// When an object leaves the the control stop drawing dropped objects
        /// </summary>
        public override void OnDragLeave()
        {
            // Both setters repaint only if the preview was showing, so leaving with nothing
            // dragged costs nothing.
            this.ShowDrop = false;
            this.ShowDropGuide = false;
        }

        /// <summary>
        /// Mouse leaves the Panel
        /// </summary>
        public override void OnMouseLeave()
        {
            // (-1, -1) tells the listener that the pointer is no longer over the board.
            if (OnMove != null)
            {
                OnMove(-1, -1);
            }
        }
        
        /// <summary>
        /// While an object is dragged over the control
        /// </summary>
        public override void OnDragOver(HCDragEvent drgevent)
        {
            HCPoint Pointer = new HCPoint(drgevent.X, drgevent.Y);
            Pointer = base.ScreenToPoint(Pointer);
            if (MyMovie.SnapToGrid)
            {
                ToSnap(ref Pointer);
                //Otherwise windows were not snapping correctly
                if (MyMovie.SnapToGrid)
                {
                    // Half the item size, modulo the grid step, is added back so that the item's
                    // edges rather than its centre fall on grid lines. Example: width 50, GridSize
                    // 20 gives 25 % 20 = 5; at zoom 200 that moves the point 10 pixels right.
                    int OffsetX = MyDropSize.Width / 2 % MyMovie.GridSize;
                    int OffsetY = MyDropSize.Height / 2 % MyMovie.GridSize;
                    Pointer.X += (int)Math.Round(OffsetX * (Zoom * .01));
                    Pointer.Y += (int)Math.Round(OffsetY * (Zoom * .01));
                }
            }
            if (MyMovie.SnapToGuide)
            {
                ToGuide(ref Pointer);
            }
            if (ShowDrop || ShowDropGuide)
            {
                MyDropPoint = Pointer;
                this.Invalidate();
            }
            if (OnMove != null)
            {
                // OnMove expects screen coordinates, so the snapped control point is converted
                // back.
                Pointer = base.PointToScreen(Pointer);
                
                // For a guide drag the listener gets the guide's position in movie units, not a
                // pointer position. The raw, unsnapped drag point is used. Example: X 500 at zoom
                // 200 gives (500 - 400) * 0.5 = 50. This runs only when OnMove has a handler.
                if (ShowDropGuide)
                {
                    string[] Formats = drgevent.GetFormats();
                    object Data = drgevent.GetData(Formats[0]);
                    if (Data is GuideDrag)
                    {
                        GuideDrag Drop = (GuideDrag)Data;
                        HCPoint Spot = new HCPoint(drgevent.X, drgevent.Y);
                        Spot = base.ScreenToPoint(Spot);
                        if (Drop.Vertical)
                        {
                            Drop.Value = (Spot.X - MyBorder / 2) * (100.0 / Zoom);
                        }
                        else
                        {
                            Drop.Value = (Spot.Y - MyBorder / 2) * (100.0 / Zoom);
                        }
                        // The GuideDrag's Value is broadcast through GlobalChange so that anything
                        // bound to it can show the new position. Because the sender is not null,
                        // this also clears LocalChange.Saved.
                        GlobalChange.ChangeValue(Data, "Value");
                    }
                }
                else
                {
                    OnMove(Pointer.X, Pointer.Y);
                }
            }
        }

        /// <summary>
        /// The object was dropped onto the Movie Editor, include it into the Movie
        /// </summary>
        public override void OnDragDrop(HCDragEvent drgevent)
        {
            this.Rendering = false;
            this.ShowDrop = false;
            this.ShowDropGuide = false;
            Focus();
            string[] Formats = drgevent.GetFormats();
            object Data = drgevent.GetData(Formats[0]);
            object Item = null;
            if (Data is NamedObject)
            {
                Item = ((NamedObject)Data).Object;
            }
            else if (!MyMovie.LockGuide && MyMovie.ShowGuide && Data is GuideDrag)
            {
                GuideDrag Drop = (GuideDrag)Data;
                HCPoint Spot = new HCPoint(drgevent.X, drgevent.Y);
                Spot = base.ScreenToPoint(Spot);
                // Maps the pixel to movie units through the control size. Example: movie width 640
                // at zoom 50 gives Size.Width 320 + 800 = 1120; X 560 gives 640 * (160 / 320) =
                // 320. This matches dividing by Zoom/100 as long as Refresh has sized the control
                // for the current zoom.
                int SpotX = Tools.RoundDouble(MyMovie.Width * ((double)(Spot.X - MyBorder / 2) / (double)(Size.Width - MyBorder)));
                int SpotY = Tools.RoundDouble(MyMovie.Height * ((double)(Spot.Y - MyBorder / 2) / (double)(Size.Height - MyBorder)));
                if (Drop.Vertical)
                {
                    // The guide is placed at the raw drop point, not at the snapped MyDropPoint
                    // that the preview showed.
                    MyMovie.CurrentScene.AddGuide(true, SpotX);
                }
                else
                {
                    MyMovie.CurrentScene.AddGuide(false, SpotY);
                }
            }
            // A library item is placed only if someone listens to OnDropSprite. Otherwise the drop
            // only clears the preview.
            if (Item is ILibraryItem && OnDropSprite != null)
            {
                ILibraryItem Drop = (ILibraryItem)Item;
                bool Drawme = true;

                // When editing a timeline, dropping a Movie-type item is checked with
                // TimelineLoopChecker. If it is refused, a message is shown and nothing is placed.
                // The casts require MyMovie to be TimelineData and the dropped item to be a
                // Timeline in this case.
                if (Drop.Type == LibraryItemTypes.Movie && MyMovie.ChangeName == ISceneNames.Timeline)
                {
                    if (!TimelineLoopChecker.AllowAddTimeline(((TimelineData)MyMovie).ParentMovie, (Drarevex.Common.Animation.Timeline)Drop, (TimelineData)MyMovie))
                    {
                        MessageForm.Show(this, Lang.Get("ErrorTimelineInfinite", ((NamedObject)Data).Name), Lang.Get("Timeline"), "Timeline", MessageBoxButtons.OK);
                        Drawme = false;
                    }
                }
                if (Drawme)
                {
                    HCPoint Spot = new HCPoint(drgevent.X, drgevent.Y);
                    Spot = base.ScreenToPoint(Spot);
                    int SpotX = Tools.RoundDouble(MyMovie.Width * ((double)(Spot.X - MyBorder / 2) / (double)(Size.Width - MyBorder)));
                    int SpotY = Tools.RoundDouble(MyMovie.Height * ((double)(Spot.Y - MyBorder / 2) / (double)(Size.Height - MyBorder)));
                    // The NamedObject's name is passed, not the item itself. The listener looks
                    // the item up and creates the sprite.
                    OnDropSprite(((NamedObject)Data).Name, SpotX, SpotY);
                    SystemInformation.DoEvents();
                    // The new sprite becomes CurrentOver with a Point grab type at the drop pixel.
                    // This reads SelectedFrame.Parent, so it depends on the OnDropSprite handlers
                    // having selected the new frame.
                    CurrentOver = new GrabDetails(LocalChange.Get(MyMovie).SelectedFrame.Parent, Spot, GrabType.Point);
                }
            }
            this.Rendering = true;
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// The Changing Time or Selected Sprite
        /// </summary>
        private void GlobalChange_OnItemChanged(string Value1)
        {
            switch (Value1)
            {
                case "TimelineSelectedFrame":
                    if (MyMovie != null && MyMovie.ChangeName == ISceneNames.Timeline)
                    {
                        this.Invalidate();
                    }
                    break;
                case "TimelineTime":
                    if (MyMovie != null && MyMovie.ChangeName == ISceneNames.Timeline)
                    {
                        MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);
                        this.Invalidate();
                    }
                    break;
                case "MovieSelectedFrame":
                    if (MyMovie != null && MyMovie.ChangeName == ISceneNames.Movie)
                    {
                        this.Invalidate();
                    }
                    break;
                case "MovieTime":
                    if (MyMovie != null && MyMovie.ChangeName == ISceneNames.Movie)
                    {
                        MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);
                        this.Invalidate();
                    }
                    break;
            }
        }

        /// <summary>
        /// Something Changed, we do not save yet since we don't know if its a change to the movie
        /// </summary>
        private void GlobalChange_OnValueChanged(object Value1, string Value2)
        {
            if (Value1 is ILibraryItem || Value1 is Layer)
            {
                this.Invalidate();
            }
            else if (Value1 is ITimelineFrame)
            {
                if (Value2 == "Time")
                {
                    // When the selected frame's time moves, a hidden selected frame that no longer
                    // sits at the current time is deselected, so it cannot stay selected while it
                    // is off the current time.
                    if (LocalChange.Get(MyMovie).SelectedFrame != null && !LocalChange.Get(MyMovie).SelectedFrame.Visible && LocalChange.Get(MyMovie).Time != LocalChange.Get(MyMovie).SelectedFrame.Time)
                    {
                        LocalChange.Get(MyMovie).SelectedFrame = null;
                    }
                }
                this.Invalidate();
            }
            else if (Value1 == MyMovie)
            {
                this.Refresh();
            }
            else if (Value1 is Scene)
            {
                this.Refresh();
            }
            else if (Value1 is Sprite)
            {
                switch (Value2)
                {
                    case "AddItem":
                    case "RemoveItem":
                        MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);
                        this.Invalidate();
                        break;
                    case "ItemName":
                        this.Invalidate();
                        break;
                }
            }
            // Marks the document unsaved for any change that has a sender. A change with a null
            // sender marks it unsaved only if the name neither starts with Check nor ends with
            // Interface. For example, ChangeValue(null, "CheckSomething") leaves Saved as it is.
            if (Value1 != null || (!Value2.StartsWith("Check") && !Value2.EndsWith("Interface")))
            {
                LocalChange.Saved = false;
            }
        }


        #endregion

        #region ScriptFunctions
        /// <summary>
        /// Rotate sprite left
        /// </summary>
        public void TurnLeft(int Distance)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Angle");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].Angle = Selected[Loop].Angle - (double)Distance;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Rotate sprite right
        /// </summary>
        public void TurnRight(int Distance)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Angle");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].Angle = Selected[Loop].Angle + (double)Distance;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Resize sprite
        /// </summary>
        public void MoveSize(int X, int Y)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(Selected, "ZoomX", "ZoomY");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    if (X != 0)
                    {
                        Selected[Loop].ZoomX = Selected[Loop].ZoomX + (double)X / 100;
                    }
                    if (Y != 0)
                    {
                        Selected[Loop].ZoomY = Selected[Loop].ZoomY + (double)Y / 100;
                    }
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Flip sprite horizontally
        /// </summary>
        public void FlipH()
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "ZoomX");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].ZoomX = -Selected[Loop].ZoomX;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Flip sprite vertically
        /// </summary>
        public void FlipV()
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "ZoomY");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].ZoomY = -Selected[Loop].ZoomY;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Reset sprite
        /// </summary>
        public void Reset()
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(Selected, "ZoomX", "ZoomY");
                ILibraryItem Item;
                HCSize Size;
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    // The library item is found by the parent sprite's ItemName, so each selected
                    // frame resets to its own item's size.
                    Item = MyMovie.Library[Selected[Loop].Parent.ItemName];
                    Size = Item.DefaultSize;
                    Selected[Loop].ZoomX = Size.Width * .01;
                    Selected[Loop].ZoomY = Size.Height * .01;
                }
                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(Selected, "Angle", "Opacity");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].Angle = new Degrees(0);
                    Selected[Loop].Opacity = new Percent(100);
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Move sprite left
        /// </summary>
        public void MoveLeft(int Distance)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "X");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].X = Selected[Loop].X - Distance;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Move sprite right
        /// </summary>
        public void MoveRight(int Distance)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "X");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].X = Selected[Loop].X + Distance;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Move sprite up
        /// </summary>
        public void MoveUp(int Distance)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Y");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].Y = Selected[Loop].Y - Distance;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Move sprite down
        /// </summary>
        public void MoveDown(int Distance)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                Rendering = false;
                ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Y");
                for (int Loop = 0; Loop < Selected.Length; Loop++)
                {
                    Selected[Loop].Y = Selected[Loop].Y + Distance;
                }
                Rendering = true;
            }
        }

        /// <summary>
        /// Adds a new layer to the current scene
        /// </summary>
        public Layer AddLayer()
        {
            return MyMovie.CurrentScene.AddLayer();
        }
        #endregion

        #region ScriptGetFunctions
        /// <summary>
        /// Find the best highest sprite selection
        /// </summary>
        public ITimelineFrame SelectNextFrame(Sprite NewSprite)
        {
            if (!NewSprite.UseTimeline)
            {
                if (NewSprite.StateFrame == LocalChange.Get(MyMovie).SelectedFrame)
                {
                    return LocalChange.Get(MyMovie).SelectedFrame;
                }
                LocalChange.Get(MyMovie).SelectedFrame = NewSprite.StateFrame;
                return LocalChange.Get(MyMovie).SelectedFrame;
            }
            for (int Loop = 0; Loop < NewSprite.Count; Loop++)
            {
                if (NewSprite[Loop] == LocalChange.Get(MyMovie).SelectedFrame)
                {
                    return LocalChange.Get(MyMovie).SelectedFrame;
                }
            }
            // A locked or hidden sprite, or one whose layer is locked or hidden, clears the
            // selection rather than picking a frame.
            if (NewSprite == null || NewSprite.Lock || NewSprite.Hidden || (NewSprite.Parent != null && NewSprite.Parent.Lock) || (NewSprite.Parent != null && NewSprite.Parent.Hidden))
            {
                LocalChange.Get(MyMovie).SelectedFrame = null;
                return null;
            }
            Frame Active = null;
            // Starts with the first frame and replaces it with any frame whose Time is at or
            // before the current time. The result is the last such frame in list order, or the
            // first frame if none is earlier. Example: times 0, 10, 20 at time 15 pick the frame
            // at 10. A frame at exactly 15 is picked as well.
            for (int Loop = 0; Loop < NewSprite.Count; Loop++)
            {
                if (Active == null || NewSprite[Loop].Time <= LocalChange.Get(MyMovie).Time)
                {
                    Active = NewSprite[Loop];
                }
            }
            LocalChange.Get(MyMovie).SelectedFrame = Active;
            return Active;
        }

        /// <summary>
        /// Find the best highest layer selection
        /// </summary>
        public ITimelineFrame SelectNextFrame(Layer NewLayer)
        {
            for (int Loop = 0; Loop < NewLayer.Count; Loop++)
            {
                for (int Loop2 = 0; Loop2 < NewLayer[Loop].Count; Loop2++)
                {
                    Sprite Parent = NewLayer[Loop];
                    if (Parent.UseTimeline)
                    {
                        if (Parent[Loop2] == LocalChange.Get(MyMovie).SelectedFrame)
                        {
                            return LocalChange.Get(MyMovie).SelectedFrame;
                        }
                    }
                    else
                    {
                        if (Parent.StateFrame == LocalChange.Get(MyMovie).SelectedFrame)
                        {
                            return LocalChange.Get(MyMovie).SelectedFrame;
                        }
                    }
                }
            }
            LocalChange.Get(MyMovie).SelectedFrame = null;
            return null;
        }

        /// <summary>
        /// Find the best highest script selection
        /// </summary>
        public ITimelineFrame SelectNextFrame(FrameScripts NewScripts)
        {
            for (int Loop = 0; Loop < NewScripts.Count; Loop++)
            {
                ITimelineFrame Active = NewScripts[Loop];
                if (Active == LocalChange.Get(MyMovie).SelectedFrame)
                {
                    return LocalChange.Get(MyMovie).SelectedFrame;
                }
            }
            LocalChange.Get(MyMovie).SelectedFrame = null;
            return null;
        }

        /// <summary>
        /// Movie scene that is being edited
        /// </summary>
        public ISceneHolder Movie
        {
            get { return MyMovie; }
        }
        #endregion

        #region ScriptSetters

        /// <summary>
        /// Clears the Movie of all sprites
        /// </summary>
        public void Clear()
        {
            MyMovie.Clear();
            Refresh();
        }

        /// <summary>
        /// Refreshes the Size of the movie
        /// </summary>
        public override void Refresh()
        {
            Size = new HCSize((MyMovie.Width * Zoom / 100) + MyBorder, (MyMovie.Height * Zoom / 100) + MyBorder);
            Invalidate();
        }

        /// <summary>
        /// Resizes the movie
        /// </summary>
        public void Load(ISceneHolder NewMovie)
        {
            MyMovie = NewMovie;
            Refresh();
        }

        /// <summary>
        /// Loads new frame into the Movie Editor
        /// </summary>
        public void Load(string NewFilename)
        {
            MyMovie.Load(this, NewFilename);
            Refresh();
        }

        /// <summary>
        /// Loads new library into Current Movie
        /// </summary>
        public void LoadLibrary(string NewFilename)
        {
            MyMovie.LoadLibrary(this, NewFilename);
            Refresh();
        }

        /// <summary>
        /// Tweaks the Zoom of Current Movie/Scene
        /// </summary>
        public int Zoom
        {
            get { return MyMovie.Zoom; }
            set
            {
                if (MyMovie.Zoom != value)
                {
                    MyMovie.Zoom = value;
                    this.Rendering = false;
                    Refresh();
                    this.Rendering = true;
                }
            }
        }

        #endregion

        #region MouseOver

        /// <summary>
        /// Gets the angle based on 2 points
        /// </summary>
        double GetAng(double AX, double AY, double BX, double BY)
        {
            if (AX == BX)
            {
                AX = AX + .1f;
            }
            double Angle = (double)Math.Atan(Math.Abs(AY - BY) / Math.Abs(AX - BX));
            Angle = Math.Abs(Angle);
            Angle *= 180 / Math.PI;
            if (BY >= AY && BX < AX)
            {
                Angle = 180 - Angle;
            }
            else if (BY < AY && BX < AX)
            {
                Angle = 180 + Angle;
            }
            else if (BY < AY && BX >= AX)
            {
                Angle = 360 - Angle;
            }
            return Angle;
        }

        /// <summary>
        /// Moves a point from a real point to a visual point
        /// </summary>
        private void ToSnap(ref int NewX, ref int NewY)
        {
            int HalfBorder = MyBorder / 2;
            NewX = NewX - HalfBorder;
            NewY = NewY - HalfBorder;
            int GridSize = Tools.RoundDouble(MyMovie.GridSize * Zoom * .01);
            NewX = HalfBorder + (GridSize * Tools.RoundDouble((double)NewX / (double)GridSize));
            NewY = HalfBorder + (GridSize * Tools.RoundDouble((double)NewY / (double)GridSize));
        }

        /// <summary>
        /// Moves a point from a real point to a visual point
        /// </summary>
        private void ToSnap(ref HCPoint NewP)
        {
            int NewX = NewP.X;
            int NewY = NewP.Y;
            ToSnap(ref NewX, ref NewY);
            NewP = new HCPoint(NewX, NewY);
        }

        /// <summary>
        /// Moves a point from a real point to a visual point
        /// </summary>
        private void ToGuide(ref HCPoint NewP)
        {
            int NewX = NewP.X;
            int NewY = NewP.Y;
            ToGuideSnap(ref NewX, ref NewY, (NewX - MyBorder / 2) * (100.0 / Zoom), (NewX - MyBorder / 2) * (100.0 / Zoom), MyDropSize.Width * (1.0 / Zoom), MyDropSize.Height * (1.0 / Zoom), 0.0);
            NewP = new HCPoint(NewX, NewY);
        }

        /// <summary>
        /// Moves a point checking for sprite over guide
        /// </summary>
        private void ToGuideSnap(ref int NewMouseX, ref int NewMouseY, Frame SpriteFrame)
        {
            ToGuideSnap(ref NewMouseX, ref NewMouseY, SpriteFrame.X, SpriteFrame.Y, SpriteFrame.ZoomX, SpriteFrame.ZoomY, (double)SpriteFrame.Angle);
        }

        /// <summary>
        /// Moves a point checking for sprite over guide
        /// </summary>
        private void ToGuideSnap(ref int NewMouseX, ref int NewMouseY, double FX, double FY, double FW, double FH, double FA)
        {
            int GuideSnapCheck = 8;
            Guide SceneGuide;
            double Value = 0;
            double ZoomFactor = Zoom / 100f;
            double Check = 0D;
            int ZoomX = Tools.RoundDouble(LastOffset.X * ZoomFactor);
            int ZoomY = Tools.RoundDouble(LastOffset.Y * ZoomFactor);
            int AngleInt = 0;
            NewMouseX -= ZoomX;
            NewMouseY -= ZoomY;
            for (int Loop = 0; Loop < MyMovie.CurrentScene.GuideCount; Loop++)
            {
                SceneGuide = MyMovie.CurrentScene.GetGuide(Loop);
                if (SceneGuide.Vertical)
                {
                    // Guide Value is in movie units; this converts it to a control pixel. Example:
                    // Value 50 at zoom 100 is pixel 450, so a point at 455 snaps to 450.
                    Value = MyBorder / 2 + Zoom / 100f * SceneGuide.Value;
                    if (NewMouseX > Value - GuideSnapCheck && NewMouseX < Value + GuideSnapCheck)
                    {
                        NewMouseX = Tools.RoundDouble(Value);
                    }
                    else
                    {
                        AngleInt = Tools.RoundDouble(FA);
                        if (AngleInt % 90 == 0)
                        {
                            // Angles of 0, 180 and 360 use the width (FW) as the half-extent for a
                            // vertical guide; every other multiple of 90 uses the height. Example:
                            // Check 30 and a point at 483 give 483 - 30 = 453, which is within 8
                            // of 450, so the point becomes 480 and that edge sits on the guide.
                            switch (AngleInt)
                            {
                                case 0:
                                case 180:
                                case 360:
                                    Check = Zoom / 2.0 * (Math.Abs(FW));
                                    break;
                                default:
                                    Check = Zoom / 2.0 * (Math.Abs(FH));
                                    break;
                            }
                            if (NewMouseX - Check > Value - GuideSnapCheck && NewMouseX - Check < Value + GuideSnapCheck)
                            {
                                NewMouseX = Tools.RoundDouble(Value + Check);
                            }
                            else if (NewMouseX + Check > Value - GuideSnapCheck && NewMouseX + Check < Value + GuideSnapCheck)
                            {
                                NewMouseX = Tools.RoundDouble(Value - Check);
                            }
                        }
                    }
                }
                else
                {
                    Value = MyBorder / 2 + Zoom / 100f * SceneGuide.Value;
                    if (NewMouseY > Value - GuideSnapCheck && NewMouseY < Value + GuideSnapCheck)
                    {
                        NewMouseY = Tools.RoundDouble(Value);
                    }
                    else
                    {
                        AngleInt = Tools.RoundDouble(FA);
                        if (AngleInt % 90 == 0)
                        {
                            // For horizontal guides the axes swap: 0, 180 and 360 use FH, and
                            // other right angles use FW.
                            switch (AngleInt)
                            {
                                case 0:
                                case 180:
                                case 360:
                                    Check = Zoom / 2.0 * (Math.Abs(FH));
                                    break;
                                default:
                                    Check = Zoom / 2.0 * (Math.Abs(FW));
                                    break;
                            }
                            if (NewMouseY - Check > Value - GuideSnapCheck && NewMouseY - Check < Value + GuideSnapCheck)
                            {
                                NewMouseY = Tools.RoundDouble(Value + Check);
                            }
                            else if (NewMouseY + Check > Value - GuideSnapCheck && NewMouseY + Check < Value + GuideSnapCheck)
                            {
                                NewMouseY = Tools.RoundDouble(Value - Check);
                            }
                        }
                    }
                }
            }
            NewMouseX += ZoomX;
            NewMouseY += ZoomY;
        }

        /// <summary>
        /// The users Mouse has moved
        /// </summary>
        public override void OnMouseMove(HCMouseEvent e)
        {
            if ((DateTime.Now - InitalSelect).TotalSeconds < .2)
            {
                return;
            }
            string Step = "";
            try
            {
                LastMove = new HCPoint(e.X, e.Y);
                bool HideMove = false;
                Step = "1";
                if (MyMovie != null && !MyMovie.LockGuide && GrabbedGuide)
                {
                    Step += "A";
                    // The guide moves by the mouse delta converted to movie units. Example: at
                    // zoom 200, moving 10 pixels right gives XDif = -10, so Value goes up by 5.
                    int XDif = LastGrab.X - e.X;
                    int YDif = LastGrab.Y - e.Y;
                    if (CurrentGuideOver.Vertical)
                    {
                        CurrentGuideOver.Value = CurrentGuideOver.Value - XDif * (100.0 / Zoom);
                    }
                    else
                    {
                        CurrentGuideOver.Value = CurrentGuideOver.Value - YDif * (100.0 / Zoom);
                    }
                    LastGrab = new HCPoint(e.X, e.Y);
                    HideMove = true;
                    base.Invalidate();
                }
                else if (this.GrabbedSelection)
                {
                    Step += "B";
                    EndGrab = new HCPoint(e.X, e.Y);
                    base.Invalidate();
                }
                else if (this.Grabbed)
                {
                    Step += "C";
                    ITimelineFrame Selected = LocalChange.Get(MyMovie).SelectedFrame;

                    int X = e.X;
                    int Y = e.Y;
                    double CX = 0;
                    double CY = 0;

                    Step += "_Ca_(" + CurrentOver + "," + Selected + "," + MyMovie.CurrentScene + ")";

                    // Handle drags are snapped to the grid; rotation is not, so it stays smooth.
                    if (MyMovie.SnapToGrid && CurrentOver.Type != GrabType.RotateCheck)
                    {
                        ToSnap(ref X, ref Y);
                        // For a plain move of an unrotated frame, CX and CY hold the correction
                        // that puts the frame's top-left corner on the grid. Example: GridSize 10,
                        // centre 53 and width 20 give X1 = 43, which rounds to 40, so CX = -3. The
                        // correction is added before the pixel-to-movie scaling.
                        if (CurrentOver.Type == GrabType.Move && Selected != null && (double)Selected.Angle == 0)
                        {
                            CenterBound Bound = Selected.CenterBounds;
                            double X1 = Bound.CenterX - Bound.Width / 2;
                            double Y1 = Bound.CenterY - Bound.Height / 2;
                            CX = MyMovie.GridSize * Math.Round(X1 / MyMovie.GridSize) - X1;
                            CY = MyMovie.GridSize * Math.Round(Y1 / MyMovie.GridSize) - Y1;
                        }
                    }
                    // Guide snapping applies only to moving a sprite that has a current frame, and
                    // only when the scene has guides.
                    if (MyMovie.SnapToGuide && MyMovie.CurrentScene.GuideCount > 0 && CurrentOver.Type == GrabType.Move && CurrentOver.Sprite != null && CurrentOver.Sprite.CurrentFrame != null)
                    {
                        ToGuideSnap(ref X, ref Y, CurrentOver.Sprite.CurrentFrame);
                    }
                    // Nothing is applied until the snapped point differs from LastGrab, so with
                    // the grid on the frame moves in whole grid steps.
                    if (X != LastGrab.X || Y != LastGrab.Y)
                    {
                        Step += "D";
                        double DiffX = (X - LastGrab.X + CX);
                        double DiffY = (Y - LastGrab.Y + CY);
                        // Converts the pixel delta to movie units. Example: at zoom 50, 10 pixels
                        // becomes 20 units.
                        DiffX *= 100.0 / Zoom;
                        DiffY *= 100.0 / Zoom;

                        // A is the direction of motion relative to the frame's own rotation. For
                        // RotateCheck it is measured from the sprite's CenterGrab to the cursor
                        // instead.
                        double A = 0;
                        if (CurrentOver.Type == GrabType.RotateCheck)
                        {
                            A = GetAng(CurrentOver.Sprite.CenterGrab.X, CurrentOver.Sprite.CenterGrab.Y, X, Y);
                        }
                        else
                        {
                            A = GetAng(LastGrab.X, LastGrab.Y, X, Y);
                        }
                        if (CurrentOver.Sprite.CurrentFrame != null)
                        {
                            A -= (double)CurrentOver.Sprite.CurrentFrame.ActualAngle;
                        }
                        A *= Math.PI / 180;


                        // Splits the motion into the frame's local axes: X2 along its width, Y2
                        // along its height. Example: a frame at 90 degrees dragged straight down
                        // by 10 gives A = 90 - 90 = 0, so X2 = 10 and Y2 = 0.
                        double Distance = Math.Sqrt((DiffX * DiffX) + (DiffY * DiffY));
                        double X2 = Distance * Math.Cos(A);
                        double Y2 = Distance * Math.Sin(A);

                        double Scale = 0;

                        // Pointer reporting is hidden during moves and size handles and shown for
                        // Point, rotation and None grabs.
                        HideMove = !(CurrentOver.Type == GrabType.Point || CurrentOver.Type == GrabType.RotateCheck || CurrentOver.Type == GrabType.None);

                        ITimelineFrame[] SelectedFrames = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                        double ScaleValue = 1.0 / 100.0;

                        double CenterX = 0;
                        double CenterY = 0;

                        this.Rendering = false;

                        Step += "E " + CurrentOver.Type + " ";

                        switch (CurrentOver.Type)
                        {
                            case GrabType.Move:
                                // All selected frames move by the same movie-unit delta. Undo
                                // stores X and Y first, so the whole step undoes as one.
                                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(SelectedFrames, "X", "Y");
                                for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                {
                                    SelectedFrames[Loop].X = SelectedFrames[Loop].X + DiffX;
                                    SelectedFrames[Loop].Y = SelectedFrames[Loop].Y + DiffY;
                                }
                                break;
                            case GrabType.RotateCheck:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "Angle");
                                for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                {
                                    // The angle grows by twice the part of the motion that is
                                    // perpendicular to the line from the centre. The cursor is
                                    // then turned to match the primary selected frame.
                                    SelectedFrames[Loop].Angle = SelectedFrames[Loop].Angle + (Y2 * 2);
                                }
                                base.Cursor = Tools.GetAngleCursor(((double)(Selected.ActualAngle + 90)));
                                break;
                            // Size1 moves the left and top edges and keeps the right and bottom
                            // fixed: width and height shrink by X2 and Y2, and the centre shifts
                            // by half of that along the rotated axes. Example at angle 0 with X2 =
                            // 10: width 100 becomes 90 and the centre moves +5, so the right edge
                            // stays put.
                            case GrabType.Size1:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                // With the add modifier held, the size changes proportionally.
                                // Scale = 1 + mean(X2, Y2) / 100 / mean zoom. Example: X2 = Y2 =
                                // 10 with zooms of 1 gives 1.1, so width 100 becomes 100 / 1.1 ≈
                                // 90.9. The centre moves so that the opposite corner stays fixed.
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + (X2 + Y2) / 2 * ScaleValue / ((SelectedFrames[Loop].ZoomX + SelectedFrames[Loop].ZoomY) / 2);
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterX = Bound.Width / Scale - Bound.Width;
                                        CenterY = Bound.Height / Scale - Bound.Height;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX - CenterX * DX1 * .5 - CenterY * DX2 * .5, Bound.CenterY - CenterX * DY1 * .5 - CenterY * DY2 * .5, Bound.Width + CenterX, Bound.Height + CenterY);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + X2 * DX1 * .5 + Y2 * DX2 * .5, Bound.CenterY + X2 * DY1 * .5 + Y2 * DY2 * .5, Bound.Width - X2, Bound.Height - Y2);
                                    }
                                }
                                break;
                            // Size2 moves the top edge only: height shrinks by Y2 and the centre
                            // moves half that along the axis at angle + 270. Held with the add
                            // modifier, the width also changes by the Scale that Y2 produces.
                            case GrabType.Size2:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + -Y2 * ScaleValue / SelectedFrames[Loop].ZoomY;
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterX = Bound.Width / Scale - Bound.Width;
                                        double Direction = Math.PI * (((double)(SelectedFrames[Loop].ActualAngle + 270) / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX - Y2 * DX1 * .5, Bound.CenterY - Y2 * DY1 * .5, Bound.Width - CenterX, Bound.Height - Y2);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)(SelectedFrames[Loop].ActualAngle + 270) / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX - Y2 * DX1 * .5, Bound.CenterY - Y2 * DY1 * .5, Bound.Width, Bound.Height - Y2);
                                    }
                                }
                                break;
                            // Size3 moves the right and top edges: width grows by X2 and height
                            // shrinks by Y2, with the centre shifted half of each along the
                            // rotated axes.
                            case GrabType.Size3:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + (-X2 + Y2) / 2 * ScaleValue / ((SelectedFrames[Loop].ZoomX + SelectedFrames[Loop].ZoomY) / 2);
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterX = Bound.Width / Scale - Bound.Width;
                                        CenterY = Bound.Height / Scale - Bound.Height;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + CenterX * DX1 * .5 - CenterY * DX2 * .5, Bound.CenterY + CenterX * DY1 * .5 - CenterY * DY2 * .5, Bound.Width + CenterX, Bound.Height + CenterY);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + X2 * DX1 * .5 + Y2 * DX2 * .5, Bound.CenterY + X2 * DY1 * .5 + Y2 * DY2 * .5, Bound.Width + X2, Bound.Height - Y2);
                                    }
                                }
                                break;
                            // Size4 moves the right edge only: width grows by X2 and the centre
                            // moves half that along the frame's angle. Held with the add modifier,
                            // the height also changes by the Scale that X2 produces.
                            case GrabType.Size4:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + -X2 * ScaleValue / SelectedFrames[Loop].ZoomX;
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterY = Bound.Height / Scale - Bound.Height;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + X2 * DX1 * .5, Bound.CenterY + X2 * DY1 * .5, Bound.Width + X2, Bound.Height + CenterY);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + X2 * DX1 * .5, Bound.CenterY + X2 * DY1 * .5, Bound.Width + X2, Bound.Height);
                                    }
                                }
                                break;
                            // Size5 moves the right and bottom edges: width and height grow by X2
                            // and Y2, so the top-left corner stays fixed.
                            case GrabType.Size5:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + (-X2 - Y2) / 2 * ScaleValue / ((SelectedFrames[Loop].ZoomX + SelectedFrames[Loop].ZoomY) / 2);
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterX = Bound.Width / Scale - Bound.Width;
                                        CenterY = Bound.Height / Scale - Bound.Height;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + CenterX * DX1 * .5 + CenterY * DX2 * .5, Bound.CenterY + CenterX * DY1 * .5 + CenterY * DY2 * .5, Bound.Width + CenterX, Bound.Height + CenterY);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + X2 * DX1 * .5 + Y2 * DX2 * .5, Bound.CenterY + X2 * DY1 * .5 + Y2 * DY2 * .5, Bound.Width + X2, Bound.Height + Y2);
                                    }
                                }
                                break;
                            // Size6 moves the bottom edge only, along the axis at angle + 90. Held
                            // with the add modifier, the width also changes by the Scale that Y2
                            // produces.
                            case GrabType.Size6:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + -Y2 * ScaleValue / SelectedFrames[Loop].ZoomY;
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterX = Bound.Width / Scale - Bound.Width;
                                        double Direction = Math.PI * (((double)(SelectedFrames[Loop].ActualAngle + 90) / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + Y2 * DX1 * .5, Bound.CenterY + Y2 * DY1 * .5, Bound.Width + CenterX, Bound.Height + Y2);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)(SelectedFrames[Loop].ActualAngle + 90) / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + Y2 * DX1 * .5, Bound.CenterY + Y2 * DY1 * .5, Bound.Width, Bound.Height + Y2);
                                    }
                                }
                                break;
                            // Size7 moves the left and bottom edges: width shrinks by X2 and
                            // height grows by Y2, so the top-right corner stays fixed.
                            case GrabType.Size7:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + (X2 - Y2) / 2 * ScaleValue / ((SelectedFrames[Loop].ZoomX + SelectedFrames[Loop].ZoomY) / 2);
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterX = Bound.Width / Scale - Bound.Width;
                                        CenterY = Bound.Height / Scale - Bound.Height;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX - CenterX * DX1 * .5 + CenterY * DX2 * .5, Bound.CenterY - CenterX * DY1 * .5 + CenterY * DY2 * .5, Bound.Width + CenterX, Bound.Height + CenterY);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)SelectedFrames[Loop].ActualAngle / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        Direction += Math.PI / 2;
                                        double DX2 = Math.Cos(Direction);
                                        double DY2 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX + X2 * DX1 * .5 + Y2 * DX2 * .5, Bound.CenterY + X2 * DY1 * .5 + Y2 * DY2 * .5, Bound.Width - X2, Bound.Height + Y2);
                                    }
                                }
                                break;
                            // Size8 moves the left edge only, along the axis at angle + 180. Held
                            // with the add modifier, the height also changes by the Scale that X2
                            // produces.
                            case GrabType.Size8:
                                LocalChange.Get(MyMovie).Undo.ChangeProperty(SelectedFrames, "CenterBounds");
                                if (KeyboardInfo.IsAddPressed)
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        Scale = 1 + -X2 * ScaleValue / SelectedFrames[Loop].ZoomX;
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        CenterY = Bound.Height / Scale - Bound.Height;
                                        double Direction = Math.PI * (((double)(SelectedFrames[Loop].ActualAngle + 180) / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX - X2 * DX1 * .5, Bound.CenterY - X2 * DY1 * .5, Bound.Width - X2, Bound.Height - CenterY);
                                    }
                                }
                                else
                                {
                                    for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                    {
                                        CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                        double Direction = Math.PI * (((double)(SelectedFrames[Loop].ActualAngle + 180) / 180));
                                        double DX1 = Math.Cos(Direction);
                                        double DY1 = Math.Sin(Direction);
                                        SelectedFrames[Loop].CenterBounds = new CenterBound(Bound.CenterX - X2 * DX1 * .5, Bound.CenterY - X2 * DY1 * .5, Bound.Width - X2, Bound.Height);
                                    }
                                }
                                break;
                            // Treats the frame's width as a line from a start point to an end
                            // point. The start point follows the mouse and the end point stays
                            // fixed; the new centre is their midpoint, the width their distance,
                            // and the angle is recomputed from them. The height is kept.
                            case GrabType.Radius:
                                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(SelectedFrames, "CenterBounds", "Angle");
                                double L1 = 0;
                                double L2 = 0;
                                double X1 = 0;
                                double Y1 = 0;
                                double Radius = 0;
                                for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                {
                                    double Angle = (double)SelectedFrames[Loop].Angle * (Math.PI / 180);
                                    CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                    L1 = Bound.CenterX - (Bound.Width * .5 * Math.Cos(Angle)) + DiffX;
                                    L2 = Bound.CenterY - (Bound.Width * .5 * Math.Sin(Angle)) + DiffY;
                                    X1 = Bound.CenterX + (Bound.Width * .5 * Math.Cos(Angle));
                                    Y1 = Bound.CenterY + (Bound.Width * .5 * Math.Sin(Angle));
                                    Radius = Math.Sqrt((L1 - X1) * (L1 - X1) + (L2 - Y1) * (L2 - Y1));
                                    SelectedFrames[Loop].CenterBounds = new CenterBound((L1 + X1) * .5, (L2 + Y1) * .5, Radius, Bound.Height);
                                    SelectedFrames[Loop].Angle = new Degrees(Tools.GetAngle(L1, L2, X1, Y1));
                                }
                                break;
                            // Same line model as Radius, but the end point follows the mouse while
                            // the start point stays fixed.
                            case GrabType.Size9:
                                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(SelectedFrames, "CenterBounds", "Angle");
                                for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                {
                                    double Angle = (double)SelectedFrames[Loop].Angle * (Math.PI / 180);
                                    CenterBound Bound = SelectedFrames[Loop].CenterBounds;
                                    double StartX = Bound.CenterX - (Bound.Width * .5 * Math.Cos(Angle));
                                    double StartY = Bound.CenterY - (Bound.Width * .5 * Math.Sin(Angle));
                                    double EndX = Bound.CenterX + (Bound.Width * .5 * Math.Cos(Angle)) + DiffX;
                                    double EndY = Bound.CenterY + (Bound.Width * .5 * Math.Sin(Angle)) + DiffY;
                                    double Length = Math.Sqrt((StartX - EndX) * (StartX - EndX) + (StartY - EndY) * (StartY - EndY));
                                    SelectedFrames[Loop].CenterBounds = new CenterBound((StartX + EndX) * .5, (StartY + EndY) * .5, Length, Bound.Height);
                                    SelectedFrames[Loop].Angle = new Degrees(Tools.GetAngle(StartX, StartY, EndX, EndY));
                                }
                                break;
                            // CAngle and CRadius are a polar offset in the frame's local axes. The
                            // offset is converted to X,Y, moved by (X2, Y2) and converted back.
                            // When the new X is exactly 0 the angle stays at 0.
                            case GrabType.Point:
                                LocalChange.Get(MyMovie).Undo.ChangeTwoProperties(SelectedFrames, "CAngle", "CRadius");
                                for (int Loop = 0; Loop < SelectedFrames.Length; Loop++)
                                {
                                    double OffsetAngle = (Math.PI / 180) * SelectedFrames[Loop].CAngle;
                                    double OffsetX = SelectedFrames[Loop].CRadius * Math.Cos(OffsetAngle);
                                    double OffsetY = SelectedFrames[Loop].CRadius * Math.Sin(OffsetAngle);
                                    double MovedX = OffsetX + X2;
                                    double MovedY = OffsetY + Y2;
                                    double MovedRadius = Math.Sqrt((MovedX * MovedX) + (MovedY * MovedY));
                                    double MovedAngle = 0;
                                    if (MovedX > 0)
                                    {
                                        MovedAngle = Math.Atan(MovedY / MovedX);
                                    }
                                    else if (MovedX < 0)
                                    {
                                        MovedAngle = Math.PI - Math.Atan(MovedY / -MovedX);
                                    }

                                    SelectedFrames[Loop].CRadius = (MovedRadius);
                                    SelectedFrames[Loop].CAngle = (MovedAngle * 180 / Math.PI);
                                }
                                break;
                        }
                        base.Rendering = true;
                        // The property panel and the selection box follow the primary frame.
                        GlobalChange.ChangeValue(Selected, CurrentOver.Type.ToString());
                        // Storing the snapped point, not e.X and e.Y, keeps the next delta
                        // measured from where this step actually landed.
                        LastGrab = new HCPoint(X, Y);
                    }
                }
                else
                {
                    Step += "G";
                    // With no button held, hit-test so that the cursor and CurrentOver match what
                    // is under the pointer.
                    CheckMove(CurrentOver, e.X, e.Y);
                }
                if (OnMove != null)
                {
                    Step += "F";
                    if (HideMove)
                    {
                        OnMove(-1, -1);
                    }
                    else
                    {
                        HCPoint Pointer = new HCPoint(e.X, e.Y);
                        // The reported position is grid-snapped when the grid is on, so rulers
                        // show where a drop or move would land.
                        if (MyMovie.SnapToGrid)
                        {
                            ToSnap(ref Pointer);
                        }
                        Pointer = base.PointToScreen(Pointer);
                        OnMove(Pointer.X, Pointer.Y);
                    }
                }
            }
            catch (Exception Error)
            {
                Tools.TrackError("Temp Editor Move " + Step + " " + Error.Message);
            }
        }

        HCSize CurrentSize = new HCSize();

        /// <summary>
        /// Gets the Current guide the mouse is over
        /// </summary>
        private Guide MouseOverGuide(int X, int Y)
        {
            if (!MyMovie.LockGuide && MyMovie.CurrentScene != null && MyMovie.CurrentScene.GuideCount > 0)
            {
                double SpotX = (X - MyBorder / 2) * (100.0 / Zoom);
                double SpotY = (Y - MyBorder / 2) * (100.0 / Zoom);
                Guide Active = null;
                for (int Loop = 0; Loop < MyMovie.CurrentScene.GuideCount; Loop++)
                {
                    Active = MyMovie.CurrentScene.GetGuide(Loop);
                    if (Active.Vertical)
                    {
                        if (SpotX > Active.Value - 2 && SpotX < Active.Value + 2)
                        {
                            return Active;
                        }
                    }
                    else
                    {
                        if (SpotY > Active.Value - 2 && SpotY < Active.Value + 2)
                        {
                            return Active;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the Object under our Mouse
        /// </summary>
        private void CheckMove(GrabDetails CurrentGrab, int X, int Y)
        {
            if (!MyMovie.LockGuide)
            {
                CurrentGuideOver = MouseOverGuide(X, Y);
                if (CurrentGuideOver != null)
                {
                    if (CurrentGuideOver.Vertical)
                    {
                        base.Cursor = HCCursor.VSplit;
                    }
                    else
                    {
                        base.Cursor = HCCursor.HSplit;
                    }
                    return;
                }
            }
            ITimelineFrame Selected = LocalChange.Get(MyMovie).SelectedFrame;
            GrabDetails HitGrab = MyMovie.OnMouseMove(true, Selected, MyMovie.Library, X, Y);
            if (HitGrab != CurrentOver)
            {
                CurrentOver = HitGrab;
                if (HitGrab != null)
                {
                    if (Selected == null || Selected.Parent != HitGrab.Sprite)
                    {
                        // Because the type is forced to Move whenever Selected is null, the cases
                        // below that read Selected.ActualAngle are only reached with a selection.
                        HitGrab.Type = GrabType.Move;
                    }
                    switch (HitGrab.Type)
                    {
                        case GrabType.Move:
                            if (Selected != null && Selected.Parent == HitGrab.Sprite)
                            {
                                base.Cursor = HCCursor.SizeAll;
                            }
                            else
                            {
                                base.Cursor = HCCursor.Hand;
                            }
                            break;
                        case GrabType.Size1:
                        case GrabType.Size5:
                            // Resize cursors follow the frame's rotation: diagonal handles at +45
                            // and +135, edge handles at +90 and 0.
                            base.Cursor = Tools.GetAngleCursor((double)(Selected.ActualAngle + 45));
                            break;
                        case GrabType.Size2:
                        case GrabType.Size6:
                            base.Cursor = Tools.GetAngleCursor((double)(Selected.ActualAngle + 90));
                            break;
                        case GrabType.Size3:
                        case GrabType.Size7:
                            base.Cursor = Tools.GetAngleCursor((double)(Selected.ActualAngle + 135));
                            break;
                        case GrabType.Size4:
                        case GrabType.Size8:
                            base.Cursor = Tools.GetAngleCursor((double)Selected.ActualAngle);
                            break;
                        case GrabType.RotateCheck:
                            base.Cursor = Tools.GetAngleCursor((double)(Selected.ActualAngle + 90));
                            break;
                        case GrabType.Radius:
                        case GrabType.Size9:
                            base.Cursor = HCCursor.Hand;
                            break;
                        case GrabType.Point:
                            base.Cursor = HCCursor.Cross;
                            break;
                    }
                }
                else
                {
                    base.Cursor = HCCursor.Default;
                }
            }
            else
            {
                base.Cursor = HCCursor.Default;
            }
        }

        /// <summary>
        /// The state our mouse was when we grabbed the sprite
        /// </summary>
        bool Grabbed = false;
        /// <summary>
        /// Grabbed marks a frame drag, GrabbedGuide a guide drag and GrabbedSelection a rubber
        /// band. OnMouseDown sets at most one of them and OnMouseUp clears them.
        /// </summary>
        bool GrabbedGuide = false;
        bool GrabbedSelection = false;

        /// <summary>
        /// Gets the Current sprite the mouse is over
        /// </summary>
        GrabDetails CurrentOver = null;
        /// <summary>
        /// The guide under the pointer, set by CheckMove. It becomes the dragged guide on mouse
        /// down and is cleared if the guide is dropped outside the visible area.
        /// </summary>
        Guide CurrentGuideOver = null;

        /// <summary>
        /// The Mouse was pressed down
        /// </summary>
        public override void OnMouseDown(HCMouseEvent e)
        {
            Focus();
            if (!MyMovie.LockGuide && CurrentGuideOver != null)
            {
                LastGrab = new HCPoint(e.X, e.Y);
                this.GrabbedGuide = true;
                // Announces the guide being grabbed. Since the sender is not null, this also marks
                // the document unsaved.
                GlobalChange.ChangeValue(CurrentGuideOver, "Value");
            }
            else if (CurrentOver != null && CurrentOver.Sprite != null && KeyboardInfo.IsRemovePressed)
            {
                this.Rendering = false;
                LocalChange.Get(MyMovie).DeselectFrame(CurrentOver.Sprite.CurrentFrame);
                this.Rendering = true;
            }
            else if (CurrentOver != null && CurrentOver.Sprite != null && CurrentOver.Sprite.CurrentFrame == LocalChange.Get(MyMovie).SelectedFrame)
            {
                this.Rendering = false;
                InitalSelect = DateTime.Now;
                int X = e.X;
                int Y = e.Y;
                if (CurrentOver.Sprite.CurrentFrame != null)
                {
                    double SpotX = (X - MyBorder / 2) * (100.0 / Zoom);
                    double SpotY = (Y - MyBorder / 2) * (100.0 / Zoom);
                    // Stores where inside the frame it was grabbed, in movie units. Example: pixel
                    // (500,440) at zoom 200 is (50,20); with frame X,Y of (40,10), LastOffset is
                    // (10,10).
                    LastOffset = new HCPoint(Tools.RoundDouble(SpotX - CurrentOver.Sprite.CurrentFrame.X), Tools.RoundDouble(SpotY - CurrentOver.Sprite.CurrentFrame.Y));
                }
                else
                {
                    LastOffset = new HCPoint(0, 0);
                }

                if (MyMovie.SnapToGrid && CurrentOver.Type != GrabType.RotateCheck)
                {
                    // LastGrab is snapped in the same way OnMouseMove snaps, so the first move
                    // delta is whole grid steps.
                    ToSnap(ref X, ref Y);
                }
                LastGrab = new HCPoint(X, Y);
                this.Grabbed = true;
                this.Invalidate();
                this.Rendering = true;
            }
            else
            {
                this.Rendering = false;
                InitalSelect = DateTime.Now;
                if (CurrentOver != null && CurrentOver.Sprite != null && CurrentOver.Type != GrabType.None)
                {
                    if (LocalChange.Get(MyMovie).SelectedFrame != CurrentOver.Sprite.CurrentFrame)
                    {
                        // With the add modifier, or when the frame is already part of a
                        // multi-selection, it is added through SelectFrame and the rest of the
                        // selection is kept. A plain click replaces the selection.
                        if (KeyboardInfo.IsAddPressed || LocalChange.Get(MyMovie).HasSelectedFrame(CurrentOver.Sprite.CurrentFrame))
                        {
                            LocalChange.Get(MyMovie).SelectFrame(CurrentOver.Sprite.CurrentFrame);
                        }
                        else
                        {
                            LocalChange.Get(MyMovie).SelectedFrame = CurrentOver.Sprite.CurrentFrame;
                        }
                    }
                    if (CurrentOver.Sprite.CurrentFrame == LocalChange.Get(MyMovie).SelectedFrame)
                    {
                        int X = e.X;
                        int Y = e.Y;
                        if (CurrentOver.Sprite.CurrentFrame != null)
                        {
                            double SpotX = (X - MyBorder / 2) * (100.0 / Zoom);
                            double SpotY = (Y - MyBorder / 2) * (100.0 / Zoom);
                            LastOffset = new HCPoint(Tools.RoundDouble(SpotX - CurrentOver.Sprite.CurrentFrame.X), Tools.RoundDouble(SpotY - CurrentOver.Sprite.CurrentFrame.Y));
                        }
                        else
                        {
                            LastOffset = new HCPoint(0, 0);
                        }
                        if (MyMovie.SnapToGrid && CurrentOver.Type != GrabType.RotateCheck)
                        {
                            ToSnap(ref X, ref Y);
                        }
                        LastGrab = new HCPoint(X, Y);
                        this.Grabbed = true;
                    }
                }
                else
                {
                    bool KeyPressed = KeyboardInfo.IsAddPressed;
                    bool RemovePressed = !KeyPressed && KeyboardInfo.IsRemovePressed;
                    bool Redraw = false;
                    // A plain press on empty space clears the selection first, so the rubber band
                    // builds a fresh one. With add or remove held, the existing selection is kept
                    // for GetSelection to change.
                    if (!KeyPressed && !RemovePressed && LocalChange.Get(MyMovie).SelectedFrame != null)
                    {
                        Redraw = true;
                        LocalChange.Get(MyMovie).SelectedFrame = null;
                    }
                    this.EndGrab = new HCPoint(e.X, e.Y);
                    this.StartGrab = new HCPoint(this.EndGrab.X, this.EndGrab.Y);
                    GrabbedSelection = true;
                    if (Redraw)
                    {
                        this.Invalidate();
                    }
                }
                this.Rendering = true;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The Mouse was release
        /// </summary>
        public override void OnMouseUp(HCMouseEvent e)
        {
            this.Rendering = false;
            if (GrabbedGuide)
            {
                GrabbedGuide = false;
                if (Parent != null)
                {
                    // The parent's visible area in this control's pixels. Example: with Left =
                    // -300 and a parent width of 600, x runs from 300 to 900, so a vertical guide
                    // at Value -150 (pixel 250 at zoom 100) is removed.
                    HCRectangle VisibleArea = new HCRectangle(-Left, -Top, Parent.Bounds.Width, Parent.Bounds.Height);
                    double SpotX = MyBorder / 2 + (CurrentGuideOver.Value * (Zoom / 100.0));
                    if (CurrentGuideOver.Vertical)
                    {
                        if (SpotX < VisibleArea.Left || SpotX > VisibleArea.Right)
                        {
                            MyMovie.CurrentScene.RemoveGuide(CurrentGuideOver);
                            CurrentGuideOver = null;
                        }
                    }
                    else
                    {
                        if (SpotX < VisibleArea.Top || SpotX > VisibleArea.Bottom)
                        {
                            MyMovie.CurrentScene.RemoveGuide(CurrentGuideOver);
                            CurrentGuideOver = null;
                        }
                    }
                }
            }
            else if (GrabbedSelection)
            {
                GrabbedSelection = false;
                EndGrab = new HCPoint(e.X, e.Y);
                GetSelection();
                this.Invalidate();
            }
            if (Grabbed)
            {
                Grabbed = false;
                this.Invalidate();
            }
            switch (e.Button)
            {
                case MouseKeys.Right:
                    if (LocalChange.Get(MyMovie).SelectedFrame != null && !LocalChange.Get(MyMovie).SelectedFrame.IsScript)
                    {
                        ILibraryItem SpriteItem = MyMovie.Library[LocalChange.Get(MyMovie).SelectedFrame.Parent.ItemName];
                        if (SpriteItem != null)
                        {
                            Sprite SelectedSprite = LocalChange.Get(MyMovie).SelectedFrame.Parent;
                            Layer SpriteLayer = SelectedSprite.Parent;
                            int SpriteIndex = -1;
                            for (int Loop = 0; Loop < SpriteLayer.Count; Loop++)
                            {
                                if (SelectedSprite == SpriteLayer[Loop])
                                {
                                    SpriteIndex = Loop;
                                    break;
                                }
                            }
                            // The sprite's index in its layer decides which ordering items show,
                            // with index 0 as the front. Example: 5 sprites at index 1 shows
                            // MoveToFront, MoveBackward and MoveToBack and hides MoveForward (1 >
                            // 1 is false).
                            MyMenu[2].Visible = (SpriteIndex != 0);
                            MyMenu[3].Visible = (SpriteIndex > 1);
                            MyMenu[4].Visible = (SpriteIndex < SpriteLayer.Count - 2);
                            MyMenu[5].Visible = (SpriteIndex != SpriteLayer.Count - 1);
                            // The Visible and Transition items show the primary frame's current
                            // flags as check marks.
                            MyMenu[9].Checked = LocalChange.Get(MyMovie).SelectedFrame.Visible;
                            MyMenu[10].Checked = LocalChange.Get(MyMovie).SelectedFrame.Transition;
                            base.Controls.HostForm.ShowPopup(MyMenu, this, new HCPoint(e.X, e.Y));
                        }
                    }
                    else
                    {
                        // With no selection, or a script frame selected, only the movie menu is
                        // offered.
                        base.Controls.HostForm.ShowPopup(MyMovieMenu, this, new HCPoint(e.X, e.Y));
                    }
                    break;
            }
            base.OnMouseUp(e);
            this.Rendering = true;
        }

        /// <summary>
        /// Gets the selection of points from the screen
        /// </summary>
        private bool GetSelection()
        {
            bool HasSelection = false;
            bool KeyPressed = KeyboardInfo.IsAddPressed;
            bool RemovePressed = !KeyPressed && KeyboardInfo.IsRemovePressed;
            if (this.StartGrab.X != this.EndGrab.X && this.StartGrab.Y != this.EndGrab.Y)
            {
                int Swap;
                if (this.StartGrab.X > this.EndGrab.X)
                {
                    Swap = this.StartGrab.X;
                    this.StartGrab.X = this.EndGrab.X;
                    this.EndGrab.X = Swap;
                }
                if (this.StartGrab.Y > this.EndGrab.Y)
                {
                    Swap = this.StartGrab.Y;
                    this.StartGrab.Y = this.EndGrab.Y;
                    this.EndGrab.Y = Swap;
                }
                HCRectangle Selection = new HCRectangle(this.StartGrab.X, this.StartGrab.Y, this.EndGrab.X - this.StartGrab.X, this.EndGrab.Y - this.StartGrab.Y);
                for (int Loop = 0; Loop < MyMovie.CurrentScene.LayerCount; Loop++)
                {
                    Layer SceneLayer = MyMovie.CurrentScene[Loop];
                    if (!SceneLayer.Lock)
                    {
                        for (int Loop2 = 0; Loop2 < SceneLayer.Count; Loop2++)
                        {
                            Sprite ActiveSprite = SceneLayer[Loop2];
                            if (!ActiveSprite.Lock && !ActiveSprite.Hidden)
                            {
                                Frame ActiveFrame = ActiveSprite.IsFrameInSelection(Selection);
                                if (ActiveFrame != null)
                                {
                                    if (RemovePressed)
                                    {
                                        LocalChange.Get(MyMovie).DeselectFrame(ActiveFrame);
                                    }
                                    else
                                    {
                                        LocalChange.Get(MyMovie).SelectFrame(ActiveFrame);
                                    }
                                    HasSelection = true;
                                }
                            }
                        }
                    }
                }
            }
            return HasSelection;
        }

        /// <summary>
        /// The Mouse was double clicked
        /// </summary>
        public override bool OnDoubleClick()
        {
            CheckMove(null, LastMove.X, LastMove.Y);
            ITimelineFrame OldSelected = LocalChange.Get(MyMovie).SelectedFrame;
            if (CurrentOver != null && CurrentOver.Type != GrabType.None && CurrentOver.Sprite != null)
            {
                if (OldSelected != CurrentOver.Sprite.CurrentFrame)
                {
                    LocalChange.Get(MyMovie).SelectedFrame = CurrentOver.Sprite.CurrentFrame;
                }
                ITimelineFrame NewSelected = LocalChange.Get(MyMovie).SelectedFrame;
                if (OldSelected == NewSelected && NewSelected != null && NewSelected.Parent != null)
                {
                    ILibraryItem Item = MyMovie.Library[NewSelected.Parent.ItemName];
                    if (Item != null && OnEdit != null)
                    {
                        OnEdit();
                    }
                }
            }
            else
            {
                LocalChange.Get(MyMovie).SelectedFrame = null;
                if (OnEdit != null)
                {
                    OnEdit();
                }
            }
            return true;
        }

        /// <summary>
        /// When a menu option is selected
        /// </summary>
        private void OnMenuPress(object Sender, string NewId)
        {
            switch (NewId)
            {
                case "Visible":
                    if (LocalChange.Get(MyMovie).SelectedFrame != null)
                    {
                        ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                        // Every selected frame is set to the inverse of the primary frame's flag,
                        // so a mixed selection becomes uniform. Example: with the primary visible
                        // and another frame hidden, both become hidden.
                        bool WasVisible = LocalChange.Get(MyMovie).SelectedFrame.Visible;
                        LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Visible");
                        for (int Loop = 0; Loop < Selected.Length; Loop++)
                        {
                            Selected[Loop].Visible = !WasVisible;
                        }
                        Refresh();
                    }
                    break;
                case "Transition":
                    if (LocalChange.Get(MyMovie).SelectedFrame != null)
                    {
                        ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
                        bool HadTransition = LocalChange.Get(MyMovie).SelectedFrame.Transition;
                        LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Transition");
                        for (int Loop = 0; Loop < Selected.Length; Loop++)
                        {
                            Selected[Loop].Transition = !HadTransition;
                        }
                        Refresh();
                    }
                    break;
                case "Transform":
                    if (OnTransform != null)
                    {
                        OnTransform();
                    }
                    break;
                case "Duplicate":
                    if (OnDuplicate != null)
                    {
                        OnDuplicate();
                    }
                    break;
                case "Delete":
                    if (OnDelete != null)
                    {
                        OnDelete();
                    }
                    break;
                case "Edit":
                    if (OnEdit != null)
                    {
                        OnEdit();
                    }
                    break;
                case "EditMovie":
                    if (OnEditMovie != null)
                    {
                        OnEditMovie();
                    }
                    break;
                case "MoveForward":
                case "MoveBackward":
                case "MoveToFront":
                case "MoveToBack":
                    if (OnMoveSprite != null)
                    {
                        OnMoveSprite(NewId);
                    }
                    break;
                case "FlipHorizontal":
                    this.FlipH();
                    break;
                case "FlipVertical":
                    this.FlipV();
                    break;
                case "Reset":
                    this.Reset();
                    break;
            }
        }

        /// <summary>
        /// Renders the Movie Editor
        /// </summary>
        public override void OnRender(HCEvent e)
        {
            HCRectangle Board = new HCRectangle(MyBorder / 2, MyBorder / 2, Size.Width - MyBorder, Size.Height - MyBorder);
            if (!Board.Contains(e.Clip))
            {
                e.Graphics.FillFlatRectangle(ArtColors.AppWorkspaceBrush, new HCRectangle(0, 0, Width, Height));
            }
            MyMovie.Render(e.Graphics, Board, LocalChange.Get(MyMovie).Time, null, Grabbed, false, true, true, null);
            if (ShowDrop)
            {
                float ZoomFactor = Zoom / 100f;
                // The preview box is the item's default size at the current zoom, centred on
                // MyDropPoint. Example: 100 x 50 at zoom 200 draws 200 x 100.
                e.Graphics.DrawRectangle(Art.DropPen, new HCRectangle(MyDropPoint.X - (int)(ZoomFactor * MyDropSize.Width * .5f), MyDropPoint.Y - (int)(ZoomFactor * MyDropSize.Height * .5f), (int)(ZoomFactor * MyDropSize.Width), (int)(ZoomFactor * MyDropSize.Height)));
            }
            else if (ShowDropGuide)
            {
                if (MyDropGuideVertical)
                {
                    e.Graphics.DrawLine(IconColors.DarkGreenPen, MyDropPoint.X, 0, MyDropPoint.X, Height);
                }
                else
                {
                    e.Graphics.DrawLine(IconColors.DarkGreenPen, 0, MyDropPoint.Y, Width, MyDropPoint.Y);
                }
            }
            if (GrabbedSelection)
            {
                // Each side is drawn with the back pen and then the front pen over the same
                // segment. The corners are used as stored, which works in any drag direction
                // because only lines are drawn.
                e.Graphics.DrawLine(ArtColors.GrabBackPen, StartGrab.X, StartGrab.Y, EndGrab.X, StartGrab.Y);
                e.Graphics.DrawLine(ArtColors.GrabPen, StartGrab.X, StartGrab.Y, EndGrab.X, StartGrab.Y);

                e.Graphics.DrawLine(ArtColors.GrabBackPen, StartGrab.X, StartGrab.Y, StartGrab.X, EndGrab.Y);
                e.Graphics.DrawLine(ArtColors.GrabPen, StartGrab.X, StartGrab.Y, StartGrab.X, EndGrab.Y);

                e.Graphics.DrawLine(ArtColors.GrabBackPen, EndGrab.X, StartGrab.Y, EndGrab.X, EndGrab.Y);
                e.Graphics.DrawLine(ArtColors.GrabPen, EndGrab.X, StartGrab.Y, EndGrab.X, EndGrab.Y);

                e.Graphics.DrawLine(ArtColors.GrabBackPen, StartGrab.X, EndGrab.Y, EndGrab.X, EndGrab.Y);
                e.Graphics.DrawLine(ArtColors.GrabPen, StartGrab.X, EndGrab.Y, EndGrab.X, EndGrab.Y);
            }
        }        
        #endregion

        #region Shortcuts
        /// <summary>
        /// Acts only when a frame is selected. Arrow moves step by one grid cell when the grid is
        /// on and by 1 otherwise; the Fast variants step by 1 with the grid on and by 5 otherwise.
        /// Only Duplicate and the movement ids return true; everything else returns false.
        /// </summary>
        public bool RunShortcut(string NewId)
        {
            if (LocalChange.Get(MyMovie).SelectedFrame != null)
            {
                switch (NewId)
                {
                    case "Duplicate":
                        if (OnDuplicate != null)
                        {
                            OnDuplicate();
                        }
                        return true;
                    case "MoveLeft":    if (MyMovie.SnapToGrid) { MoveLeft(MyMovie.GridSize); } else { MoveLeft(1); } return true;
                    case "MoveRight":   if (MyMovie.SnapToGrid) { MoveRight(MyMovie.GridSize); } else { MoveRight(1); } return true;
                    case "MoveUp":      if (MyMovie.SnapToGrid) { MoveUp(MyMovie.GridSize); } else { MoveUp(1); } return true;
                    case "MoveDown":    if (MyMovie.SnapToGrid) { MoveDown(MyMovie.GridSize); } else { MoveDown(1); } return true;
                    case "MoveFastLeft":if (MyMovie.SnapToGrid) { MoveLeft(1); } else { MoveLeft(5); } return true;
                    case "MoveFastRight": if (MyMovie.SnapToGrid) { MoveRight(1); } else { MoveRight(5); } return true;
                    case "MoveFastUp":  if (MyMovie.SnapToGrid) { MoveUp(1); } else { MoveUp(5); } return true;
                    case "MoveFastDown":if (MyMovie.SnapToGrid) { MoveDown(1); } else { MoveDown(5); } return true;
                    case "IncreaseWidth": MoveSize(1, 0); break;
                    case "DecreaseWidth": MoveSize(-1, 0); break;
                    case "IncreaseHeight": MoveSize(0, 1); break;
                    case "DecreaseHeight": MoveSize(0, -1); break;
                    case "RotateClockwise": TurnRight(1); break;
                    case "RotateAnticlockwise": TurnLeft(1); break;
                    case "Delete":
                        if (OnDelete != null)
                        {
                            OnDelete();
                        }
                        break;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// With a frame selected, the editor's own key set applies. Otherwise the parent's key set
        /// is used if the parent is an IKeyControl, and TimelineAllow if it is not.
        /// </summary>
        public KeyControlTypes AllowedKeyTypes
        {
            get
            {
                if (LocalChange.Get(MyMovie).SelectedFrame == null)
                {
                    if (Parent != null && Parent is IKeyControl)
                    {
                        return ((IKeyControl)Parent).AllowedKeyTypes;
                    }
                    else
                    {
                        return KeyControlTypes.TimelineAllow;
                    }
                }
                else
                {
                    return KeyControlTypes.EditorAllow;
                }
            }
        }
    }
}
