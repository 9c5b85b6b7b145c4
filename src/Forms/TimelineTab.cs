/*
 * Hosts the timeline editing tab, with four panels: the timeline strip, the asset library, the
 * canvas inside its rulers, and the property editor. Their events are wired so that an action in
 * one panel updates the others. Toolbar, menu and panel commands arrive as string ids in
 * OnToolBarSelect, which dispatches to zoom, undo and redo, alignment, selection and many Add*
 * helpers. Each Add* helper creates a library item, files it in the current library folder,
 * announces a "Library" change and shows the item in the property editor. The current time,
 * selection and undo history live in the per-scene state returned by LocalChange.Get, and changes
 * to them come back through the GlobalChange events. SetTimeline must run before any editing,
 * because it loads the canvas and sets MyTimeline and MyParentMovie, which most handlers use
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Drarevex.Core;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Core.Menus;
using Drarevex.Common.CustomValues;

namespace DalraNia.Forms
{
    /// <summary>
    /// Host-facing tab based on MultiTabControl; the host form reaches it through the overridden
    /// search, selection, shortcut, toolbar and folder members, and everything else is driven by
    /// events from its child controls.
    /// </summary>
    class TimelineTab : MultiTabControl
    {
        /// <summary>
        /// Splits the tab among the four EditPanels passed to SetControls in the constructor;
        /// OnResize keeps it at the tab's full size.
        /// </summary>
        PanelManager MyPanelManager;
        /// <summary>
        /// Timeline strip; SetTimeline points its TimeLine child at the canvas's scene holder, and
        /// the strip raises the sprite, frame, drop and scroll events handled below.
        /// </summary>
        DalraNia.Controls.TimelineScroll MyScrollTimeLine;
        EditPanel MyPanelTimeLine;
        EditPanel MyPanelLibrary;
        EditPanel MyPanelProperties;
        EditPanel MyPanelMovie;
        /// <summary>
        /// Ruler and scroll host around the canvas. Its scroll values track the scene holder's
        /// ZoomX and ZoomY as percentages of the scroll range, and it also draws the selection box
        /// and the guide marks.
        /// </summary>
        RulerControl MyScrollMovie;
        PropertyTitle MyPropertyTitle;

        ScrollControl MyScrollProperties;
        ScrollControl MyScrollLibrary;
        /// <summary>
        /// Canvas editor; its Movie property is the scene holder that LocalChange.Get is keyed on
        /// for time, selection and undo throughout this class.
        /// </summary>
        DalraNia.Controls.MovieEditor MyMovie;
        /// <summary>
        /// Library sort choices; UpdateSort keeps the ticked item equal to the LibarySort setting.
        /// </summary>
        PopupMenu SortMenu;
        PropertyEditor MyProperties;
        DalraNia.Controls.LibraryViewer MyLibrary;

        /// <summary>
        /// Timeline being edited and the movie that owns it; both stay null until SetTimeline runs.
        /// </summary>
        Timeline MyTimeline;
        Movie MyParentMovie;
        /// <summary>
        /// Label that shows MyMovie.Zoom followed by a percent sign; every zoom change below
        /// rewrites it.
        /// </summary>
        PanelZoom ZoomLabel;
        /// <summary>
        /// Last horizontal offset reported by the timeline strip. It is reused when the header is
        /// redrawn after a time change, so the header keeps matching the scrolled strip.
        /// </summary>
        int TimelineScrollOffsetX;
        /// <summary>
        /// Property editor scroll positions, keyed by the edited object's ToString().
        /// MyProperties_OnSetScroll fills the map and MyProperties_OnGetScroll reads it. Two
        /// objects with the same ToString() text share one entry.
        /// </summary>
        Dictionary<string, HCPoint> MyPropertyScrollPositions = new Dictionary<string, HCPoint>();

        /// <summary>
        /// Switches the tab to another timeline; passing the timeline already shown does nothing at
        /// all. The property editor gets the new undo history before the canvas loads the data.
        /// Then the strip, the property title and the library view are pointed at the new timeline
        /// and movie, and a "Library" change refreshes the library list.
        /// </summary>
        public void SetTimeline(Timeline NewTimeline, Movie NewMovie)
        {
            if (NewTimeline != MyTimeline)
            {
                MyProperties.SetUndoHistory(LocalChange.Get(NewTimeline.TimelineData).Undo);
                MyTimeline = NewTimeline;
                MyParentMovie = NewMovie;
                MyMovie.Load(NewTimeline.TimelineData);
                ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Movie.Zoom + "%");
                // The strip and the canvas share one scene holder, so time and selection changes
                // made in either one are seen by the other.
                MyScrollTimeLine.TimeLine.Movie = MyMovie.Movie;
                MyScrollTimeLine.TimeLine.Refresh();
                SetPropertyObject(NewTimeline, NewMovie.Library.GetName(NewTimeline));
                MyLibrary.Library = NewMovie.Library;
                GlobalChange.ChangeItem("Library");

                // Reopens at the timeline's LastFrame. The "TimelineTime" case of
                // GlobalChange_OnItemChanged updates that value, so each timeline resumes at the
                // time last viewed in it.
                MyTimeline.TimelineData.MoveToTime(MyTimeline.TimelineData.LastFrame);
                MyScrollTimeLine.ScrollToTime();

                // Turns the stored ZoomX and ZoomY percentages back into scroll positions, the
                // inverse of MyScrollMovie_OnUserChanged. For example, ZoomX 50 with HorizontalMax
                // 800 gives HorizontalValue round(0.5 * 800) = 400.
                MyScrollMovie.HorizontalValue = (int)Math.Round((double)MyMovie.Movie.ZoomX / 100 * MyScrollMovie.HorizontalMax);
                MyScrollMovie.VerticalValue = (int)Math.Round((double)MyMovie.Movie.ZoomY / 100 * MyScrollMovie.VerticalMax);
            }
        }

        /// <summary>
        /// Writes the query to the console, opens the host form's Search tab with the query, then
        /// returns whatever the base Search returns.
        /// </summary>
        public override int Search(string Query)
        {
            System.Console.WriteLine("Search Timeline "+Query);
            this.Controls.HostForm.ShowTab("Search",Query);
            return base.Search(Query);
        }

        /// <summary>
        /// Saves the user's scroll position as a percentage of the range: HorizontalValue 400 out
        /// of HorizontalMax 800 gives ZoomX 100 * 0.5 = 50. The division is done in double, so a
        /// maximum of zero gives NaN or infinity rather than an exception.
        /// </summary>
        void MyScrollMovie_OnUserChanged(object Value)
        {
            MyMovie.Movie.ZoomX = 100d * ((double)MyScrollMovie.HorizontalValue / MyScrollMovie.HorizontalMax);
            MyMovie.Movie.ZoomY = 100d * ((double)MyScrollMovie.VerticalValue / MyScrollMovie.VerticalMax);
        }

        /// <summary>
        /// Canvas scene holder, the same object used as the LocalChange key everywhere in this
        /// class.
        /// </summary>
        public ISceneHolder Movie
        {
            get
            {
                return MyMovie.Movie;
            }
        }


        /// <summary>
        /// Builds the four panels, adds their toolbar buttons and connects every child event to a
        /// handler here. Panel buttons, panel selections and sort menu items all pass their id to
        /// OnToolBarSelect, so a new button only needs a matching case there.
        /// </summary>
        public TimelineTab()
        {
            MyPanelManager = new PanelManager("Timeline");
            MyPanelTimeLine = new EditPanel();
            MyPanelLibrary = new EditPanel();
            MyPanelProperties = new EditPanel();
            MyPanelMovie = new EditPanel();
            MyScrollMovie = new RulerControl();
            MyPropertyTitle = new PropertyTitle();

            MyScrollProperties = new ScrollControl();
            MyScrollLibrary = new ScrollControl();
            SortMenu = new PopupMenu();
            MyProperties = new PropertyEditor();
            MyMovie = new DalraNia.Controls.MovieEditor();
            MyScrollTimeLine = new DalraNia.Controls.TimelineScroll();
            MyLibrary = new DalraNia.Controls.LibraryViewer(false);

            this.Controls.Add(MyPanelManager);

            // Panels are handed to the manager in this order: timeline, library, canvas,
            // properties.
            MyPanelManager.SetControls(MyPanelTimeLine, MyPanelLibrary, MyPanelMovie, MyPanelProperties);

            MyPanelTimeLine.Control = MyScrollTimeLine;
            MyPanelTimeLine.Text = new Drarevex.Core.Languages.LangText("~Timeline");
            MyPanelTimeLine.AddButton("AddLayer", "~LayerHelp", "AddFolder");
            MyPanelTimeLine.OnSelect += new VString(MyPanelSelect);
            MyPanelTimeLine.OnTime += new VObjectInt(MyPanelTimeLine_OnTime);
            // Draws the timeline header at offset 0 and time 0 until a timeline is loaded.
            MyPanelTimeLine.ShowTimeline(0, 0);


            MyPanelMovie.Control = MyScrollMovie;
            MyPanelMovie.AddRepeatButton("ZoomPlus", "~ZoomPlusHelp", "ZoomPlus");
            ZoomLabel = MyPanelMovie.AddZoom(true, false);
            // Shows the canvas's starting zoom; SetTimeline later replaces this text with the
            // loaded scene holder's Zoom.
            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
            MyPanelMovie.AddRepeatButton("ZoomMinus", "~ZoomMinusHelp", "ZoomMinus");
            MyPanelMovie.OnSelect += new VString(MyPanelMovie_OnSelect);

            // The properties panel shares the canvas panel's handler, which forwards the id to
            // OnToolBarSelect, so its EditMovie and EditTimeline buttons reach the cases of the
            // same names there.
            MyPanelProperties.OnSelect += new VString(MyPanelMovie_OnSelect);
            MyPanelProperties.Control = MyScrollProperties;
            MyPanelProperties.TitleControl = MyPropertyTitle;
            MyPanelProperties.Text = new Drarevex.Core.Languages.LangText("~Properties");
            MyPanelProperties.AddButton("EditMovie", "~EditMovie", "Movie");
            MyPanelProperties.AddSpacer();
            MyPanelProperties.AddButton("EditTimeline", "~EditTimeline", "Timeline");




            MyPanelLibrary.Control = MyScrollLibrary;
            MyPanelLibrary.Text = new Drarevex.Core.Languages.LangText("~Library");
            MyPanelLibrary.AddButton("AddFolder", "~Folder", "~FolderHelp", "AddFolder");
            MyPanelLibrary.AddButton("Import", "~Import", "~ImportHelp", "Import");
            // Each sort item carries its id; OnToolBarSelect handles these ids in its shared
            // SortNone, SortType and SortAlphabetically case.
            SortMenu.AddItem(new HCMenuItem("~SortAlphabetically", "SortAlphabetically", null, OnToolBarSelect));
            SortMenu.AddItem(new HCMenuItem("~SortType", "SortType", null, OnToolBarSelect));
            SortMenu.AddItem(new HCMenuItem("~SortNone", "SortNone", null, OnToolBarSelect));
            MyPanelLibrary.AddMenu("Sort", "~SortHelp", "Sort", SortMenu);
            // Ticks the menu item that matches the saved setting before the tab is first shown.
            UpdateSort();
            MyPanelLibrary.OnSelect += new VString(MyPanelSelect);

            // Pointer and scroll moves on the canvas are passed on to the ruler so that its
            // markers follow the canvas.
            MyMovie.OnMove += new VIntInt(MyMovie_OnMove);
            MyMovie.OnMoveScroll+=new VIntIntInt(MyMovie_OnMoveScroll);
            MyScrollLibrary.Bars = ScrollControlBars.Vertical;
            // The library scrolls only vertically; MyLibrary_OnShow asks this scroller to bring an
            // item into view.
            MyScrollLibrary.Control = MyLibrary;
            MyLibrary.OnAddSprite += new VObjectString(MyLibrary_OnAddSprite);
            // A request from the library to edit properties goes straight to SetPropertyObject,
            // with the item and its name.
            MyLibrary.OnEditProperties += new VObjectString(SetPropertyObject);
            MyLibrary.OnEdit += new VObjectString(MyLibrary_OnEdit);
            MyLibrary.OnDelete += new VObject(MyLibrary_OnDelete);
            MyLibrary.OnInUse += new BoolObject(MyLibrary_OnInUse);

            MyScrollMovie.AutoCenter = true;
            MyScrollMovie.Control = MyMovie;
            // Scrolling by the user writes ZoomX and ZoomY back to the scene holder, through
            // MyScrollMovie_OnUserChanged.
            MyScrollMovie.OnUserChanged += new VObject(MyScrollMovie_OnUserChanged);

            MyScrollProperties.Bars = ScrollControlBars.Vertical | ScrollControlBars.Horizontal;
            MyScrollProperties.Control = MyProperties;
            // The property editor asks this tab to save and restore its scroll position for each
            // edited object through these two events.
            MyProperties.OnSetScroll += new VEmpty(MyProperties_OnSetScroll);
            MyProperties.OnGetScroll += new VEmpty(MyProperties_OnGetScroll);

            MyScrollTimeLine.OnEditSprite += new DalraNia.Controls.VSprite(MyScrollTimeLine_OnEditSprite);
            MyScrollTimeLine.OnEditFrame += new VEmpty(MyScrollTimeLine_OnEditFrame);
            MyScrollTimeLine.OnDropLibraryItem += new VObjectObject(MyScrollTimeLine_OnDropLibraryItem);
            MyScrollTimeLine.TimeLine.Refresh();

            // Each scroll of the strip updates TimelineScrollOffsetX, which later header redraws
            // reuse.
            MyScrollTimeLine.OnScroll += new VInt(MyScrollTimeLine_OnScroll);

            MyProperties.OnCustomChoice += new StringArrayString(MyProperties_OnCustomChoice);
            MyProperties.OnCustomEdit += new ObjectObject(MyProperties_OnCustomEdit);
            MyProperties.OnScriptEdit += new VObjectStringStringParse(MyProperties_OnScriptEdit);

            MyLibrary.OnShow += new VNestItem(MyLibrary_OnShow);

            // These events report library, time, selection and value changes made anywhere in the
            // program; the handlers below are the main way this tab reacts to edits.
            GlobalChange.OnItemChanged += new VString(GlobalChange_OnItemChanged);
            GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);

            // Delete, duplicate, reorder and drop actions on the canvas are carried out by the
            // timeline strip or by AddToTimeline, so every change to sprites goes through one
            // place.
            MyMovie.OnDelete += new VEmpty(MyMovie_OnDelete);
            MyMovie.OnDuplicate += new VEmpty(MyMovie_OnDuplicate);
            MyMovie.OnTransform += new VEmpty(MyMovie_OnTransform);
            MyMovie.OnEdit += new VEmpty(MyMovie_OnEdit);
            MyMovie.OnEditMovie += new VEmpty(MyMovie_OnEditMovie);
            MyMovie.OnMoveSprite += new VString(MyMovie_OnMoveSprite);
            MyMovie.OnDropSprite += new VStringIntInt(MyMovie_OnDropSprite);

            // Reports the tab's creation through Tools.Track, under a key made of the platform
            // code followed by "Timeline".
            Tools.Track(Tools.PlatformCode + "Timeline");
        }

        /// <summary>
        /// Library edit requests go to the base CustomEdit. The result is dropped here, while
        /// MyProperties_OnCustomEdit returns it to the editor.
        /// </summary>
        private void MyLibrary_OnEdit(object Value1,string Value2)
        {
            base.CustomEdit(Value1);
        }

        /// <summary>
        /// Entry point for the host: selects a library item, and starts a rename when Rename is
        /// true.
        /// </summary>
        public override void SelectLibrary(object NewObject, bool Rename)
        {
            MyLibrary.Select(NewObject, Rename);
        }

        public override void SetProperty(object NewObject, String NewName)
        {
            SetPropertyObject(NewObject, NewName);
        }

        private void MyProperties_OnScriptEdit(object NewOwner, string NewOwnerName, string NewEvent, TextBoxParseTypes ParseType)
        {
            ScriptEdit(NewOwner, NewOwnerName, NewEvent, ParseType);
        }

        /// <summary>
        /// The panel's time control sets the shared current time, then scrolls the strip so that
        /// time is in view. Value1 is not used.
        /// </summary>
        void MyPanelTimeLine_OnTime(object Value1, int Value2)
        {
            LocalChange.Get(MyMovie.Movie).Time = Value2;
            MyScrollTimeLine.ScrollToTime();
        }

        /// <summary>
        /// Stores the strip's offset, then redraws the header at that offset and at the current
        /// time.
        /// </summary>
        void MyScrollTimeLine_OnScroll(int Value)
        {
            this.TimelineScrollOffsetX = Value;
            MyPanelTimeLine.ShowTimeline(TimelineScrollOffsetX, LocalChange.Get(MyMovie.Movie).Time);
        }

        /// <summary>
        /// Ticks only the menu item whose Id equals the LibarySort setting, which defaults to
        /// SortNone when unset. A saved value that matches no item leaves every item unticked.
        /// </summary>
        void UpdateSort()
        {
            string sort = SoftwareSettings.GetString("LibarySort", "SortNone");
            for (int I = 0; I < SortMenu.Count; I++)
            {
                SortMenu[I].Checked = (SortMenu[I].Id == sort);
            }
        }

        /// <summary>
        /// Shows the timeline's own properties, titled with its library id.
        /// </summary>
        void MyMovie_OnEditMovie()
        {
            SetPropertyObject(MyTimeline, MyMovie.Movie.Library.FindId(MyTimeline));
        }

        /// <summary>
        /// A library item dropped on the strip is looked up by name, then placed at the centre of
        /// the canvas the same way as an add from the library. Value1 is not used.
        /// </summary>
        void MyScrollTimeLine_OnDropLibraryItem(object Value1, object Value2)
        {
            string NewName = MyParentMovie.Library.GetName((ILibraryItem)Value2);
            MyLibrary_OnAddSprite(null, NewName);
        }

        /// <summary>
        /// Reports whether the parent movie uses the item anywhere; the false argument is passed to
        /// Movie.InUse as is.
        /// </summary>
        bool MyLibrary_OnInUse(object Value)
        {
            ILibraryItem NewItem = (ILibraryItem)Value;
            return MyParentMovie.InUse(NewItem, false);
        }

        /// <summary>
        /// Restores the property editor's scroll for the object being shown. The saved point is
        /// used when the object's ToString() key is stored; otherwise, or when no object is shown,
        /// the editor scrolls to the top left.
        /// </summary>
        void MyProperties_OnGetScroll()
        {
            if (MyProperties.GetObject() == null)
            {
                MyScrollProperties.HorizontalValue = 0;
                MyScrollProperties.VerticalValue = 0;
            }
            else
            {
                string NewKey = MyProperties.GetObject().ToString();
                if (MyPropertyScrollPositions.ContainsKey(NewKey))
                {
                    HCPoint NewPoint = MyPropertyScrollPositions[NewKey];
                    MyScrollProperties.HorizontalValue = NewPoint.X;
                    MyScrollProperties.VerticalValue = NewPoint.Y;
                }
                else
                {
                    MyScrollProperties.HorizontalValue = 0;
                    MyScrollProperties.VerticalValue = 0;
                }
            }
        }

        /// <summary>
        /// Saves the current scroll point under the object's ToString(). A new key is added and an
        /// existing one is overwritten, so the last position saved wins. Nothing is saved when no
        /// object is shown.
        /// </summary>
        void MyProperties_OnSetScroll()
        {
            if (MyProperties.GetObject() != null)
            {
                string NewKey = MyProperties.GetObject().ToString();
                HCPoint NewPoint = new HCPoint(MyScrollProperties.HorizontalValue, MyScrollProperties.VerticalValue);
                if (!MyPropertyScrollPositions.ContainsKey(NewKey))
                {
                    MyPropertyScrollPositions.Add(NewKey, NewPoint);
                }
                else
                {
                    MyPropertyScrollPositions[NewKey] = NewPoint;
                }
            }
        }


        /// <summary>
        /// Shows the library item behind a sprite. If the parent library has no item with the
        /// sprite's ItemName, the timeline itself is shown instead.
        /// </summary>
        void MyScrollTimeLine_OnEditSprite(Sprite NewSprite)
        {
            ILibraryItem NewObject = MyParentMovie.Library[NewSprite.ItemName];

            if (NewObject != null)
            {
                SetPropertyObject(NewObject, NewSprite.ItemName);
            }
            else
            {
                SetPropertyObject(MyTimeline, MyMovie.Movie.Library.FindId(MyTimeline));
            }
        }

        /// <summary>
        /// Shows the selected frame, titled with its time, or the timeline when no frame is
        /// selected.
        /// </summary>
        void MyScrollTimeLine_OnEditFrame()
        {
            if (LocalChange.Get(MyMovie.Movie).SelectedFrame == null)
            {
                SetPropertyObject(MyTimeline, MyMovie.Movie.Library.FindId(MyTimeline));
            }
            else
            {
                SetPropertyObject(LocalChange.Get(MyMovie.Movie).SelectedFrame, LocalChange.Get(MyMovie.Movie).SelectedFrame.Time.ToString());
            }
        }

        void MyMovie_OnMoveScroll(int Value1, int Value2, int Value3)
        {
            MyScrollMovie.MoveScroll(Value1, Value2, Value3);
        }

        void MyMovie_OnMove(int Value1, int Value2)
        {
            MyScrollMovie.MovePointer(Value1, Value2);
        }

        /// <summary>
        /// Panel button ids are sent to the shared dispatcher with no sender.
        /// </summary>
        void MyPanelMovie_OnSelect(string Value1)
        {
            OnToolBarSelect(null,Value1);
        }

        /// <summary>
        /// A sprite dropped on the canvas lands at the coordinates the canvas reports, without the
        /// centring done by MyLibrary_OnAddSprite.
        /// </summary>
        void MyMovie_OnDropSprite(string Value1, int Value2, int Value3)
        {
            AddToTimeline(Value1, Value2, Value3);
        }

        /// <summary>
        /// Scrolls the library pane so that the item's bounds are visible.
        /// </summary>
        void MyLibrary_OnShow(NestItem Item)
        {
            MyScrollLibrary.ShowBox(Item.Bounds);
        }

        void MyPanelSelect(string Value1)
        {
            OnToolBarSelect(null, Value1);
        }

        /// <summary>
        /// The base class answers custom property edits and custom choices, and the result goes
        /// back to the property editor.
        /// </summary>
        private object MyProperties_OnCustomEdit(object Value)
        {
            return base.CustomEdit(Value);
        }

        private string[] MyProperties_OnCustomChoice(string Value1)
        {
            return base.CustomChoice(Value1);
        }

        /// <summary>
        /// An edit request on the canvas switches between a frame's library item and the frame
        /// itself. The first request shows the item behind the selected frame's sprite; a second
        /// one, while that item is shown, switches to the frame. With nothing selected, the parent
        /// timeline is shown, which needs the scene holder to be a TimelineData or the cast throws.
        /// If the sprite's item is not in the library, nothing changes.
        /// </summary>
        void MyMovie_OnEdit()
        {
            if (LocalChange.Get(MyMovie.Movie).SelectedFrame == null)
            {
                SetPropertyObject(((TimelineData)MyMovie.Movie).ParentTimeline, null);
            }
            else
            {
                ILibraryItem NewParent = MyParentMovie.Library[LocalChange.Get(MyMovie.Movie).SelectedFrame.Parent.ItemName];
                if (NewParent != null)
                {
                    if (MyProperties.GetObject() != NewParent)
                    {
                        SetPropertyObject(NewParent, LocalChange.Get(MyMovie.Movie).SelectedFrame.Parent.ItemName);
                    }
                    else
                    {
                        SetPropertyObject(LocalChange.Get(MyMovie.Movie).SelectedFrame, LocalChange.Get(MyMovie.Movie).SelectedFrame.Time.ToString());
                    }
                }
            }
        }

        void MyMovie_OnMoveSprite(string Value1)
        {
            MyScrollTimeLine.TimeLine.MoveSprite(Value1);
        }

        void MyMovie_OnDelete()
        {
            MyScrollTimeLine.TimeLine.DeleteFrame();
        }

        void MyMovie_OnTransform()
        {
            Transform();
        }

        void MyMovie_OnDuplicate()
        {
            MyScrollTimeLine.TimeLine.Duplicate();
        }

        /// <summary>
        /// Central way to change what the property editor shows. Rendering is off during the
        /// update, so the editor and the title change together. SetObject runs only when the object
        /// is different, so showing the same object again keeps the editor's state and only
        /// rewrites the title. A null object empties the title's name, id and image.
        /// </summary>
        void SetPropertyObject(object Value1, string NewId)
        {
            this.Rendering = false;
            if (MyProperties.GetObject() != Value1)
            {
                MyProperties.SetObject(Value1, NewId, MyMovie.Movie.Library);
            }
            if (Value1 == null)
            {
                MyPropertyTitle.Name = new LangText();
                MyPropertyTitle.Id = null;
                MyPropertyTitle.Image = null;
            }
            else
            {
                MyPropertyTitle.Id = NewId;
                // Editable objects supply their own icon, chosen for a dark or light interface,
                // and their own display name. Other objects get a title made from their type name
                // with a leading tilde, like the other text keys here, and no icon.
                if (Value1 is IEditableObject)
                {
                    MyPropertyTitle.Image = ImageManager.Get(((IEditableObject)Value1).GetEditorImage(), ArtColors.Interface == Interfaces.Dark);
                    MyPropertyTitle.Name = ((IEditableObject)Value1).GetEditorName();
                }
                else
                {
                    MyPropertyTitle.Name = new LangText("~" + Value1.GetType().Name);
                    MyPropertyTitle.Image = null;
                }
            }
            MyPropertyTitle.Invalidate();
            this.Rendering = true;
        }

        /// <summary>
        /// When the deleted library item is the one being edited, the editor falls back to the
        /// timeline so it does not keep showing a removed item.
        /// </summary>
        void MyLibrary_OnDelete(object Value)
        {
            if (MyProperties.GetObject() == Value)
            {
                SetPropertyObject(MyTimeline, MyMovie.Movie.Library.FindId(MyTimeline));
            }
        }

        /// <summary>
        /// Reacts to a value change on an object. For the selected frame, the canvas selection box
        /// is redrawn from the frame, and the property title is refreshed if that frame is the one
        /// shown. Guide and GuideDrag values move the matching guide mark on the ruler. Any other
        /// object is ignored.
        /// </summary>
        void GlobalChange_OnValueChanged(object Value1, string Value2)
        {
            if (Value1 != null && Value1 == LocalChange.Get(MyMovie.Movie).SelectedFrame)
            {
                ITimelineFrame NewFrame = LocalChange.Get(MyMovie.Movie).SelectedFrame;
                if (NewFrame == null || NewFrame.Hidden || NewFrame.IsScript)
                {
                    // Hidden frames and script frames get an all-zero rectangle, which clears the
                    // selection outline on the ruler.
                    MyScrollMovie.MoveSelected(new HCRectangleD(0, 0, 0, 0));
                }
                else
                {
                    // The frame's X and Y are its centre, and ZoomX and ZoomY scale a 100-unit
                    // box. For example, X 200 with ZoomX 1.5 gives a left edge of 200 - 75 = 125
                    // and a width of 150.
                    MyScrollMovie.MoveSelected(new HCRectangleD((float)(NewFrame.X - NewFrame.ZoomX * 50), (float)(NewFrame.Y - NewFrame.ZoomY * 50), (float)NewFrame.ZoomX * 100, (float)NewFrame.ZoomY * 100));
                }
                // The title is rebuilt only when the changed frame is the object the property
                // editor shows, so an edit to a frame does not take the editor away from another
                // object.
                if (MyProperties.GetObject() == Value1)
                {
                    SetPropertyObject(Value1, ((ITimelineFrame)Value1).Time.ToString());
                }
            }
            else if(Value1 is Guide)
            {
                Guide NewGuide = ((Guide)Value1);
                MyScrollMovie.MoveGuide(NewGuide);
            }
            else if (Value1 is GuideDrag)
            {
                GuideDrag NewGuide = ((GuideDrag)Value1);
                MyScrollMovie.MoveGuide(NewGuide);
            }
        }

        /// <summary>
        /// Reacts to named changes. "Library" refreshes the library list. "TimelineTime" stores the
        /// current time as the timeline's LastFrame, which SetTimeline reopens at, and redraws the
        /// header at the saved scroll offset. "TimelineSelectedFrame" swaps the property target and
        /// the selection box. Any other name does nothing.
        /// </summary>
        void GlobalChange_OnItemChanged(string Value1)
        {
            switch (Value1)
            {
                case "Library":
                    MyLibrary.Refresh();
                    break;
                case "TimelineTime":
                    MyTimeline.TimelineData.LastFrame = LocalChange.Get(MyMovie.Movie).Time;
                    MyPanelTimeLine.ShowTimeline(TimelineScrollOffsetX, LocalChange.Get(MyMovie.Movie).Time);
                    break;
                case "TimelineSelectedFrame":
                    ITimelineFrame NewFrame = LocalChange.Get(MyMovie.Movie).SelectedFrame;
                    // A missing or hidden selection falls back to the timeline's properties and an
                    // empty box. A visible frame is shown with the same box as in
                    // GlobalChange_OnValueChanged, centred on X and Y and 100 units per zoom step.
                    if (NewFrame == null || NewFrame.Hidden)
                    {
                        SetPropertyObject(MyTimeline, MyMovie.Movie.Library.FindId(MyTimeline));
                        MyScrollMovie.MoveSelected(new HCRectangleD(0, 0, 0, 0));
                    }
                    else
                    {
                        SetPropertyObject(NewFrame, NewFrame.Time.ToString());
                        MyScrollMovie.MoveSelected(new HCRectangleD((float)(NewFrame.X - NewFrame.ZoomX * 50), (float)(NewFrame.Y - NewFrame.ZoomY * 50), (float)NewFrame.ZoomX * 100, (float)NewFrame.ZoomY * 100));
                    }
                    break;
                case "Saved":
                    break;
            }
        }

        /// <summary>
        /// Adds a library item at the centre of the visible canvas. The ruler's centre is in screen
        /// pixels and includes the canvas border, so half the border is taken off and the result is
        /// scaled by 100 / Zoom. For example, centre 600, Border 200 and Zoom 200 give (600 - 100)
        /// * 0.5 = 250 movie units.
        /// </summary>
        void MyLibrary_OnAddSprite(object Value1, string Value2)
        {
            int NewX = (int)((MyScrollMovie.HorizontalCenter - MyMovie.Border / 2) * (100f / MyMovie.Zoom));
            int NewY = (int)((MyScrollMovie.VerticalCenter - MyMovie.Border / 2) * (100f / MyMovie.Zoom));
            AddToTimeline(Value2, NewX, NewY);
        }

        /// <summary>
        /// Places a new sprite for the named library item at X, Y at the current time, in the
        /// selected layer or a fallback layer, records it for undo and selects its frame. Step
        /// marks the stage reached, so an exception logged by the catch tells how far the add got.
        /// Rendering is turned off for the whole add and turned back on after the catch, so an
        /// exception does not leave it off.
        /// </summary>
        void AddToTimeline(string NewName, int X, int Y)
        {
            string Step = "A";
            this.Rendering = false;
            try
            {
                ILibraryItem NewObject = MyParentMovie.Library[NewName];
                // Adding a timeline inside a timeline is checked by TimelineLoopChecker. When the
                // checker refuses, rendering is turned back on before the message box opens, and
                // nothing is added.
                if (NewObject.Type == LibraryItemTypes.Timeline && !DalraNia.Controls.TimelineLoopChecker.AllowAddTimeline(((TimelineData)MyMovie.Movie).ParentMovie, (Timeline)NewObject, (TimelineData)MyMovie.Movie))
                {
                    this.Rendering = true;
                    Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorTimelineInfinite", NewName), Drarevex.Core.Languages.Lang.Get("Timeline"), "Timeline", MessageBoxButtons.OK);
                    return;
                }

                Step = "B";
                Scene NewScene = MyMovie.Movie.CurrentScene;
                Layer NewLayer = LocalChange.Get(MyMovie.Movie).SelectedLayer;

                Step = "C";
                // A missing or locked selected layer is replaced by another one. The loop does not
                // stop at its first match, so the last unlocked layer in index order ends up
                // selected.
                if (NewLayer == null || NewLayer.Lock)
                {
                    for (int I = 0; I < NewScene.LayerCount; I++)
                    {
                        if (!NewScene[I].Lock)
                        {
                            LocalChange.Get(MyMovie.Movie).SelectedLayer = NewScene[I];
                            NewLayer = LocalChange.Get(MyMovie.Movie).SelectedLayer;
                        }
                    }
                    // Only reached when no layer was selected and no layer is unlocked, including
                    // an empty scene. A layer is added, the frame selection is cleared, and the
                    // layer at index 0 becomes the target.
                    if (NewLayer == null)
                    {
                        MyMovie.AddLayer();
                        LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
                        LocalChange.Get(MyMovie.Movie).SelectedLayer = NewScene[0];
                        NewLayer = LocalChange.Get(MyMovie.Movie).SelectedLayer;
                    }
                }

                Step = "D";
                // The sprite gets one visible frame at the current time. X and Y are the frame's
                // centre, as the selection box math in GlobalChange_OnValueChanged shows.
                Sprite NewSprite = new Sprite(NewLayer);
                NewSprite.ItemName = NewName;
                Frame NewFrame = new Frame(NewSprite);
                NewFrame.Time = LocalChange.Get(MyMovie.Movie).Time;
                NewFrame.X = X;
                NewFrame.Y = Y;
                NewFrame.Visible = true;

                // NewZoom is the number of pixels in one scale unit. It is 100, or with snapping
                // on, the grid size times Tools.RoundDouble of 100 divided by the grid size. With
                // GridSize 20 it stays 20 * 5 = 100, so an item 180 pixels wide gets ZoomX 1.8.
                double NewZoom = 100d;
                Step = "E";
                if (MyMovie.Movie.SnapToGrid)
                {
                    NewZoom = MyMovie.Movie.GridSize * Tools.RoundDouble(NewZoom / (double)MyMovie.Movie.GridSize);
                }
                int TempX = 0;
                int TempY = 0;
                if (NewObject != null)
                {
                    NewFrame.ZoomX = NewObject.DefaultSize.Width / NewZoom;
                    NewFrame.ZoomY = NewObject.DefaultSize.Height / NewZoom;
                    // Takes half the item's size modulo the grid. Once the centre is snapped to
                    // the grid, adding this offset moves the left and top edges onto grid lines.
                    // For example, 180 wide on grid 20 gives 90 % 20 = 10. This modulo runs even
                    // when snapping is off, so GridSize must not be zero.
                    TempX = (NewObject.DefaultSize.Width / 2) % MyMovie.Movie.GridSize;
                    TempY = (NewObject.DefaultSize.Height / 2) % MyMovie.Movie.GridSize;
                }
                else
                {
                    NewFrame.ZoomX = 100 / NewZoom;
                    NewFrame.ZoomY = 100 / NewZoom;
                    TempX = (50) % MyMovie.Movie.GridSize;
                    TempY = (50) % MyMovie.Movie.GridSize;
                }

                Step = "F";
                // Example on grid 20: a centre X of 240 stays at 240 after snapping and becomes
                // 250 with the offset, so an item 180 pixels wide spans 160 to 340, both on grid
                // lines.
                if (MyMovie.Movie.SnapToGrid)
                {
                    NewFrame.X = MyMovie.Movie.GridSize * Tools.RoundDouble(NewFrame.X / (double)MyMovie.Movie.GridSize);
                    NewFrame.Y = MyMovie.Movie.GridSize * Tools.RoundDouble(NewFrame.Y / (double)MyMovie.Movie.GridSize);
                    NewFrame.X += TempX;
                    NewFrame.Y += TempY;
                }

                Step = "G";
                // The frame is attached before the sprite joins its layer, and the sprite's Sort
                // runs last.
                NewSprite.AddFrame(NewFrame);
                NewLayer.AddSprite(NewSprite);
                NewSprite.Sort();



                Step = "H";
                // Records the new sprite against its layer for undo, makes the new frame the
                // shared selection, sets Saved to false to mark the document as changed, and gives
                // the canvas the focus.
                LocalChange.Get(MyMovie.Movie).Undo.AddItem(NewLayer, UndoLevels.Items, NewSprite);
                LocalChange.Get(MyMovie.Movie).SelectedFrame = NewFrame;
                LocalChange.Saved = false;
                MyMovie.Focus();
            }
            catch (Exception E)
            {
                Tools.TrackError("Add To Timeline " + E.ToString() + " " + Step);
            }
            this.Rendering = true;
        }

        /// <summary>
        /// Handles the tab's keyboard shortcuts and returns true when one is used. Ctrl+Right and
        /// Ctrl+Left step the time. Ctrl+V pastes a clipboard image as a new library item and
        /// starts its rename. Ctrl+Plus and Ctrl+Minus pass "Move Forward" or "Move Backward" for
        /// the selected sprite to the strip. Any other key returns false for the host to handle. So
        /// do Ctrl+V without an image and Ctrl+Plus or Ctrl+Minus with no selection.
        /// </summary>
        public override bool RunShortcut(ShortcutKey keyData)
        {
            if (keyData == ShortcutKey.ControlRight)
            {
                MyScrollTimeLine.IncreaseTime();
                return true;
            }
            else if (keyData == ShortcutKey.ControlLeft)
            {
                MyScrollTimeLine.DecreaseTime();
                return true;
            }
            else if (keyData == ShortcutKey.ControlV)
            {
                if (HCClipboard.ContainsImage())
                {
                    // A paste that throws is shown, and the key still counts as handled.
                    try
                    {
                        HCImage NewImage = HCClipboard.GetImage();
                        BitmapItem NewItem = MyMovie.Movie.Library.AddImage(NewImage, null);
                        NewImage.Dispose();
                        GlobalChange.ChangeItem("Library");
                        MyLibrary.Select(NewItem, true);
                        return true;
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorImage") + "\r\n\r\n" + Ex.Message, Lang.Get("Import"), "Import");
                    }
                    return true;
                }
            }
            else if (keyData == ShortcutKey.ControlPlus)
            {
                if (LocalChange.Get(MyMovie.Movie).SelectedFrame != null)
                {
                    MyScrollTimeLine.TimeLine.MoveSprite("Move Forward");
                    return true;
                }
            }
            else if (keyData == ShortcutKey.ControlMinus)
            {
                if (LocalChange.Get(MyMovie.Movie).SelectedFrame != null)
                {
                    MyScrollTimeLine.TimeLine.MoveSprite("Move Backward");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Library folder that is open now; every Add* helper files its new item in this folder.
        /// </summary>
        public override string CurrentFolderName
        {
            get
            {
                return MyLibrary.CurrentFolderName;
            }
        }

        /// <summary>
        /// Single dispatcher for toolbar, menu and panel ids. Each id maps to one action, and an id
        /// with no case does nothing. Any exception is logged with the id through Tools.TrackError
        /// and does not reach the caller.
        /// </summary>
        public override void OnToolBarSelect(Object Value1, String NewId)
        {
            try
            {
                switch (NewId)
                {
                    case "EditMovie":
                        {
                            Parent.Controls.HostForm.ShowTab("Movie", null);
                            break;
                        }
                    case "Import":
                        Import();
                        break;
                    // Runs one undo step and picks what to select from the object it returns. An
                    // array means several objects changed, and its first element decides. A movie
                    // or frame goes to the property editor with no title id. The frame is selected
                    // again only when it is neither locked nor hidden. For a layer, sprite or
                    // frame scripts, the canvas chooses the next frame to select. Rendering is
                    // off, so everything repaints once at the end.
                    case "Undo":
                        {
                            this.Rendering = false;
                            Object NewItem = LocalChange.Get(MyMovie.Movie).Undo.RunUndo();
                            if (NewItem is Object[] && ((Object[])NewItem).Length > 0)
                            {
                                NewItem = ((Object[])NewItem)[0];
                            }
                            if (NewItem is Movie || NewItem is ITimelineFrame)
                            {
                                SetPropertyObject(NewItem, null);
                                if (NewItem is ITimelineFrame)
                                {
                                    if (!((ITimelineFrame)NewItem).Locked && !((ITimelineFrame)NewItem).Hidden)
                                    {
                                        LocalChange.Get(MyMovie.Movie).SelectedFrame = (ITimelineFrame)NewItem;
                                    }
                                    else
                                    {
                                        LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
                                    }
                                }
                                else
                                {
                                    LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
                                }
                            }
                            else if (NewItem is Layer)
                            {
                                LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Layer)NewItem);
                            }
                            else if (NewItem is Sprite)
                            {
                                LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Sprite)NewItem);
                            }
                            else if (NewItem is FrameScripts)
                            {
                                LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((FrameScripts)NewItem);
                            }
                            MyMovie.Refresh();
                            Invalidate();
                            this.Rendering = true;
                            break;
                        }
                    // Runs one redo step and treats the object RunRedo returns with the same rules
                    // as the undo case, with branches for a movie, frame, layer, sprite or frame scripts.
                    case "Redo":
                        {
                            this.Rendering = false;
                            Object NewItem = LocalChange.Get(MyMovie.Movie).Undo.RunRedo();
                            if (NewItem is Object[] && ((Object[])NewItem).Length > 0)
                            {
                                NewItem = ((Object[])NewItem)[0];
                            }

                            if (NewItem is Movie || NewItem is ITimelineFrame)
                            {
                                SetPropertyObject(NewItem, null);
                                if (NewItem is ITimelineFrame)
                                {
                                    if (!((ITimelineFrame)NewItem).Locked && !((ITimelineFrame)NewItem).Hidden)
                                    {
                                        LocalChange.Get(MyMovie.Movie).SelectedFrame = (ITimelineFrame)NewItem;
                                    }
                                    else
                                    {
                                        LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
                                    }
                                }
                                else
                                {
                                    LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
                                }
                            }
                            else if (NewItem is Layer)
                            {
                                LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Layer)NewItem);
                            }
                            else if (NewItem is Sprite)
                            {
                                LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Sprite)NewItem);
                            }
                            else if (NewItem is FrameScripts)
                            {
                                LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((FrameScripts)NewItem);
                            }
                            MyMovie.Refresh();
                            Invalidate();
                            this.Rendering = true;
                            break;
                        }
                    case "AddTimeline":
                        {
                            AddTimeline();
                            break;
                        }

                    case "EditTimeline":
                        {
                            SetPropertyObject(MyTimeline, MyMovie.Movie.Library.FindId(MyTimeline));
                            break;
                        }
                    // Each shape id creates one fresh shape, which AddShape stores in the library
                    // under a generated name.
                    case "AddRightTriangle":
                        {
                            AddShape(new RightTriangle());
                            break;
                        }
                    case "AddStar":
                        {
                            AddShape(new Star());
                            break;
                        }
                    case "AddSegment":
                        {
                            AddShape(new Segment());
                            break;
                        }
                    case "AddDonut":
                        {
                            AddShape(new Donut());
                            break;
                        }
                    case "AddDonutSegment":
                        {
                            AddShape(new DonutSegment());
                            break;
                        }
                    case "AddArrow":
                        {
                            AddShape(new Arrow());
                            break;
                        }
                    case "AddPlus":
                        {
                            AddShape(new Plus());
                            break;
                        }
                    case "AddDiamond":
                        {
                            AddShape(new Diamond());
                            break;
                        }
                    case "AddRegularShape":
                        {
                            AddShape(new RegularShape());
                            break;
                        }
                    case "AddRegularBorder":
                        {
                            AddShape(new RegularBorder());
                            break;
                        }
                    case "AddStamp":
                        {
                            AddShape(new Stamp());
                            break;
                        }
                    case "AddTear":
                        {
                            AddShape(new Tear());
                            break;
                        }
                    // Timeline zoom moves in steps of 2, from 2 up to 16. The header's FrameZoom
                    // is kept equal to it so the header's frame marks line up with the strip.
                    case "TimelineZoomPlus":
                        {
                            if (MyScrollTimeLine.Zoom < 16)
                            {
                                this.Rendering = false;
                                MyScrollTimeLine.Zoom += 2;
                                MyPanelTimeLine.FrameZoom = MyScrollTimeLine.Zoom;
                                this.Rendering = true;
                            }
                            break;
                        }
                    case "TimelineZoomMinus":
                        {
                            if (MyScrollTimeLine.Zoom > 2)
                            {
                                this.Rendering = false;
                                MyScrollTimeLine.Zoom -= 2;
                                MyPanelTimeLine.FrameZoom = MyScrollTimeLine.Zoom;
                                this.Rendering = true;
                            }
                            break;
                        }
                    // Preset zooms read the number after the four-letter "Zoom" prefix:
                    // "Zoom200".Substring(4) is "200".
                    case "Zoom20":
                    case "Zoom50":
                    case "Zoom100":
                    case "Zoom200":
                    case "Zoom400":
                        {
                            this.Rendering = false;

                            MyMovie.Zoom = Tools.ToInt(NewId.Substring(4));
                            MyScrollMovie.Invalidate();
                            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
                            this.Rendering = true;
                            break;
                        }
                    // Centres the horizontal scroll, then picks the zoom at which the movie's
                    // width fits the visible width, minus a vertical scroll bar and 4 pixels,
                    // rounded down. For example, a width of 820, a bar of 17 and a movie 800 wide
                    // give floor(100 * 799 / 800) = floor(99.875) = 99.
                    case "ZoomFitWidth":
                        {
                            this.Rendering = false;
                            MyScrollMovie.HorizontalValue = MyScrollMovie.HorizontalMax / 2;
                            int NewZoomL = (int)Math.Floor(100 * ((MyScrollMovie.Width - SystemInformation.VerticalScrollBarWidth - 4) / (double)MyMovie.Movie.Width));
                            MyMovie.Zoom = NewZoomL;
                            MyScrollMovie.Invalidate();
                            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
                            this.Rendering = true;
                            break;
                        }
                    // Same as the width fit, using the height and a horizontal scroll bar, after
                    // centring the vertical scroll.
                    case "ZoomFitHeight":
                        {
                            this.Rendering = false;
                            MyScrollMovie.VerticalValue = MyScrollMovie.VerticalMax / 2; ;
                            int NewZoomM = (int)Math.Floor(100 * ((MyScrollMovie.Height - SystemInformation.HorizontalScrollBarHeight - 4) / (double)MyMovie.Movie.Height));
                            MyMovie.Zoom = NewZoomM;
                            MyScrollMovie.Invalidate();
                            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
                            this.Rendering = true;
                            break;
                        }
                    // Centres both scrolls and takes the smaller of the width fit and the height
                    // fit, so the whole movie is in view.
                    case "ZoomFitAll":
                        {
                            this.Rendering = false;
                            MyScrollMovie.HorizontalValue = MyScrollMovie.HorizontalMax / 2;
                            MyScrollMovie.VerticalValue = MyScrollMovie.VerticalMax / 2;
                            int NewZoomH = (int)Math.Floor(Math.Min(100 * ((MyScrollMovie.Width - SystemInformation.VerticalScrollBarWidth - 4) / (double)MyMovie.Movie.Width), 100 * ((MyScrollMovie.Height - SystemInformation.HorizontalScrollBarHeight - 4) / (double)MyMovie.Movie.Height)));
                            MyMovie.Zoom = NewZoomH;
                            MyScrollMovie.Invalidate();
                            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
                            this.Rendering = true;
                            break;
                        }
                    // Steps up by 10 and snaps to a multiple of 10; applies only below 400.
                    // Math.Round rounds halves to even, so 95 gives 10 * round(10.5) = 100, and
                    // 130 gives 140.
                    case "ZoomPlus":
                        {
                            if (MyMovie.Zoom < 400)
                            {
                                this.Rendering = false;
                                MyMovie.Zoom = 10 * (int)Math.Round((MyMovie.Zoom + 10) / 10d);
                                MyScrollMovie.Invalidate();
                                ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
                                this.Rendering = true;
                            }
                            break;
                        }
                    // Steps down the same way, only above 20: 105 gives 10 * round(9.5) = 100, and
                    // 25 gives 10 * round(1.5) = 20.
                    case "ZoomMinus":
                        {
                            if (MyMovie.Zoom > 20)
                            {
                                this.Rendering = false;
                                MyMovie.Zoom = 10 * (int)Math.Round((MyMovie.Zoom - 10) / 10d);
                                MyScrollMovie.Invalidate();
                                ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
                                this.Rendering = true;
                            }
                            break;
                        }

                    // Starts a drawing with one refreshed layer, named with the localized Shape
                    // text followed by "1", and stores it under a new drawing name from the parent
                    // library.
                    case "Drawing":
                        {
                            string NewName = MyParentMovie.Library.GetNewDrawingName();

                            Drarevex.Common.VectorDrawing.DrawingData NewData = new Drarevex.Common.VectorDrawing.DrawingData(MyMovie.Movie);

                            Drarevex.Common.VectorDrawing.DrawingLayer NewLayer = new Drarevex.Common.VectorDrawing.DrawingLayer();
                            NewLayer.Name = Lang.Get("Shape") + "1";
                            NewLayer.Refresh();
                            NewData.Add(NewLayer);

                            AddDrawing(NewData, NewName);
                            break;
                        }
                    // The new layer becomes both the shared selected layer and the strip's
                    // selected layer.
                    case "AddLayer":
                        {
                            Layer NewLayer = MyMovie.AddLayer();
                            LocalChange.Get(MyMovie.Movie).SelectedLayer = NewLayer;
                            MyScrollTimeLine.SelectLayer(NewLayer, true);
                            break;
                        }

                    case "AddImage":
                        {
                            AddImage();
                            break;
                        }
                    case "AddGIF":
                        {
                            AddGIF();
                            break;
                        }
                    case "AddCursor":
                        {
                            AddCursor();
                            break;
                        }
                    case "AddSound":
                        {
                            AddSound();
                            break;
                        }
                    case "AddTriangle":
                        {
                            AddShape(new Triangle());
                            break;
                        }

                    case "AddText":
                        {
                            AddText();
                            break;
                        }
                    case "AddTextBox":
                        {
                            AddTextBox();
                            break;
                        }
                    case "AddInputText":
                        {
                            AddInputText();
                            break;
                        }
                    case "AddInputMultilineText":
                        {
                            AddInputMultilineText();
                            break;
                        }
                    case "AddInputPassword":
                        {
                            AddInputPassword();
                            break;
                        }
                    case "AddInputHidden":
                        {
                            AddInputHidden();
                            break;
                        }
                    case "AddLink":
                        {
                            AddLink();
                            break;
                        }
                    case "AddRectangle":
                        {
                            AddBox();
                            break;
                        }
                    case "AddRoundRectangle":
                        {
                            AddRoundBox();
                            break;
                        }
                    case "AddLine":
                        {
                            AddLine();
                            break;
                        }
                    case "AddCircle":
                        {
                            AddShape(new Circle());
                            break;
                        }
                    case "AddHotSpot":
                        {
                            AddHotSpot();
                            break;
                        }
                    case "AddButton":
                        {
                            AddButton();
                            break;
                        }
                    case "AddToggleButton":
                        {
                            AddToggleButton();
                            break;
                        }
                    case "AddYouTube":
                        {
                            AddYouTube();
                            break;
                        }
                    case "AddVimeo":
                        {
                            AddVimeo();
                            break;
                        }
                    case "AddImageViewer":
                        {
                            AddImageViewer();
                            break;
                        }
                    case "AddImageSequence":
                        {
                            AddImageSequence();
                            break;
                        }
                    case "AddPage":
                        {
                            AddPage();
                            break;
                        }
                    // The new folder is added to the parent movie's library, the library list is
                    // refreshed, and the folder is selected with a rename started.
                    case "AddFolder":
                        {
                            LibraryFolder NewObject = MyParentMovie.Library.AddFolder();
                            this.Rendering = false;
                            GlobalChange.ChangeItem("Library");
                            MyLibrary.Select(NewObject, true);
                            LocalChange.Saved = false;
                            this.Rendering = true;
                            break;
                        }

                    // Grid and guide settings open as modal dialogs, owned by the form that
                    // contains this tab.
                    case "Grid":
                        {
                            MovieGridForm NewForm = MovieGridForm.Create(MyMovie.Movie);
                            NewForm.ShowDialog(this.FindForm());
                            break;
                        }
                    case "Guides":
                        {
                            GuideForm NewForm = GuideForm.Create(MyMovie.Movie);
                            NewForm.ShowDialog(this.FindForm());
                            break;
                        }
                    // Clears the guides of the current scene only.
                    case "ClearGuides":
                        {
                            MyMovie.Movie.CurrentScene.ClearGuides();
                            GlobalChange.ChangeValue(MyMovie.Movie.CurrentScene, "Guides");
                            break;
                        }

                    case "Transform":
                        {
                            Transform();
                            break;
                        }
                    case "TimelineEnd":
                        {
                            MyScrollTimeLine.GoToEnd();
                            break;
                        }
                    case "TimelineStart":
                        {
                            MyScrollTimeLine.GoToStart();
                            break;
                        }
                    case "TimelineForward":
                        {
                            MyScrollTimeLine.GoForward();
                            break;
                        }
                    case "TimelineBackward":
                        {
                            MyScrollTimeLine.GoBackward();
                            break;
                        }
                    // Every alignment command passes the scene holder to the AlignItems method of
                    // the same name; that class decides which frames are moved.
                    case "AlignTops":
                        {
                            AlignItems.AlignTops(MyMovie.Movie);
                            break;
                        }
                    case "AlignLefts":
                        {
                            AlignItems.AlignLefts(MyMovie.Movie);
                            break;
                        }
                    case "AlignRights":
                        {
                            AlignItems.AlignRights(MyMovie.Movie);
                            break;
                        }
                    case "AlignBottoms":
                        {
                            AlignItems.AlignBottoms(MyMovie.Movie);
                            break;
                        }
                    case "AlignVCenters":
                        {
                            AlignItems.AlignVCenters(MyMovie.Movie);
                            break;
                        }
                    case "AlignHCenters":
                        {
                            AlignItems.AlignHCenters(MyMovie.Movie);
                            break;
                        }
                    case "AlignHeights":
                        {
                            AlignItems.AlignHeights(MyMovie.Movie);
                            break;
                        }
                    case "AlignWidths":
                        {
                            AlignItems.AlignWidths(MyMovie.Movie);
                            break;
                        }
                    case "AlignSize":
                        {
                            AlignItems.AlignSizes(MyMovie.Movie);
                            break;
                        }
                    case "AlignSpaceH":
                        {
                            AlignItems.AlignSpaceH(MyMovie.Movie);
                            break;
                        }
                    case "AlignSpaceV":
                        {
                            AlignItems.AlignSpaceV(MyMovie.Movie);
                            break;
                        }
                    case "AlignSpaceCentersH":
                        {
                            AlignItems.AlignSpaceCentersH(MyMovie.Movie);
                            break;
                        }
                    case "AlignSpaceCentersV":
                        {
                            AlignItems.AlignSpaceCentersV(MyMovie.Movie);
                            break;
                        }
                    case "AlignCenterH":
                        {
                            AlignItems.AlignCenterH(MyMovie.Movie);
                            break;
                        }
                    case "AlignCenterV":
                        {
                            AlignItems.AlignCenterV(MyMovie.Movie);
                            break;
                        }
                    // Clears the shared frame selection.
                    case "SelectNone":
                        {
                            LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
                            break;
                        }
                    case "SelectAll":
                        {
                            SelectAll();
                            break;
                        }
                    // Saves the chosen sort order only when it differs from the stored one, then
                    // updates the menu ticks. The library is sorted again in every case, and the
                    // view refreshes only when Library.Sort() returns true, so choosing the
                    // current order again re-sorts the items.
                    case "SortNone":
                    case "SortType":
                    case "SortAlphabetically":
                        {
                            string Sort = SoftwareSettings.GetString("LibarySort", "SortNone");
                            if (Sort != NewId)
                            {
                                SoftwareSettings.SetString("LibarySort", NewId);
                                SoftwareSettings.Save();
                                UpdateSort();
                            }
                            if (MyParentMovie.Library.Sort())
                            {
                                GlobalChange.ChangeItem("Library");
                            }
                            break;
                        }
                    case "CSSFile":
                        {
                            AddCSSFile();
                            break;
                        }
                    case "XMLFile":
                        {
                            AddXMLFile();
                            break;
                        }
                    case "ScriptFile":
                        {
                            AddScriptFile();
                            break;
                        }
                }
            }
            catch (Exception Ex)
            {
                Tools.TrackError("MainMenu " + Ex.ToString() + "," + NewId);
            }
        }

        /// <summary>
        /// Adds to the selection, in each unlocked layer, every sprite that shows at the current
        /// time. The frames of each sprite are scanned in order, and the last one at or before the
        /// current time wins, unless that frame is invisible. The scan stops at the first later
        /// frame, so it depends on frames being in time order. Example at time 15: frames at 0
        /// (visible), 10 (invisible) and 20 (visible) select nothing; at time 25, the frame at 20
        /// is selected.
        /// </summary>
        void SelectAll()
        {
            Scene NewScene = MyMovie.Movie.CurrentScene;
            int TimePosition = LocalChange.Get(MyMovie.Movie).Time;
            for (int I = 0; I < NewScene.LayerCount; I++)
            {
                if (!NewScene[I].Lock)
                {
                    for (int S = 0; S < NewScene[I].Count; S++)
                    {
                        Frame NewFrame = null;
                        for (int F = 0; F < NewScene[I][S].Count; F++)
                        {
                            Frame TempFrame = NewScene[I][S][F];
                            if (TempFrame.Visible && TempFrame.Time <= TimePosition)
                            {
                                NewFrame = TempFrame;
                            }
                            else if (!TempFrame.Visible && TempFrame.Time <= TimePosition)
                            {
                                NewFrame = null;
                            }
                            else if (TempFrame.Time > TimePosition)
                            {
                                break;
                            }
                        }
                        if (NewFrame != null)
                        {
                            LocalChange.Get(MyMovie.Movie).SelectFrame(NewFrame);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the transform dialog only when a frame is selected; otherwise it does nothing.
        /// </summary>
        void Transform()
        {
            if (LocalChange.Get(MyMovie.Movie).SelectedFrame != null)
            {
                TransformForm NewForm = TransformForm.Create(MyMovie.Movie);
                NewForm.ShowDialog(this.FindForm());
            }
        }

        /// <summary>
        /// Asks for an image size and colour. The Help result sends the user to file import
        /// instead. OK creates an image filled with the chosen colour, adds it to the library in
        /// the current folder, selects it with a rename started and shows it in the property
        /// editor. Any other result does nothing.
        /// </summary>
        void AddImage()
        {
            NewImageForm NewForm = NewImageForm.Create(MyMovie.Movie);
            DialogResult Result = NewForm.ShowDialog(this.FindForm());
            if (Result == DialogResult.Help)
            {
                Import();
            }
            else if (Result == DialogResult.OK)
            {
                HCImage NewImage = new HCImage(NewForm.NewWidth, NewForm.NewHeight);
                // The graphics object is disposed before the image is handed to the library.
                HCGraphics ImageGraphics = HCGraphics.FromImage(NewImage);
                ImageGraphics.VerySmooth();
                ImageGraphics.Clear(NewForm.NewColor);
                ImageGraphics.Dispose();

                BitmapItem NewItem = MyMovie.Movie.Library.AddImage(NewImage, null);
                NewItem.Folder = MyLibrary.CurrentFolderName;
                this.Rendering = false;
                GlobalChange.ChangeItem("Library");
                if (NewItem != null)
                {
                    MyLibrary.Select(NewItem,true);
                }
                SetPropertyObject(NewItem, MyMovie.Movie.Library.GetName(NewItem));
                LocalChange.Saved = false;
                this.Rendering = true;
            }
        }

        /// <summary>
        /// Imports one or more GIF files, starting in the last import folder when that folder still
        /// exists. The folder of the first chosen file becomes the new last import folder. Each
        /// file becomes a library item named after its file name without the extension.
        /// </summary>
        void AddGIF()
        {
            OpenFileDialog ImportDialog = new OpenFileDialog();
            string Dir = SoftwareSettings.GetString("LastImportDir");
            // Any error while checking the stored folder is ignored, so a bad stored path only
            // loses the starting folder.
            try
            {
                if (System.IO.Directory.Exists(Dir))
                {
                    ImportDialog.InitialDirectory = Dir;
                }
            }
            catch { }
            ImportDialog.Filter = Lang.Get("GIF") + "|*.gif;";
            ImportDialog.Multiselect = true;
            if (DialogResult.OK == ImportDialog.ShowDialog(this.FindForm()))
            {
                if (ImportDialog.FileNames.Length > 0)
                {
                    SoftwareSettings.SetString("LastImportDir", System.IO.Path.GetDirectoryName(ImportDialog.FileNames[0]));
                    SoftwareSettings.Save();
                }
                bool WasAdded = false;
                GIFItem NewItem = null;
                string NewName = null;
                for (int I = 0; I < ImportDialog.FileNames.Length; I++)
                {
                    try
                    {
                        WasAdded = true;
                        NewName = System.IO.Path.GetFileNameWithoutExtension(ImportDialog.FileNames[I]);
                        // When the name is already in the library, the user is asked: Ignore adds
                        // the file anyway under the same name, and any other answer skips it.
                        if (MyParentMovie.Library.Contains(NewName))
                        {
                            DialogResult Result = MessageForm.Show(this, Lang.Get("ErrorFileExists", NewName), Lang.Get("Import"), "Import", MessageBoxButtons.AbortIgnore);
                            if (Result != DialogResult.Ignore)
                            {
                                WasAdded = false;
                            }
                        }
                        if (WasAdded)
                        {
                            NewItem = MyParentMovie.Library.AddGIF(NewName, HCIO.LoadBytes(ImportDialog.FileNames[I]), ImportDialog.FileNames[I]);
                            NewItem.Folder = MyLibrary.CurrentFolderName;
                        }
                    }
                    catch (Exception Ex)
                    {
                        // A file that fails shows its error, and the loop goes on to the next file
                        // whichever button is pressed.
                        MessageForm.Show(this, Lang.Get("ErrorImage") + "\r\n\r\n" + Ex.Message, Lang.Get("GIF"), "GIF", MessageBoxButtons.AbortIgnore);
                    }
                }
                // After the loop, the last item added is selected with a rename started and is
                // shown. When nothing was added, NewItem is null and SetPropertyObject clears the
                // title. Saved is set to false in both cases.
                this.Rendering = false;
                GlobalChange.ChangeItem("Library");
                if (NewItem != null)
                {
                    MyLibrary.Select(NewItem, true);
                }
                SetPropertyObject(NewItem, NewName);
                LocalChange.Saved = false;
                this.Rendering = true;
            }
        }

        /// <summary>
        /// Same import flow as AddGIF, for .cur files, adding cursor items to the library.
        /// </summary>
        void AddCursor()
        {
            OpenFileDialog ImportDialog = new OpenFileDialog();
            string Dir = SoftwareSettings.GetString("LastImportDir");
            try
            {
                if (System.IO.Directory.Exists(Dir))
                {
                    ImportDialog.InitialDirectory = Dir;
                }
            }
            catch { }
            ImportDialog.Filter = Lang.Get("Cursor") + "|*.cur;";
            ImportDialog.Multiselect = true;
            if (DialogResult.OK == ImportDialog.ShowDialog(this.FindForm()))
            {
                if (ImportDialog.FileNames.Length > 0)
                {
                    SoftwareSettings.SetString("LastImportDir", System.IO.Path.GetDirectoryName(ImportDialog.FileNames[0]));
                    SoftwareSettings.Save();
                }
                bool WasAdded = false;
                CursorItem NewItem = null;
                string NewName = null;
                for (int I = 0; I < ImportDialog.FileNames.Length; I++)
                {
                    try
                    {
                        WasAdded = true;
                        NewName = System.IO.Path.GetFileNameWithoutExtension(ImportDialog.FileNames[I]);
                        if (MyParentMovie.Library.Contains(NewName))
                        {
                            DialogResult Result = MessageForm.Show(this, Lang.Get("ErrorFileExists", NewName), Lang.Get("Import"), "Import", MessageBoxButtons.AbortIgnore);
                            if (Result != DialogResult.Ignore)
                            {
                                WasAdded = false;
                            }
                        }
                        if (WasAdded)
                        {
                            NewItem = MyParentMovie.Library.AddCursor(NewName, HCIO.LoadBytes(ImportDialog.FileNames[I]), ImportDialog.FileNames[I]);
                            NewItem.Folder = MyLibrary.CurrentFolderName;
                        }
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorImage") + "\r\n\r\n" + Ex.Message, Lang.Get("Cursor"), "Cursor", MessageBoxButtons.AbortIgnore);
                    }
                }
                this.Rendering = false;
                GlobalChange.ChangeItem("Library");
                if (NewItem != null)
                {
                    MyLibrary.Select(NewItem, true);
                }
                SetPropertyObject(NewItem, NewName);
                LocalChange.Saved = false;
                this.Rendering = true;
            }
        }

        /// <summary>
        /// Same import flow as AddGIF, for .mp3 and .wav files; each WAV file is converted to MP3
        /// before it is stored.
        /// </summary>
        void AddSound()
        {
            OpenFileDialog ImportDialog = new OpenFileDialog();
            string Dir = SoftwareSettings.GetString("LastImportDir");
            try
            {
                if (System.IO.Directory.Exists(Dir))
                {
                    ImportDialog.InitialDirectory = Dir;
                }
            }
            catch { }
            ImportDialog.Filter = Lang.Get("Sound") + "|*.mp3;*.wav;";
            ImportDialog.Multiselect = true;
            if (DialogResult.OK == ImportDialog.ShowDialog(this.FindForm()))
            {
                if (ImportDialog.FileNames.Length > 0)
                {
                    SoftwareSettings.SetString("LastImportDir", System.IO.Path.GetDirectoryName(ImportDialog.FileNames[0]));
                    SoftwareSettings.Save();
                }
                bool WasAdded = false;
                SoundItem NewItem = null;
                string NewName = null;
                for (int I = 0; I < ImportDialog.FileNames.Length; I++)
                {
                    try
                    {
                        WasAdded = true;
                        NewName = System.IO.Path.GetFileNameWithoutExtension(ImportDialog.FileNames[I]);
                        if (MyParentMovie.Library.Contains(NewName))
                        {
                            DialogResult Result = MessageForm.Show(this, Lang.Get("ErrorFileExists", NewName), Lang.Get("Import"), "Import", MessageBoxButtons.AbortIgnore);
                            if (Result != DialogResult.Ignore)
                            {
                                WasAdded = false;
                            }
                        }
                        if (WasAdded)
                        {
                            string SoundName = ImportDialog.FileNames[I];
                            // The extension check uses a lowercase copy, so ".WAV" also matches.
                            // Every WAV file is converted to the same Temp.mp3 in the temp folder,
                            // which is overwritten for each file. Its bytes are read at once,
                            // while AddSound still gets the original path as its third argument.
                            if (Tools.StringToLower(SoundName).EndsWith(".wav"))
                            {
                                SoundName = SystemInformation.TempFolder + System.IO.Path.DirectorySeparatorChar + "Temp.mp3";
                                Drarevex.Common.Utilities.Lame.WavToMp3(ImportDialog.FileNames[I], SoundName);
                            }
                            NewItem = MyParentMovie.Library.AddSound(NewName, HCIO.LoadBytes(SoundName), ImportDialog.FileNames[I]);
                            NewItem.Folder = MyLibrary.CurrentFolderName;
                        }
                    }
                    catch (Exception Ex)
                    {
                        MessageForm.Show(this, Lang.Get("ErrorSound") + "\r\n\r\n" + Ex.Message, Lang.Get("Sound"), "Sound", MessageBoxButtons.AbortIgnore);
                    }
                }
                this.Rendering = false;
                GlobalChange.ChangeItem("Library");
                if (NewItem != null)
                {
                    MyLibrary.Select(NewItem, true);
                }
                SetPropertyObject(NewItem, NewName);
                LocalChange.Saved = false;
                this.Rendering = true;
            }
        }

        /// <summary>
        /// Script, CSS and XML files share one pattern. The library creates the item and returns
        /// its generated name through the out argument. The item is filed in the current folder,
        /// and the "Library" change refreshes the view. The item is then selected with a rename
        /// started and shown in the property editor.
        /// </summary>
        void AddScriptFile()
        {
            string NewName = null;
            ScriptFile NewItem = MyParentMovie.Library.AddScriptFile(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }
        void AddCSSFile()
        {
            string NewName = null;
            CSSFile NewItem = MyParentMovie.Library.AddCSSFile(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }
        void AddXMLFile()
        {
            string NewName = null;
            XMLFile NewItem = MyParentMovie.Library.AddXMLFile(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }





        /// <summary>
        /// Text-like items start with the text "Text", "Link" or an empty string, depending on the
        /// kind, and are selected without a rename (false), while files and shapes start a rename.
        /// </summary>
        void AddText()
        {
            string NewName = null;
            Drarevex.Common.Animation.Text NewItem = MyParentMovie.Library.AddText("Text", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem,false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddTextBox()
        {
            string NewName = null;
            Drarevex.Common.Animation.TextBox NewItem = MyParentMovie.Library.AddTextBox("Text", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddInputText()
        {
            string NewName = null;
            Drarevex.Common.Animation.InputText NewItem = MyParentMovie.Library.AddInputText("", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddInputMultilineText()
        {
            string NewName = null;
            Drarevex.Common.Animation.InputText NewItem = MyParentMovie.Library.AddInputMultilineText("", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddInputPassword()
        {
            string NewName = null;
            Drarevex.Common.Animation.InputText NewItem = MyParentMovie.Library.AddInputPassword("", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddInputHidden()
        {
            string NewName = null;
            Drarevex.Common.Animation.InputHidden NewItem = MyParentMovie.Library.AddInputHidden("",out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddLink()
        {
            string NewName = null;
            Drarevex.Common.Animation.Link NewItem = MyParentMovie.Library.AddLink("Link", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, false);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        /// <summary>
        /// Boxes, rounded boxes and lines are added like shapes, each through its own library
        /// method, and are selected with a rename started.
        /// </summary>
        void AddBox()
        {
            string NewName = null;
            Box NewItem = MyParentMovie.Library.AddBox(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddRoundBox()
        {
            string NewName = null;
            RoundBox NewItem = MyParentMovie.Library.AddRoundBox(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }
        void AddLine()
        {
            string NewName = null;
            Line NewItem = MyParentMovie.Library.AddLine(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        /// <summary>
        /// Stores the given shape instance under a generated name, files it in the current folder
        /// and opens it for renaming.
        /// </summary>
        void AddShape(Shape NewShape)
        {
            string NewName = null;
            Shape NewItem = MyParentMovie.Library.AddShape(NewShape, out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        /// <summary>
        /// Unlike the other helpers, the name comes from the caller; the "Drawing" case gets it
        /// from GetNewDrawingName.
        /// </summary>
        void AddDrawing(Drarevex.Common.VectorDrawing.DrawingData NewData, string NewName)
        {
            Drarevex.Common.Animation.Drawing NewItem = MyParentMovie.Library.AddDrawing(NewData, NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        /// <summary>
        /// Creates a timeline through the canvas's library, passing the parent movie, and gives it
        /// one layer in its current scene before showing it.
        /// </summary>
        void AddTimeline()
        {
            string NewName = null;
            Timeline NewItem = MyMovie.Movie.Library.AddTimeline(MyParentMovie, out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            NewItem.TimelineData.CurrentScene.AddLayer();
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;

        }

        /// <summary>
        /// Hot spots are added through MyMovie.Movie.Library, while most other items go through
        /// MyParentMovie.Library.
        /// </summary>
        void AddHotSpot()
        {
            string NewName = null;
            HotSpot NewItem = MyMovie.Movie.Library.AddHotSpot(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        /// <summary>
        /// Buttons and toggle buttons start with the text "Text" and are selected with a rename
        /// started.
        /// </summary>
        void AddButton()
        {
            string NewName = null;
            Button NewItem = MyParentMovie.Library.AddButton("Text", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddToggleButton()
        {
            string NewName = null;
            Button NewItem = MyParentMovie.Library.AddToggleButton("Text", out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        /// <summary>
        /// Embedded media and pages follow the same add pattern: a generated name, the current
        /// folder, and selection with a rename started.
        /// </summary>
        void AddYouTube()
        {
            string NewName = null;
            YouTube NewItem = MyParentMovie.Library.AddYouTube(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddVimeo()
        {
            string NewName = null;
            Vimeo NewItem = MyParentMovie.Library.AddVimeo(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void AddImageViewer()
        {
            string NewName = null;
            ImageViewer NewItem = MyParentMovie.Library.AddImageViewer(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }
        void AddImageSequence()
        {
            string NewName = null;
            ImageSequence NewItem = MyParentMovie.Library.AddImageSequence(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }
        void AddPage()
        {
            string NewName = null;
            Page NewItem = MyParentMovie.Library.AddPage(out NewName);
            NewItem.Folder = MyLibrary.CurrentFolderName;
            this.Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewItem, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewItem, NewName);
            this.Rendering = true;
        }

        void ClearSelected()
        {
            LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
            SetPropertyObject(null,null);
        }

        /// <summary>
        /// Keeps the panel manager filling the whole tab, and the manager lays out the four panels
        /// inside it.
        /// </summary>
        protected override void OnResize()
        {
            MyPanelManager.Size = this.Size;
        }

    }
}
