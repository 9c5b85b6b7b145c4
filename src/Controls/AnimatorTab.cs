/*
 * Hosts one editing tab that wires a stage editor, a timeline, a library viewer and a property
 * editor into a panel manager, then routes every toolbar, panel and menu command through one
 * string switch in OnToolBarSelect. Selection, current time and undo history are not kept here but
 * read and written through LocalChange.Get(MyMovie.Movie), and GlobalChange broadcasts (named
 * items such as "Library", "MovieTime" and "MovieSelectedFrame", plus changed values) drive the
 * repaints. Adding content follows one pattern: create it in the movie's library, file it in the
 * viewer's current folder, announce "Library", select it for renaming, mark the project unsaved
 * and show it in the property panel. Placing a library item on the stage goes through
 * AddToTimeline, which picks a layer and builds a one-frame sprite at the current time.
 * SetPropertyObject is the single path for changing what the property panel shows.
 */
using System;
using System.IO;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Controls;
using Drarevex.Common.Utilities;
namespace DalraNia.Controls
{
	/// <summary>
	/// Derives from MultiTabControl, whose Rendering flag and Import, ScriptEdit, CustomEdit and
	/// CustomChoice members this class calls; every handler below treats MyMovie.Movie as the
	/// project being edited.
	/// </summary>
	internal class AnimatorTab : MultiTabControl
	{

		#region Fields

		/// <summary>
		/// Lays out the four edit panels; its Size is kept equal to the tab's in OnResize.
		/// </summary>
		private PanelManager MyPanelManager;
		/// <summary>
		/// Frames for the timeline, library, property and stage areas; each hosts one scroll
		/// control and may carry buttons whose ids come back into OnToolBarSelect.
		/// </summary>
		private EditPanel MyPanelTimeLine, MyPanelLibrary, MyPanelProperties, MyPanelMovie;

		/// <summary>
		/// Scroll host for the stage; its scroll position is mirrored into Movie.ZoomX and ZoomY as
		/// a percentage of the scroll maximum.
		/// </summary>
		private RulerControl MyScrollMovie;
		private TimelineScroll MyScrollTimeLine;
		private PropertyTitle MyPropertyTitle;
		private ScrollControl MyScrollProperties, MyScrollLibrary;

		/// <summary>
		/// Stage editor; MyMovie.Movie is the project every other part reads, and its events
		/// forward stage actions to the timeline and property panel.
		/// </summary>
		private MovieEditor MyMovie;

		/// <summary>
		/// SortMenu holds the three library sort choices with a check on the saved one; ScenesMenu
		/// is rebuilt from the movie's scenes by SetSceneName.
		/// </summary>
		private PopupMenu SortMenu, ScenesMenu;

		private PropertyEditor MyProperties;
		private LibraryViewer MyLibrary;
        /// <summary>
        /// Percentage label between the stage zoom buttons; every path that changes MyMovie.Zoom
        /// rewrites its text.
        /// </summary>
        private PanelZoom ZoomLabel;
		/// <summary>
		/// Last horizontal offset reported by the timeline scroll, reused when the current time
		/// changes so the timeline header is redrawn at the same scroll position.
		/// </summary>
		private int TimelineScrollOffsetX;

		/// <summary>
		/// Remembered property panel scroll positions, keyed by the ToString of the edited object,
		/// so two objects with the same text share one entry.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, HCPoint> MyPropertyScrollPositions;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Builds all child controls first, then wires panels, menus and events. The movie editor
		/// must exist before the zoom label text is set and before the timeline, property editor
		/// and library are pointed at MyMovie.Movie, and the first SetPropertyObject call runs only
		/// after MyProperties holds the undo history.
		/// </summary>
		public AnimatorTab()
		{

			MyPanelManager = new PanelManager(null);
			MyPanelTimeLine = new EditPanel();
			MyPanelLibrary = new EditPanel();
			MyPanelProperties = new EditPanel();
			MyPanelMovie = new EditPanel();


			MyScrollMovie = new RulerControl();
			MyPropertyTitle = new PropertyTitle();
			MyScrollProperties = new ScrollControl();
			MyScrollLibrary = new ScrollControl();
            SortMenu = new PopupMenu();
			ScenesMenu = new PopupMenu();

			MyProperties = new PropertyEditor();
            MyPropertyScrollPositions= new System.Collections.Generic.Dictionary<string, HCPoint>();
			MyMovie = new MovieEditor();
			MyScrollTimeLine = new TimelineScroll();
			MyScrollTimeLine.OnScroll += MyScrollTimeLine_OnScroll;
			MyLibrary = new LibraryViewer(false);

			Controls.Add(MyPanelManager);

			// The argument order places the panels; each panel gets its content control and
			// buttons afterwards.
			MyPanelManager.SetControls(MyPanelTimeLine, MyPanelLibrary, MyPanelMovie, MyPanelProperties);	

			MyPanelTimeLine.Control = MyScrollTimeLine;
			MyPanelTimeLine.AddButton("AddLayer","~LayerHelp","AddFolder");
			MyPanelTimeLine.AddDropMenu("SceneList","~Scenes",ScenesMenu);
			// Timeline and library panel buttons report their ids through MyPanelSelect; an id
			// with a matching case in OnToolBarSelect runs it, any other id falls through the
			// switch with no effect.
			MyPanelTimeLine.OnSelect += MyPanelSelect;
			MyPanelTimeLine.OnTime += MyPanelTimeLine_OnTime;
			// Starts the timeline header at scroll offset 0 and time 0.
			MyPanelTimeLine.ShowTimeline(0, 0);

			MyPanelMovie.Control = MyScrollMovie;
			MyPanelMovie.AddRepeatButton("ZoomPlus","~ZoomPlusHelp","ZoomPlus");
			// AddZoom returns the label so later zoom changes can update its text.
			ZoomLabel=MyPanelMovie.AddZoom(true,false);
            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
			MyPanelMovie.AddRepeatButton("ZoomMinus","~ZoomMinusHelp","ZoomMinus");
			// Stage and property panel buttons (ZoomPlus, ZoomMinus, EditMovie) go through the
			// same OnToolBarSelect switch.
			MyPanelMovie.OnSelect += MyPanelMovie_OnSelect;

			MyPanelProperties.OnSelect += MyPanelMovie_OnSelect;

			MyPanelProperties.Control = MyScrollProperties;
			MyPanelProperties.TitleControl = MyPropertyTitle;
			MyPanelProperties.Text = new Drarevex.Core.Languages.LangText("~Properties");
			
			MyPanelProperties.AddButton("EditMovie","~EditMovie","Movie");

			MyPanelLibrary.Control = MyScrollLibrary;
			MyPanelLibrary.Text = new Drarevex.Core.Languages.LangText("~Library");
			MyPanelLibrary.AddButton("AddFolder", "~Folder", "~FolderHelp", "AddFolder");
			MyPanelLibrary.AddButton("Import", "~Import", "~ImportHelp", "Import");

			// Each sort item passes its own id back through OnToolBarSelect, where the SortNone,
			// SortType and SortAlphabetically cases store it.
			SortMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~SortAlphabetically", "SortAlphabetically", (string)null, new VObjectString(this.OnToolBarSelect)));
			SortMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~SortType", "SortType", (string)null, new VObjectString(this.OnToolBarSelect)));
			SortMenu.AddItem(new Drarevex.Core.Menus.HCMenuItem("~SortNone", "SortNone", (string)null, new VObjectString(this.OnToolBarSelect)));

			MyPanelLibrary.AddMenu("Sort", "~SortHelp", "Sort", SortMenu);
			// Checks the saved sort choice in the new menu before the panel is shown.
			UpdateSort();
			
			MyPanelLibrary.OnSelect += MyPanelSelect;

			MyMovie.OnMove += MyMovie_OnMove;
			MyMovie.OnMoveScroll += MyMovie_OnMoveScroll;
			
			MyScrollLibrary.Bars = ScrollControlBars.Vertical;		
			MyScrollLibrary.Control = MyLibrary;
			MyLibrary.OnAddSprite += MyLibrary_OnAddSprite;
			// Library property requests call SetPropertyObject directly with the item and its
			// name.
			MyLibrary.OnEditProperties += SetPropertyObject;
			MyLibrary.OnEdit += MyLibrary_OnEdit;
			MyLibrary.OnDelete += MyLibrary_OnDelete;
			MyLibrary.OnInUse += MyLibrary_OnInUse;

			MyScrollMovie.AutoCenter = true;
			MyScrollMovie.Control = MyMovie;
			MyScrollMovie.OnUserChanged += MyScrollMovie_OnUserChanged;
			
			MyScrollProperties.Bars = ScrollControlBars.Both;
			MyScrollProperties.Control = MyProperties;
			// The property editor asks this tab to save and restore its scroll position per edited
			// object through these two events.
			MyProperties.OnSetScroll += MyProperties_OnSetScroll;
			MyProperties.OnGetScroll += MyProperties_OnGetScroll;
            MyProperties.OnScriptEdit += MyProperties_OnScriptEdit;

			// Timeline and library share the stage's movie object, since selection and time are
			// looked up through LocalChange.Get(MyMovie.Movie).
			MyScrollTimeLine.TimeLine.Movie=MyMovie.Movie;
			MyScrollTimeLine.OnEditSprite += MyScrollTimeLine_OnEditSprite;
			MyScrollTimeLine.OnEditFrame += MyScrollTimeLine_OnEditFrame;
			MyScrollTimeLine.OnDropLibraryItem += MyScrollTimeLine_OnDropLibraryItem;
			MyScrollTimeLine.TimeLine.Refresh();

			// Property edits go into the same undo history that the Undo and Redo cases replay.
			MyProperties.SetUndoHistory(LocalChange.Get(MyMovie.Movie).Undo);

			MyProperties.OnCustomChoice += MyProperties_OnCustomChoice;
			// Shows the movie's own properties at start; the title gets no id because the movie
			// has no library name.
			SetPropertyObject(MyMovie.Movie, null);
			MyProperties.OnCustomEdit += MyProperties_OnCustomEdit;

			MyLibrary.Library = MyMovie.Movie.Library;
			MyLibrary.OnShow += MyLibrary_OnShow;

			// Announced before this tab subscribes, so this first Library change does not reach
			// GlobalChange_OnItemChanged here.
			Drarevex.Core.GlobalChange.ChangeItem("Library");
			Drarevex.Core.GlobalChange.OnItemChanged += GlobalChange_OnItemChanged;			
			GlobalChange.OnValueChanged += GlobalChange_OnValueChanged;

			MyMovie.OnDelete += MyMovie_OnDelete;
			MyMovie.OnDuplicate += MyMovie_OnDuplicate;
			MyMovie.OnTransform += MyMovie_OnTransform;
			MyMovie.OnEdit += MyMovie_OnEdit;
			MyMovie.OnEditMovie += MyMovie_OnEditMovie;
			MyMovie.OnMoveSprite += MyMovie_OnMoveSprite;
			MyMovie.OnDropSprite += MyMovie_OnDropSprite;

            // Fills the scene menu, the stage zoom label and the stage scroll position from the
            // movie.
            SetSceneName();

		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Library folder that newly added items are filed into.
		/// </summary>
		public override string CurrentFolderName
		{
			get
			{
				return MyLibrary.CurrentFolderName;
			}
		}

		/// <summary>
		/// The movie being edited; the movie tab's editor always holds a Movie.
		/// </summary>
		public Drarevex.Common.Animation.Movie Movie
		{
			get
			{
				return (Drarevex.Common.Animation.Movie)MyMovie.Movie;
			}
		}


		#endregion Properties

		#region Methods

		// Public Methods

		public void EditMovie()
		{
			// Shows the movie's properties in the panel, the same as the EditMovie toolbar case.
			SetPropertyObject(MyMovie.Movie, null);
		}
		/// <summary>
		/// Logs the query, brings up the Search tab with it, then returns the base class result.
		/// </summary>
		public override int Search(string Query)
		{
			Console.WriteLine("Search Movie " + Query);
			Controls.HostForm.ShowTab("Search", Query); 
			return base.Search(Query);
		}
		/// <summary>
		/// Central command dispatcher: toolbar buttons, panel buttons and menu items all arrive
		/// here as a string id. Any exception is caught and logged through Tools.TrackError with
		/// the id appended, so a failing command never reaches the caller.
		/// </summary>
		public override void OnToolBarSelect(object Value1, string NewId)
		{

			try
			{
				switch (NewId)
				{
					case "Undo":

						// Undo: RunUndo returns what it touched, possibly wrapped in an object
						// array, and that value decides what gets selected and shown afterwards.
						Rendering = false;
						object Undone = LocalChange.Get(MyMovie.Movie).Undo.RunUndo();

						// Only the first element of an array result is used; an empty array stays
						// as it is and matches none of the branches below.
						if (Undone is object[] && ((object[])Undone).Length > 0)
						{
							Undone = ((object[])Undone)[0];
						}

						// A movie or frame result goes to the property panel, and the scene
						// caption, zoom label and scene menu are rebuilt.
						if (Undone is Drarevex.Common.Animation.Movie || Undone is ITimelineFrame)
						{
							SetSceneName();
							SetPropertyObject(Undone, null);


							// A restored frame becomes the selection only if it is neither locked
							// nor hidden; otherwise, and for a movie result, the selection is
							// cleared.
							if (Undone is ITimelineFrame)
							{
								if(!((ITimelineFrame)Undone).Locked && !((ITimelineFrame)Undone).Hidden)
								{
									LocalChange.Get(MyMovie.Movie).SelectedFrame = (ITimelineFrame) Undone;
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
						else if (Undone is Layer)
						{
							// For a layer, sprite or script result, MyMovie.SelectNextFrame
							// chooses the frame to select from it.
							LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Layer)Undone);
						}
						else if (Undone is Sprite)
						{
							LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Sprite)Undone);
						}
                        else if (Undone is FrameScripts)
                        {
                            LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((FrameScripts)Undone);
                        }

						// Repaints the stage and the tab once all selection changes are made, then
						// turns Rendering back on.
						MyMovie.Refresh();
						Invalidate();

						Rendering = true;


						break;

					case "Redo":

						// Redo replays forward with the same handling as Undo for Movie,
						// ITimelineFrame, Layer, Sprite and FrameScripts results.
						Rendering = false;
						object Redone = LocalChange.Get(MyMovie.Movie).Undo.RunRedo();

						if (Redone is object[] && ((object[])Redone).Length > 0)
						{
							Redone = ((object[])Redone)[0];
						}

						if (Redone is Drarevex.Common.Animation.Movie || Redone is ITimelineFrame)
						{
							SetSceneName();

							SetPropertyObject(Redone, null);

							if (Redone is ITimelineFrame)
							{
								if(!((ITimelineFrame)Redone).Locked && !((ITimelineFrame)Redone).Hidden)
								{
									LocalChange.Get(MyMovie.Movie).SelectedFrame =(ITimelineFrame) Redone;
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
						else if (Redone is Layer)
						{
							LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Layer)Redone);
						}
						else if (Redone is Sprite)
						{
							LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((Sprite)Redone);
						}
                        else if (Redone is FrameScripts)
                        {
                            LocalChange.Get(MyMovie.Movie).SelectedFrame = MyMovie.SelectNextFrame((FrameScripts)Redone);
                        }

						MyMovie.Refresh();
						Invalidate();

						Rendering = true;


						break;

					// Each built-in shape type is created here and handed to AddShape, which
					// registers it in the library.
					case "AddRightTriangle":
						AddShape(new RightTriangle());
						break;

					case "AddStar":
						AddShape(new Star());
						break;

					case "AddSegment":
						AddShape(new Segment());
						break;

					case "AddDonut":
						AddShape(new Donut());
						break;

					case "AddDonutSegment":
						AddShape(new DonutSegment());
						break;

					case "AddArrow":
						AddShape(new Arrow());
						break;
				
					case "AddPlus":
						AddShape(new Plus());
						break;
					
					case "AddDiamond":
						AddShape(new Diamond());
						break;					

					case "AddRegularShape":
						AddShape(new RegularShape());
						break;

					case "AddRegularBorder":
						AddShape(new RegularBorder());
						break;

					case "AddStamp":
						AddShape(new Stamp());
						break;

					case "AddTear":
						AddShape(new Tear());
						break;



					// Media and form items have their own Add methods because each uses a
					// different library call or file import.
					case "AddImage":
						AddImage();
						break;

					case "AddGIF":
						AddGIF();
						break;

					case "AddCursor":
						AddCursor();
						break;

					case "AddSound":
						AddSound();
						break;

					case "AddOgg":
						AddOgg();
						break;

					case "AddSoundLink":
						AddSoundLink();
						break;


					case "AddTriangle":
						AddShape(new Triangle());
						break;

					case "AddText":
						AddText();
						break;

					case "AddTextBox":
						AddTextBox();
						break;

					case "AddInputText":
						AddInputText();
						break;

                    case "AddInputSelect":
                        AddInputSelect();
                        break;
                    
                    case "AddInputCheckbox":
                        AddInputCheckbox();
                        break;

					case "AddInputOption":
						AddInputOption();
						break;

					case "AddInputMultilineText":
						AddInputMultilineText();
						break;

					case "AddTimeline":
						AddTimeline();
						break;

					case "AddInputPassword":
						AddInputPassword();
						break;
					
					case "AddInputHidden":
						AddInputHidden();
						break;

					case "AddLink":
						AddLink();
						break;

					case "AddRectangle":
						AddBox();
						break;

					case "AddRoundRectangle":
						AddRoundBox();
						break;


					case "AddLine":
						AddLine();
						break;

					case "AddCircle":
						AddShape(new Circle());
						break;

					case "AddHotSpot":
						AddHotSpot();
						break;

					case "AddButton":
						AddButton();
						break;

					case "AddToggleButton":
						AddToggleButton();
						break;

					case "AddYouTube":
						AddYouTube();
						break;

					case "AddVimeo":
						AddVimeo();
						break;

					case "AddImageViewer":
						AddImageViewer();
						break;

					case "AddImageSequence":
						AddImageSequence();
						break;

					case "AddImageGrid":
						AddImageGrid();
						break;

					case "AddPage":
						AddPage();
						break;

					case "AddHTML":
						AddHTML();
						break;

					case "AddVideo":
						AddVideo();
						break;


					// Creates a library folder, refreshes the viewer, selects the folder in rename
					// mode and marks the project unsaved.
					case "AddFolder":

						LibraryFolder myFolder = MyMovie.Movie.Library.AddFolder();

						Rendering = false;
						GlobalChange.ChangeItem("Library");
						MyLibrary.Select(myFolder, true);
						LocalChange.Saved=false;
						Rendering = true;

						break;

					case "Import":
						// Importing is handed to the base class.
						base.Import();
						break;


					// The zoom level comes from the id itself: Substring(4) drops the leading
					// Zoom, so Zoom200 sets 200 percent.
					case "Zoom20":
					case "Zoom50":
					case "Zoom100":
					case "Zoom200":
					case "Zoom400":

						Rendering = false;
						MyMovie.Zoom = 
                            Drarevex.Core.Tools.ToInt(NewId.Substring(4));
						MyScrollMovie.Invalidate();
						ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
						Rendering = true;

						break;



					// Centers horizontally, then takes the largest whole percentage at which the
					// movie width fits in the stage width minus the vertical scroll bar and 4
					// pixels. With an 800 pixel stage, a 17 pixel bar and a 550 pixel movie: 779 /
					// 550 = 1.416, times 100 and floored gives 141.
					case "ZoomFitWidth":
						Rendering = false;
						MyScrollMovie.HorizontalValue = MyScrollMovie.HorizontalMax / 2;
						int XZoom = (int)Math.Floor(100 * ((double)(MyScrollMovie.Width - SystemInformation.VerticalScrollBarWidth - 4) / (double)MyMovie.Movie.Width));
						MyMovie.Zoom = XZoom;
						MyScrollMovie.Invalidate();
                        ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
						Rendering = true;

						break;

					// Same as ZoomFitWidth but on the height, subtracting the horizontal scroll
					// bar height.
					case "ZoomFitHeight":
						Rendering = false;
						MyScrollMovie.VerticalValue = MyScrollMovie.VerticalMax / 2;
						int YZoom = (int)Math.Floor(100 * ((double)(MyScrollMovie.Height - SystemInformation.HorizontalScrollBarHeight - 4) / (double)MyMovie.Movie.Height));
						MyMovie.Zoom = YZoom;
						MyScrollMovie.Invalidate();
                        ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
						Rendering = true;

						break;

					// Centers both ways and takes the smaller of the width and height fits, so the
					// whole movie is visible: width fitting at 141 and height at 120 gives Zoom
					// 120.
					case "ZoomFitAll":
						Rendering = false;
						MyScrollMovie.HorizontalValue = MyScrollMovie.HorizontalMax / 2;
						MyScrollMovie.VerticalValue = MyScrollMovie.VerticalMax / 2;
						int Zoom = (int)Math.Floor(Math.Min(100 * ((double)(MyScrollMovie.Width - SystemInformation.VerticalScrollBarWidth - 4) / (double)MyMovie.Movie.Width), 100 * ((double)(MyScrollMovie.Height - SystemInformation.HorizontalScrollBarHeight - 4) / (double)MyMovie.Movie.Height)));
						MyMovie.Zoom = Zoom;
						MyScrollMovie.Invalidate();
                        ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
						Rendering = true;

						break;

					// Adds 10 and rounds to a multiple of 10, only while Zoom is below 400: 100
					// becomes 110; 95 gives 105 / 10 = 10.5, which Math.Round takes to the even
					// 10, so 100.
					case "ZoomPlus":
						if (MyMovie.Zoom < 400)
						{
							Rendering = false;
							MyMovie.Zoom = 10 *(int)Math.Round((MyMovie.Zoom + 10) / 10f);
							MyScrollMovie.Invalidate();
                            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
							Rendering = true;
						}
						break;

					// Subtracts 10 and rounds to a multiple of 10, only while Zoom is above 20:
					// 100 becomes 90; 25 gives 1.5, which rounds to the even 2, so 20.
					case "ZoomMinus":
						if (MyMovie.Zoom > 20)
						{
							Rendering = false;
							MyMovie.Zoom = 10 * (int)Math.Round((MyMovie.Zoom - 10) / 10f);
							MyScrollMovie.Invalidate();
                            ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Zoom + "%");
							Rendering = true;
						}
						break;

					// Timeline zoom moves in steps of 2 within 2 to 16, and each new value is
					// copied to the panel's FrameZoom.
					case "TimelineZoomPlus":
						if (MyScrollTimeLine.Zoom < 16)
						{
							Rendering = false;
							MyScrollTimeLine.Zoom += 2;
							MyPanelTimeLine.FrameZoom = MyScrollTimeLine.Zoom;
							Rendering = true;
						}
						break;

					case "TimelineZoomMinus":
						if (MyScrollTimeLine.Zoom > 2)
						{
							Rendering = false;
							MyScrollTimeLine.Zoom -= 2;
							MyPanelTimeLine.FrameZoom = MyScrollTimeLine.Zoom;
							Rendering = true;
						}
						break;

					// Builds empty drawing data with one drawing layer named from the localized
					// Shape word plus 1, then adds it to the library under a generated drawing
					// name.
					case "Drawing":

						string NewName = MyMovie.Movie.Library.GetNewDrawingName();
						DrawingData NewData = new DrawingData(MyMovie.Movie);
						DrawingLayer NewLayer = new DrawingLayer();
						NewLayer.Name = Drarevex.Core.Languages.Lang.Get("Shape") + "1";
						NewLayer.Refresh();
						NewData.Add(NewLayer);
						AddDrawing(NewData, NewName);

						break;


					// Adds a layer on the stage, makes it the selected layer and selects it in the
					// timeline.
					case "AddLayer":
						Layer AddedLayer = MyMovie.AddLayer();
						LocalChange.Get(MyMovie.Movie).SelectedLayer = AddedLayer;
						MyScrollTimeLine.SelectLayer(AddedLayer, true);
						break;

					case "Grid":

						// Grid and guide settings open modal dialogs owned by the containing form.
						DalraNia.Forms.MovieGridForm GridForm = DalraNia.Forms.MovieGridForm.Create(MyMovie.Movie);
						GridForm.ShowDialog(FindForm());

						break;

					case "Guides":

						DalraNia.Forms.GuideForm GuideForm = DalraNia.Forms.GuideForm.Create(MyMovie.Movie);
						GuideForm.ShowDialog(FindForm());

						break;

					case "ClearGuides":

						// Removes the guides of the current scene only.
						MyMovie.Movie.CurrentScene.ClearGuides();
						GlobalChange.ChangeValue(MyMovie.Movie.CurrentScene, "Guides");

						break;



					case "Transform":

						Transform();
						break;


					case "EditMovie":

						SetPropertyObject(MyMovie.Movie, null);

						break;

					// Timeline navigation is delegated to the timeline scroll control.
					case "TimelineEnd":


						MyScrollTimeLine.GoToEnd();
						break;

					case "TimelineStart":


						MyScrollTimeLine.GoToStart();
						break;

					case "TimelineForward":


						MyScrollTimeLine.GoForward();
						break;

					case "TimelineBackward":


						MyScrollTimeLine.GoBackward();
						break;



					// AlignItems gets only the movie, so whatever it aligns is found from the
					// movie itself.
					case "AlignTops":
						AlignItems.AlignTops(MyMovie.Movie);
						break;

					case "AlignLefts":
						AlignItems.AlignLefts(MyMovie.Movie);
						break;

					case "AlignRights":
						AlignItems.AlignRights(MyMovie.Movie);
						break;

					case "AlignBottoms":
						AlignItems.AlignBottoms(MyMovie.Movie);
						break;

					case "AlignVCenters":
						AlignItems.AlignVCenters(MyMovie.Movie);
						break;

					case "AlignHCenters":
						AlignItems.AlignHCenters( MyMovie.Movie);
						break;

					case "AlignHeights":
						AlignItems.AlignHeights(MyMovie.Movie);
						break;

					case "AlignWidths":
						AlignItems.AlignWidths(MyMovie.Movie);
						break;

					case "AlignSize":
						AlignItems.AlignSizes(MyMovie.Movie);
						break;

					case "AlignSpaceH":
						AlignItems.AlignSpaceH(MyMovie.Movie);
						break;

					case "AlignSpaceV":
						AlignItems.AlignSpaceV(MyMovie.Movie);
						break;

					case "AlignSpaceCentersH":
						AlignItems.AlignSpaceCentersH(MyMovie.Movie);
						break;

					case "AlignSpaceCentersV":
						AlignItems.AlignSpaceCentersV(MyMovie.Movie);
						break;

					case "AlignCenterH":
						AlignItems.AlignCenterH(MyMovie.Movie);
						break;

					case "AlignCenterV":
						AlignItems.AlignCenterV(MyMovie.Movie);
						break;



					case "SelectNone":

						// Clears the frame selection through LocalChange.
						LocalChange.Get(MyMovie.Movie).SelectedFrame = null;

						break;

					case "SelectAll":
						SelectAll();
						break;

					case "SortNone":
					case "SortType":
					case "SortAlphabetically":

						// The stored choice lives under the LibarySort key with SortNone as
						// default; it is saved and the menu checks are updated only when the
						// choice changes.
						string Setting = Drarevex.Core.SoftwareSettings.GetString("LibarySort", "SortNone");

						if (Setting != NewId)
						{
							Drarevex.Core.SoftwareSettings.SetString("LibarySort", NewId);
							Drarevex.Core.SoftwareSettings.Save();
							UpdateSort();
						}

						// Sorting runs every time; a Library broadcast follows only when Sort
						// reports a change.
						if (MyMovie.Movie.Library.Sort())
						{
							Drarevex.Core.GlobalChange.ChangeItem("Library");
						}

						break;

					// Script, CSS and XML file items are created with no input file.
					case "CSSFile":
						AddCSSFile();
						break;

					case "XMLFile":
						AddXMLFile();
						break;

					case "ScriptFile":
						AddScriptFile();
						break;
				}
			}
			catch (Exception E)
			{
				// Errors are logged with the command id and not rethrown.
				Tools.TrackError("MainMenu " + E.ToString() + "," + NewId);
				Rendering = true;
			}
		}
		/// <summary>
		/// Full refresh: announces a Library change, repaints the stage, reloads the property panel
		/// and resizes the panel manager.
		/// </summary>
		public override void Refresh()
		{
            Drarevex.Core.GlobalChange.ChangeItem("Library");
			MyMovie.Refresh();
			MyProperties.Reload();
			OnResize();
		}
		/// <summary>
		/// Handles tab-level shortcuts and returns true when one was consumed, false to let the
		/// caller handle the key.
		/// </summary>
		public override bool RunShortcut(ShortcutKey keyData)
		{

			// Ctrl+Right and Ctrl+Left step the current time forward or back.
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

			// Ctrl+V is consumed only when the clipboard holds an image; otherwise it falls
			// through to return false. The image becomes a library bitmap item; when adding it
			// throws, the error is shown and true is still returned.
			if (keyData == ShortcutKey.ControlV)
			{

				
					if (HCClipboard.ContainsImage())
					{
						HCImage NewBitmap = null;
						try
						{

							NewBitmap = HCClipboard.GetImage();
							BitmapItem NewItem = MyMovie.Movie.Library.AddImage(NewBitmap, null);
							// The clipboard bitmap is disposed as soon as AddImage returns, so
							// AddImage has to be done with it by then.
							NewBitmap.Dispose();
							NewBitmap = null;
							GlobalChange.ChangeItem("Library");

				
							MyLibrary.Select(NewItem,true);
				

							return true;

						}
						catch (Exception E)
						{
							if (NewBitmap != null)
							{
								NewBitmap.Dispose();
							}
							Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorImage") + "\r\n\r\n" + E.Message, Drarevex.Core.Languages.Lang.Get("Import"), "Import");
						}
				
						return true;
					}
				
			}
				
				
			else if (keyData == ShortcutKey.ControlPlus)
			{


				// Ctrl+Plus and Ctrl+Minus pass a Move Forward or Move Backward request to the
				// timeline, but only while a frame is selected; with none, the key is not
				// consumed.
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

		// Protected Methods

		protected override void OnResize()
		{
			// The panel manager always fills the whole tab.
			MyPanelManager.Size = Size;
		}
		// Private Methods


		private void AddButton()
		{
			// Library-add pattern shared by the Add methods below: the library creates the item
			// and reports its generated Id, the item is filed in the viewer's current folder, a
			// Library broadcast refreshes the viewer, the item is selected in rename mode, the
			// project is marked unsaved and the item is shown in the property panel under its Id.
			string Id;
			Button NewObject = MyMovie.Movie.Library.AddButton("Text", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}
		private void AddToggleButton()
		{
			// Same steps as AddButton, creating a toggle button.
			string Id;
			Button NewObject = MyMovie.Movie.Library.AddToggleButton("Text", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}
		private void AddYouTube()
		{
			string Id;
			// Video and page style items take no starting text, only the out Id.
			YouTube NewObject = MyMovie.Movie.Library.AddYouTube(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}
		private void AddVimeo()
		{
			string Id;
			Vimeo NewObject = MyMovie.Movie.Library.AddVimeo(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		private void AddImageViewer()
		{
			string Id;
			ImageViewer NewObject = MyMovie.Movie.Library.AddImageViewer(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}
		private void AddImageSequence()
		{
			string Id;
			ImageSequence NewObject = MyMovie.Movie.Library.AddImageSequence(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		private void AddImageGrid()
		{
			string Id;
			ImageGrid NewObject = MyMovie.Movie.Library.AddImageGrid(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		private void AddPage()
		{
			string Id;
			Page NewObject = MyMovie.Movie.Library.AddPage(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;

			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		private void AddHTML()
		{
			string Id;
			HTMLItem NewObject = MyMovie.Movie.Library.AddHTML(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;
						
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		private void AddVideo()
		{
			string Id;
			Video NewObject = MyMovie.Movie.Library.AddVideo(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;
						
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		private void AddImage()
		{
			// Asks for size and color. Help from the dialog means import instead; OK creates a
			// blank bitmap of that size filled with the color and adds it to the library.
			DalraNia.Forms.NewImageForm ImageForm = DalraNia.Forms.NewImageForm.Create(MyMovie.Movie);
			DialogResult Result = ImageForm.ShowDialog(FindForm());

			if (Result == DialogResult.Help)
			{
				base.Import();
			}
			else if (Result == DialogResult.OK)
			{
				HCImage NewImage = new HCImage(ImageForm.NewWidth, ImageForm.NewHeight);
				HCGraphics Canvas = HCGraphics.FromImage(NewImage);
				Canvas.Rough();
				Canvas.Clear(ImageForm.NewColor);
				// The graphics object is disposed before the image is handed to the library.
				Canvas.Dispose();

				BitmapItem Item =  MyMovie.Movie.Library.AddImage(NewImage,null);
				Item.Folder = MyLibrary.CurrentFolderName;

				Rendering = false;
				Drarevex.Core.GlobalChange.ChangeItem("Library");
				if(Item != null)
				{
					MyLibrary.Select(Item, true);
				}
				// The title id is the library's own name for the new item.
				SetPropertyObject(Item, MyMovie.Movie.Library.GetName(Item));
				LocalChange.Saved = false;
				Rendering = true;
			}
		}

		/// <summary>
		/// Selects the object in the library viewer, in rename mode when Rename is true.
		/// </summary>
		public override void SelectLibrary(object NewObject, bool Rename)
		{
			MyLibrary.Select(NewObject, Rename);
		}


		/// <summary>
		/// Imports one or more GIF files. The dialog opens in the last import folder when it still
		/// exists; any error while checking it is ignored and the dialog's default folder is used.
		/// </summary>
		private void AddGIF()
		{
			Drarevex.Core.OpenFileDialog FileOpen = new Drarevex.Core.OpenFileDialog();
			string LastImportDir = Drarevex.Core.SoftwareSettings.GetString("LastImportDir");

			try
			{

				if (Directory.Exists(LastImportDir))
				{
					FileOpen.InitialDirectory = LastImportDir;
				}

			}
			catch
			{
			}

			FileOpen.Filter = Drarevex.Core.Languages.Lang.Get("GIF") + "|*.gif;";
			FileOpen.Multiselect = true;

			if (Drarevex.Core.DialogResult.OK == FileOpen.ShowDialog(FindForm()))
			{
				

				// The folder of the first chosen file becomes the next starting folder.
				if (FileOpen.FileNames.Length > 0)
				{
					Drarevex.Core.SoftwareSettings.SetString("LastImportDir", Path.GetDirectoryName(FileOpen.FileNames[0]));
					Drarevex.Core.SoftwareSettings.Save();
				}

				bool FileSuccess = false;
				GIFItem LastImage = null;
				string Name = null;

				// Each file is named after its file name without extension. If the library already
				// holds that name the user is asked, and anything but Yes skips the file. A
				// failure on one file shows a message and the loop goes on with the next.
				for (int i = 0; i < FileOpen.FileNames.Length; i++)
				{
					try
					{
						FileSuccess = true;

						Name = System.IO.Path.GetFileNameWithoutExtension(FileOpen.FileNames[i]);


						if (MyMovie.Movie.Library.Contains(Name))
						{
							if (Drarevex.Core.DialogResult.Yes != Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorFileExists",Name), Drarevex.Core.Languages.Lang.Get("Import"), "Import", Drarevex.Core.MessageBoxButtons.YesNo))
							{
								FileSuccess = false;
							}
						}

						if (FileSuccess)
						{
							LastImage = MyMovie.Movie.Library.AddGIF((string) Name, Drarevex.Core.HCIO.LoadBytes(FileOpen.FileNames[i]), FileOpen.FileNames[i]);
							LastImage.Folder = MyLibrary.CurrentFolderName;
						}

					}
					catch (Exception E)
					{


						Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorImage") + "\r\n\r\n" + E.Message, Drarevex.Core.Languages.Lang.Get("GIF"), "GIF", Drarevex.Core.MessageBoxButtons.YesNo);
					}
				}


				// After the loop the last added item is selected and shown; if none was added
				// LastImage is null and the viewer selection is left alone, while Name holds the
				// last file attempted.
				Rendering = false;
				Drarevex.Core.GlobalChange.ChangeItem("Library");
				if (LastImage != null)
				{
					MyLibrary.Select(LastImage, true);
				}
				SetPropertyObject(LastImage, Name);
				LocalChange.Saved = false;
				Rendering = true;
			}
		}

		/// <summary>
		/// Same import flow as AddGIF for .cur files, creating cursor items.
		/// </summary>
		private void AddCursor()
		{
			Drarevex.Core.OpenFileDialog FileOpen = new Drarevex.Core.OpenFileDialog();
			string LastImportDir = Drarevex.Core.SoftwareSettings.GetString("LastImportDir");

			try
			{

				if (Directory.Exists(LastImportDir))
				{
					FileOpen.InitialDirectory = LastImportDir;
				}

			}
			catch
			{
			}

			FileOpen.Filter = Drarevex.Core.Languages.Lang.Get("Cursor") + "|*.cur;";
			FileOpen.Multiselect = true;

			if (Drarevex.Core.DialogResult.OK == FileOpen.ShowDialog(FindForm()))
			{
				
				if (FileOpen.FileNames.Length > 0)
				{
					Drarevex.Core.SoftwareSettings.SetString("LastImportDir", Path.GetDirectoryName(FileOpen.FileNames[0]));
					Drarevex.Core.SoftwareSettings.Save();
				}

				bool FileSuccess = false;
				CursorItem LastCursor = null;
				string Name = null;

				for (int i = 0; i < FileOpen.FileNames.Length; i++)
				{
					try
					{
						FileSuccess = true;

						Name = System.IO.Path.GetFileNameWithoutExtension(FileOpen.FileNames[i]);


						if (MyMovie.Movie.Library.Contains(Name))
						{
							if (Drarevex.Core.DialogResult.Yes != Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorFileExists",Name), Drarevex.Core.Languages.Lang.Get("Import"), "Import", Drarevex.Core.MessageBoxButtons.YesNo))
							{
								FileSuccess = false;
							}
						}

						if (FileSuccess)
						{
							LastCursor = MyMovie.Movie.Library.AddCursor((string) Name, Drarevex.Core.HCIO.LoadBytes(FileOpen.FileNames[i]), FileOpen.FileNames[i]);
							LastCursor.Folder = MyLibrary.CurrentFolderName;
						}

					}
					catch (Exception E)
					{


						Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorImage") + "\r\n\r\n" + E.Message, Drarevex.Core.Languages.Lang.Get("Cursor"), "Cursor", Drarevex.Core.MessageBoxButtons.YesNo);
					}
				}


				Rendering = false;
				Drarevex.Core.GlobalChange.ChangeItem("Library");
				if (LastCursor != null)
				{
					MyLibrary.Select(LastCursor, true);
				}
				SetPropertyObject(LastCursor, Name);
				LocalChange.Saved = false;
				Rendering = true;
			}
		}

		/// <summary>
		/// Imports MP3 or WAV files through the same flow as AddGIF.
		/// </summary>
		private void AddSound()
		{
			Drarevex.Core.OpenFileDialog FileOpen = new Drarevex.Core.OpenFileDialog();
			string LastImportDir = Drarevex.Core.SoftwareSettings.GetString("LastImportDir");

			try
			{

				if (Directory.Exists(LastImportDir))
				{
					FileOpen.InitialDirectory = LastImportDir;
				}

			}
			catch
			{
			}

			FileOpen.Filter = Drarevex.Core.Languages.Lang.Get("Sound") + "|*.mp3;*.wav;";
			FileOpen.Multiselect = true;

			if (Drarevex.Core.DialogResult.OK == FileOpen.ShowDialog(FindForm()))
			{
				

				if (FileOpen.FileNames.Length > 0)
				{
					Drarevex.Core.SoftwareSettings.SetString("LastImportDir", Path.GetDirectoryName(FileOpen.FileNames[0]));
					Drarevex.Core.SoftwareSettings.Save();
				}

				bool FileSuccess = false;
				SoundItem LastSound = null;
				string Name = null;

				for (int i = 0; i < FileOpen.FileNames.Length; i++)
				{
					try
					{
						FileSuccess = true;

						Name = System.IO.Path.GetFileNameWithoutExtension(FileOpen.FileNames[i]);


						if (MyMovie.Movie.Library.Contains(Name))
						{
							if (Drarevex.Core.DialogResult.Yes != Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorFileExists",Name), Drarevex.Core.Languages.Lang.Get("Import"), "Import", Drarevex.Core.MessageBoxButtons.YesNo))
							{
								FileSuccess = false;
							}
						}

						if (FileSuccess)
						{

							string Filename = FileOpen.FileNames[i];

							// A .wav file, matched in lower case, is first encoded to Temp.mp3 in
							// the temp folder and the MP3 bytes are stored, while the original
							// path is still passed as the source. Every WAV reuses that temp file,
							// which is read before the next file overwrites it.
							if(Tools.StringToLower(Filename).EndsWith(".wav"))
							{
								//Convert wav to mp3
								Filename = SystemInformation.TempFolder + Path.DirectorySeparatorChar + "Temp.mp3";
								Lame.WavToMp3(FileOpen.FileNames[i], Filename);
							}

							LastSound = MyMovie.Movie.Library.AddSound((string) Name, Drarevex.Core.HCIO.LoadBytes(Filename), FileOpen.FileNames[i]);
							LastSound.Folder = MyLibrary.CurrentFolderName;
						}

					}
					catch (Exception E)
					{


						Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorSound") + "\r\n\r\n" + E.Message, Drarevex.Core.Languages.Lang.Get("Sound"), "Sound", Drarevex.Core.MessageBoxButtons.YesNo);
					}
				}


				Rendering = false;
				Drarevex.Core.GlobalChange.ChangeItem("Library");
				if (LastSound != null)
				{
					MyLibrary.Select(LastSound, true);
				}
				SetPropertyObject(LastSound, Name);
				LocalChange.Saved = false;
				Rendering = true;
			}
		}

        /// <summary>
        /// Same import flow for .ogg files, whose bytes are stored without conversion.
        /// </summary>
        private void AddOgg()
        {
            Drarevex.Core.OpenFileDialog FileOpen = new Drarevex.Core.OpenFileDialog();
            string LastImportDir = Drarevex.Core.SoftwareSettings.GetString("LastImportDir");

            try
            {

                if (Directory.Exists(LastImportDir))
                {
                    FileOpen.InitialDirectory = LastImportDir;
                }

            }
            catch
            {
            }

            FileOpen.Filter = Drarevex.Core.Languages.Lang.Get("Sound") + "|*.ogg;";
            FileOpen.Multiselect = true;

            if (Drarevex.Core.DialogResult.OK == FileOpen.ShowDialog(FindForm()))
            {
                

                if (FileOpen.FileNames.Length > 0)
                {
                    Drarevex.Core.SoftwareSettings.SetString("LastImportDir", Path.GetDirectoryName(FileOpen.FileNames[0]));
                    Drarevex.Core.SoftwareSettings.Save();
                }

                bool FileSuccess = false;
                OggItem LastSound = null;
                string Name = null;

                for (int i = 0; i < FileOpen.FileNames.Length; i++)
                {
                    try
                    {
                        FileSuccess = true;

                        Name = System.IO.Path.GetFileNameWithoutExtension(FileOpen.FileNames[i]);


                        if (MyMovie.Movie.Library.Contains(Name))
                        {
                            if (Drarevex.Core.DialogResult.Yes != Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorFileExists",Name), Drarevex.Core.Languages.Lang.Get("Import"), "Import", Drarevex.Core.MessageBoxButtons.YesNo))
                            {
                                FileSuccess = false;
                            }
                        }

                        if (FileSuccess)
                        {
                            LastSound = MyMovie.Movie.Library.AddOgg((string)Name, Drarevex.Core.HCIO.LoadBytes(FileOpen.FileNames[i]), FileOpen.FileNames[i]);
                            LastSound.Folder = MyLibrary.CurrentFolderName;
                        }

                    }
                    catch (Exception E)
                    {


                        Drarevex.Core.MessageForm.Show(this, Drarevex.Core.Languages.Lang.Get("ErrorSound") + "\r\n\r\n" + E.Message, Drarevex.Core.Languages.Lang.Get("Sound"), "Sound", Drarevex.Core.MessageBoxButtons.YesNo);
                    }
                }


                Rendering = false;
                Drarevex.Core.GlobalChange.ChangeItem("Library");
                if (LastSound != null)
                {
                    MyLibrary.Select(LastSound, true);
                }
                SetPropertyObject(LastSound, Name);
                LocalChange.Saved = false;
                Rendering = true;
            }
        }

		/// <summary>
		/// Adds a sound item without loading any file; the library supplies its name.
		/// </summary>
		private void AddSoundLink()
		{
			string Name = null;
			SoundItem NewSound = null;
			
			NewSound = MyMovie.Movie.Library.AddSoundLink(out Name);
			NewSound.Folder = MyLibrary.CurrentFolderName;


			Rendering = false;
			Drarevex.Core.GlobalChange.ChangeItem("Library");
			if (NewSound != null)
			{
				MyLibrary.Select(NewSound, true);
			}
			SetPropertyObject(NewSound, Name);
			LocalChange.Saved = false;
			Rendering = true;
		}

		/// <summary>
		/// Script, CSS and XML file items follow the AddButton pattern.
		/// </summary>
		private void AddScriptFile()
		{
			string Id;
			ScriptFile NewObject = MyMovie.Movie.Library.AddScriptFile(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddCSSFile()
		{
			string Id;
			CSSFile NewObject = MyMovie.Movie.Library.AddCSSFile(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddXMLFile()
		{
			string Id;
			XMLFile NewObject = MyMovie.Movie.Library.AddXMLFile(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddText()
		{
			string Id;
			// Text items start with the literal Text; the input items below start empty.
			Drarevex.Common.Animation.Text NewObject = MyMovie.Movie.Library.AddText("Text", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}
		private void AddTextBox()
		{
			string Id;
			TextBox NewObject = MyMovie.Movie.Library.AddTextBox("Text", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddInputText()
		{
			string Id;
			InputText NewObject = MyMovie.Movie.Library.AddInputText("", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

        private void AddInputSelect()
        {
            string Id;
            InputSelect NewObject = MyMovie.Movie.Library.AddInputSelect(out Id);
            NewObject.Folder = MyLibrary.CurrentFolderName;

            Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewObject, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewObject, Id);

            Rendering = true;
        }

        private void AddInputCheckbox()
        {
            string Id;
            // AddInputCheckbox and AddInputOption both take true and both return an InputCheckbox.
            InputCheckbox NewObject = MyMovie.Movie.Library.AddInputCheckbox(true, out Id);
            NewObject.Folder = MyLibrary.CurrentFolderName;

            Rendering = false;
            GlobalChange.ChangeItem("Library");
            MyLibrary.Select(NewObject, true);
            LocalChange.Saved = false;
            SetPropertyObject(NewObject, Id);

            Rendering = true;
        }

		private void AddInputOption()
		{
			string Id;
			InputCheckbox NewObject = MyMovie.Movie.Library.AddInputOption(true, out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddInputMultilineText()
		{
			string Id;
			InputText NewObject = MyMovie.Movie.Library.AddInputMultilineText("", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		/// <summary>
		/// A new timeline item is built from the current movie and gets one layer in its own
		/// current scene before it is shown.
		/// </summary>
		private void AddTimeline()
		{
			string Id;
			Timeline NewObject = MyMovie.Movie.Library.AddTimeline((Drarevex.Common.Animation.Movie)MyMovie.Movie, out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			NewObject.TimelineData.CurrentScene.AddLayer();

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}


		private void AddInputPassword()
		{
			string Id;
			InputText NewObject = MyMovie.Movie.Library.AddInputPassword("", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddInputHidden()
		{
			string Id;
			InputHidden NewObject = MyMovie.Movie.Library.AddInputHidden("", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddLink()
		{
			string Id;
			Link NewObject = MyMovie.Movie.Library.AddLink("Link", out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddBox()
		{
			string Id;
			Box NewObject = MyMovie.Movie.Library.AddBox(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddRoundBox()
		{
			string Id;
			RoundBox NewObject = MyMovie.Movie.Library.AddRoundBox(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		private void AddLine()
		{
			string Id;
			Line NewObject = MyMovie.Movie.Library.AddLine(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		/// <summary>
		/// Registers a shape created by a toolbar case; the object returned by the library is the
		/// one that is filed and shown.
		/// </summary>
		private void AddShape(Shape NewShape)
		{
			string Id;
			Shape NewObject = MyMovie.Movie.Library.AddShape(NewShape, out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);

			Rendering = true;
		}

		/// <summary>
		/// Adds prepared drawing data under a name chosen by the caller; the name is also the
		/// property title id.
		/// </summary>
		private void AddDrawing(DrawingData NewData, string NewName)
		{

			Drawing NewObject = MyMovie.Movie.Library.AddDrawing(NewData, NewName);
			NewObject.Folder = MyLibrary.CurrentFolderName;

			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, NewName);

			Rendering = true;
		}

		private void AddHotSpot()
		{
			string Id;
			HotSpot NewObject = MyMovie.Movie.Library.AddHotSpot(out Id);
			NewObject.Folder = MyLibrary.CurrentFolderName;
			Rendering = false;
			GlobalChange.ChangeItem("Library");
			MyLibrary.Select(NewObject, true);
			LocalChange.Saved = false;
			SetPropertyObject(NewObject, Id);
			Rendering = true;
		}

		/// <summary>
		/// Clears the frame selection and empties the property panel.
		/// </summary>
		private void ClearSelected()
		{
			LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
			SetPropertyObject(null, null);
		}

		/// <summary>
		/// Selects, in every unlocked layer of the current scene, the frame of each sprite that is
		/// visible at the current time. Frames are walked in order: a visible frame at or before
		/// the time becomes the candidate, a hidden one at or before it cancels the candidate, and
		/// the first frame after the time ends the walk. With frames at 0 visible, 10 hidden and 20
		/// visible, time 15 selects nothing and time 25 selects the frame at 20.
		/// </summary>
		private void SelectAll()
		{
			Scene CurrentScene = MyMovie.Movie.CurrentScene;
			int Time = LocalChange.Get(MyMovie.Movie).Time;

			Frame VisibleFrame;
			Frame currentFrame;

			for (int i = 0; i < CurrentScene.LayerCount; i++)
			{
				if (!CurrentScene[i].Lock)
				{
					for (int j = 0; j < CurrentScene[i].Count; j++)
					{
						VisibleFrame = null;

						for (int k = 0; k < CurrentScene[i][j].Count; k++)
						{
							currentFrame = CurrentScene[i][j][k];

							if (currentFrame.Visible && currentFrame.Time <= Time)
							{
								VisibleFrame = currentFrame;
							}
							else if (!currentFrame.Visible && currentFrame.Time <= Time)
							{
								VisibleFrame = null;
							}
							else if (currentFrame.Time > Time)
							{
								break;
							}
						}

						if (VisibleFrame != null)
						{
							LocalChange.Get(MyMovie.Movie).SelectFrame(VisibleFrame);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the modal transform dialog only when a frame is selected.
		/// </summary>
		private void Transform()
		{

			if (LocalChange.Get(MyMovie.Movie).SelectedFrame != null)
			{

				DalraNia.Forms.TransformForm TransformWindow = DalraNia.Forms.TransformForm.Create(MyMovie.Movie);
				TransformWindow.ShowDialog(FindForm());
			}
		}

		/// <summary>
		/// Reacts to a changed value. When it is the selected frame, the stage's selection box is
		/// moved and the property panel is reloaded if it shows that frame; guide and guide-drag
		/// values move the guide on the ruler control.
		/// </summary>
		private void GlobalChange_OnValueChanged(object Value1, string Value2)
		{
			ITimelineFrame FinalSelected;

			if (Value1 != null && Value1 == LocalChange.Get(MyMovie.Movie).SelectedFrame)
			{
				FinalSelected = LocalChange.Get(MyMovie.Movie).SelectedFrame;

				// Hidden and script frames get an empty box. Otherwise the box is centered on X,Y
				// with a size of 100 times the zoom factors: X 200 and ZoomX 1.5 give left 125 and
				// width 150.
				if (FinalSelected == null || FinalSelected.Hidden || FinalSelected.IsScript)
				{
					MyScrollMovie.MoveSelected(new HCRectangleD(0, 0, 0, 0));
				}
				else
				{
					MyScrollMovie.MoveSelected(new HCRectangleD(
                        (float)(FinalSelected.X - FinalSelected.ZoomX * 50),
                        (float)(FinalSelected.Y - FinalSelected.ZoomY * 50), 
                        (float)FinalSelected.ZoomX * 100, 
                        (float)FinalSelected.ZoomY * 100));
				}




				if (MyProperties.GetObject() == Value1)
				{
					// The frame's time text becomes the title id.
					SetPropertyObject(Value1, ((ITimelineFrame) Value1).Time.ToString());
				}
			}
			else if (Value1 is Guide)
			{
				Guide myGuide = (Guide)Value1;
				MyScrollMovie.MoveGuide(myGuide);
			}
			else if (Value1 is GuideDrag)
			{
				GuideDrag myGuide = (GuideDrag)Value1;
				MyScrollMovie.MoveGuide(myGuide);
			}

		}

		/// <summary>
		/// Handles named change broadcasts; names without a case are ignored.
		/// </summary>
		private void GlobalChange_OnItemChanged(string Value1)
		{
			ITimelineFrame FinalSelected;
			
			switch (Value1)
			{
				case "Library":


					// Library: reloads the library viewer.
					MyLibrary.Refresh();

					break;

				case "MovieTime":


					// MovieTime: redraws the timeline header at the last scroll offset with the
					// new time.
					MyPanelTimeLine.ShowTimeline(TimelineScrollOffsetX, LocalChange.Get(MyMovie.Movie).Time);


					break;

				case "MovieSelectedFrame":


					// MovieSelectedFrame: with no or a hidden selection the movie's properties are
					// shown and the box is emptied; otherwise the frame is shown with its time as
					// id and the box follows the same center-and-size rule as in
					// GlobalChange_OnValueChanged.
					FinalSelected = LocalChange.Get(MyMovie.Movie).SelectedFrame;


					if (FinalSelected == null || FinalSelected.Hidden)
					{

						SetPropertyObject(MyMovie.Movie, null);

						MyScrollMovie.MoveSelected(new HCRectangleD(0, 0, 0, 0));
					}
					else
					{
						SetPropertyObject(FinalSelected, FinalSelected.Time.ToString());
						MyScrollMovie.MoveSelected(new HCRectangleD((float)(FinalSelected.X - FinalSelected.ZoomX * 50), (float)(FinalSelected.Y - FinalSelected.ZoomY * 50), (float)FinalSelected.ZoomX * 100, (float)FinalSelected.ZoomY * 100));
					}

					break;
			}
		}

		/// <summary>
		/// Checks exactly the sort menu item whose Id matches the saved choice.
		/// </summary>
		private void UpdateSort()
		{
			string Setting = Drarevex.Core.SoftwareSettings.GetString("LibarySort", "SortNone");

			for (int i = 0; i < SortMenu.Count; i++)
			{
				SortMenu[i].Checked = (SortMenu[i].Id == Setting);
			}
		}

		/// <summary>
		/// Drops the library item at the center of the visible stage. The scroll center minus half
		/// the editor border is scaled from screen to movie units by 100 / Zoom: center 600, border
		/// 200 and zoom 200 give (600 - 100) * 0.5 = 250.
		/// </summary>
		private void MyLibrary_OnAddSprite(object Value1, string Value2)
		{
			int NewX = (int)((MyScrollMovie.HorizontalCenter - MyMovie.Border / 2) * (100F / MyMovie.Zoom));
			int NewY = (int)((MyScrollMovie.VerticalCenter - MyMovie.Border / 2) * (100F / MyMovie.Zoom));

			AddToTimeline(Value2, NewX, NewY);
		}

		/// <summary>
		/// Places a library item by name as a new one-frame sprite at the current time and at X,Y,
		/// records the addition for undo and selects the new frame.
		/// </summary>
		private void AddToTimeline(string NewName, int X, int Y)
		{
			Rendering = false;

			Scene Scene = MyMovie.Movie.CurrentScene;
			// The selected layer is used if it exists and is unlocked. Otherwise the first
			// unlocked layer is selected; if none is unlocked, a layer is added and selected.
			Layer FirstAvailableLayer = LocalChange.Get(MyMovie.Movie).SelectedLayer;

			if (FirstAvailableLayer == null || FirstAvailableLayer.Lock)
			{
				FirstAvailableLayer = null;
				for (int i = 0; i < Scene.LayerCount; i++)
				{
					if (!Scene[i].Lock)
					{
						LocalChange.Get(MyMovie.Movie).SelectedLayer = Scene[i];
						FirstAvailableLayer = LocalChange.Get(MyMovie.Movie).SelectedLayer;
						break;
					}
				}

				if (FirstAvailableLayer == null)
				{
					MyMovie.AddLayer();
					LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
					LocalChange.Get(MyMovie.Movie).SelectedLayer = Scene[0];
					FirstAvailableLayer = LocalChange.Get(MyMovie.Movie).SelectedLayer;
				}
			}

			Sprite NewSprite = new Sprite(FirstAvailableLayer);
			NewSprite.ItemName = NewName;
			Frame NewFrame = new Frame(NewSprite);


			NewFrame.Time = LocalChange.Get(MyMovie.Movie).Time;
			NewFrame.X = X;
			NewFrame.Y = Y;

			NewFrame.Visible = true;
			// Looked up after ItemName is set; a name missing from the library gives null and the
			// default 100 by 100 size.
			ILibraryItem Item = MyMovie.Movie.Library[NewSprite.ItemName];

			// Size is the reference size for the zoom factors: 100, or with snapping the multiple
			// of GridSize that RoundDouble gives for 100 / GridSize.
			double Size = 100d;
			
			if (MyMovie.Movie.SnapToGrid)
			{
				Size = MyMovie.Movie.GridSize * Drarevex.Core.Tools.RoundDouble(Size / MyMovie.Movie.GridSize);
			}

			int OffsetX = 0;
			int OffsetY = 0;

			// Zoom factors scale the item's default size against Size: a 200 wide item with Size
			// 100 gets ZoomX 2. The offsets are half the size modulo the grid: 200 / 2 = 100 and
			// 100 % 30 = 10. The modulo runs even without snapping, so GridSize must not be zero.
			if (Item != null)
			{
				NewFrame.ZoomX = Item.DefaultSize.Width / Size;
				NewFrame.ZoomY = Item.DefaultSize.Height / Size;
				OffsetX = Item.DefaultSize.Width / 2 % MyMovie.Movie.GridSize;
				OffsetY = Item.DefaultSize.Height / 2 % MyMovie.Movie.GridSize;
			}
			else
			{
				NewFrame.ZoomX = 100 / Size;
				NewFrame.ZoomY = 100 / Size;
				OffsetX = 50 % MyMovie.Movie.GridSize;
				OffsetY = 50 % MyMovie.Movie.GridSize;
				
			}

			// Snapping rounds the position to the grid and then adds the half-size remainder; with
			// grid 30, if RoundDouble gives 3 for 95 / 30, X 95 becomes 90 + 10 = 100.
			if (MyMovie.Movie.SnapToGrid)
			{
				NewFrame.X = MyMovie.Movie.GridSize * Drarevex.Core.Tools.RoundDouble(NewFrame.X / (float)MyMovie.Movie.GridSize);
				NewFrame.Y = MyMovie.Movie.GridSize * Drarevex.Core.Tools.RoundDouble(NewFrame.Y / (float)MyMovie.Movie.GridSize);

				NewFrame.X += OffsetX;
				NewFrame.Y += OffsetY;
			}


			// The frame is added to the sprite before the sprite joins the layer, and the sprite
			// is sorted once both are in place.
			NewSprite.AddFrame(NewFrame);
			FirstAvailableLayer.AddSprite(NewSprite);
			NewSprite.Sort();

			// The undo entry records the layer, 0 and the sprite; then the new frame is selected
			// and the project is marked unsaved.
			LocalChange.Get(MyMovie.Movie).Undo.AddItem(FirstAvailableLayer, 0, NewSprite);
			LocalChange.Get(MyMovie.Movie).SelectedFrame = NewFrame;
			LocalChange.Saved = false;

			// Focus returns to the stage before Rendering is turned back on.
			MyMovie.Focus();
			Rendering = true;
		}

		/// <summary>
		/// Resets to a blank project: clears the editor, sets time 0, adds one layer and selects
		/// it, resets the movie, rewinds the timeline and centers the stage. The null
		/// SetPropertyObject before the movie one forces the property editor to reload, because
		/// SetPropertyObject only calls SetObject when the object differs from the one shown. Undo
		/// history is cleared after these setup steps.
		/// </summary>
		public void NewMovie()
		{
			MyMovie.Clear();
			LocalChange.Saved = false;
			LocalChange.Get(MyMovie.Movie).Time = 0;

			MyMovie.AddLayer();
			LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
			LocalChange.Get(MyMovie.Movie).SelectedLayer = MyMovie.Movie.CurrentScene[0];
			MyMovie.Movie.Reset();

			MyScrollTimeLine.GoToBeginning();
			MyScrollTimeLine.TimeLine.Refresh();

			MyScrollMovie.HorizontalValue = MyScrollMovie.HorizontalMax / 2;
			MyScrollMovie.VerticalValue = MyScrollMovie.VerticalMax / 2;

			GlobalChange.ChangeItem("Library");
			SetPropertyObject(null, null);
			SetPropertyObject(MyMovie.Movie, null);
			LocalChange.Get(MyMovie.Movie).Undo.Clear();
			SetSceneName();
            Tools.Track(Drarevex.Core.Tools.PlatformCode + "New");
		}

		/// <summary>
		/// Syncs the UI with the current scene: timeline caption, zoom label, stage scroll restored
		/// from the Movie.ZoomX and ZoomY percentages (50 of a 600 maximum gives 300), and a fresh
		/// scene menu with the chosen scene checked.
		/// </summary>
		public void SetSceneName()
		{
			MyPanelTimeLine.SubText = new Drarevex.Core.Languages.LangText(MyMovie.Movie.CurrentScene.Name);
			MyPanelTimeLine.SubIcon = "Scene";
			ZoomLabel.Text = new Drarevex.Core.Languages.LangText(MyMovie.Movie.Zoom + "%");
			MyScrollMovie.HorizontalValue = (int)Math.Round(MyMovie.Movie.ZoomX / 100 * MyScrollMovie.HorizontalMax);
			MyScrollMovie.VerticalValue = (int)Math.Round(MyMovie.Movie.ZoomY / 100 * MyScrollMovie.VerticalMax);

			ScenesMenu.Clear();
			HCMenuItem Item;
			for (int i = 0; i < MyMovie.Movie.SceneCount; i++)
			{
				// Scene menu items carry the scene name as their id, which OnSceneMenuPress passes
				// to SetScene.
				Item = new HCMenuItem(MyMovie.Movie[i].Name, MyMovie.Movie[i].Name, "Scene", OnSceneMenuPress);
				ScenesMenu.AddItem(Item);

				if (MyMovie.Movie[i].Chosen)
				{
					Item.Checked = true;
				}
			}
		}

		private void OnSceneMenuPress(object Sender, string Value)
		{
			SetScene(Value);
		}
		/// <summary>
		/// Switches scenes starting at time 0.
		/// </summary>
		public void SetScene(string Name)
		{
			SetScene(Name, 0);
		}
		/// <summary>
		/// Marks each scene whose name equals Name as chosen and moves it to Time; all others are
		/// unchosen, so an unknown name leaves none chosen. Frame and layer selection is cleared
		/// and the new current scene is broadcast as a CurrentScene value before the UI is
		/// resynced.
		/// </summary>
		public void SetScene(string Name, int Time)
		{
			Rendering = false;

			for (int i = 0; i < MyMovie.Movie.SceneCount; i++)
			{
				if (MyMovie.Movie[i].Name == Name)
				{
					MyMovie.Movie[i].Chosen = true;
					MyMovie.Movie.MoveToTime(Time, MyMovie.Movie[i]);

				}
				else
				{
					MyMovie.Movie[i].Chosen = false;
				}
			}

			LocalChange.Get(MyMovie.Movie).SelectedFrame = null;
			LocalChange.Get(MyMovie.Movie).SelectedLayer = null;
			GlobalChange.ChangeValue(MyMovie.Movie.CurrentScene, "CurrentScene");
			SetSceneName();
			Invalidate();
			Rendering = true;
		}

		/// <summary>
		/// Loads a library file into the movie, points the viewer at MyMovie.Movie.Library again
		/// and refreshes the property panel with the same null-then-movie reset as NewMovie.
		/// </summary>
		public void LoadLibrary(string FileName)
		{
			Rendering = false;
			MyMovie.LoadLibrary(FileName);
			SetPropertyObject(null, null);
			SetPropertyObject(MyMovie.Movie, null);
			MyLibrary.Library = MyMovie.Movie.Library;
			Drarevex.Core.GlobalChange.ChangeItem("Library");
			Rendering = true;
		}
		/// <summary>
		/// Opens a project file. Step records the last step reached, A through E, so the logged
		/// error shows how far loading got; errors are logged and shown to the user, not rethrown.
		/// On success the project counts as saved, time and selection are reset, the
		/// file becomes the last and a recent file, and undo history is cleared.
		/// </summary>
		public void Load(string FileName)
		{
			string Step = "A";

			try
			{

				MyMovie.Clear();

				Step = "B";
				MyMovie.Load(FileName);

				ClearSelected();
				LocalChange.Saved = true;
				LocalChange.Get(MyMovie.Movie).Time = 0;

				Step = "C";
				MyScrollTimeLine.GoToBeginning();
				MyScrollTimeLine.TimeLine.Refresh();


				// A layer is preselected only when the scene has exactly one.
				if (MyMovie.Movie.CurrentScene.LayerCount == 1)
				{
					LocalChange.Get(MyMovie.Movie).SelectedLayer = MyMovie.Movie.CurrentScene[0];
				}

				Step = "D";
				LocalChange.Get(MyMovie.Movie).SelectedFrame = null;

				SetPropertyObject(null, null);
				SetPropertyObject(MyMovie.Movie, null);
				// The viewer is pointed at MyMovie.Movie.Library after loading, as in the
				// constructor.
				MyLibrary.Library = MyMovie.Movie.Library;
				GlobalChange.ChangeItem("Library");

				Step = "E";
				Drarevex.Core.SoftwareSettings.SetString("LastFile", FileName);
				Drarevex.Core.SoftwareSettings.AddRecent(FileName);
				Drarevex.Core.SoftwareSettings.Save();
				LocalChange.Get(MyMovie.Movie).Undo.Clear();
				SetSceneName();

			}
			catch (Exception E)
			{
				Tools.TrackError("Temp Animator Load " + Step + " " + E.Message);
				MessageForm.Show(this, Lang.Get("ErrorFile") + "\r\n\r\n" + FileName + "\r\n\r\n" + E.Message, Lang.Get("Open"), "Open", MessageBoxButtons.OK);
			}

		}
		/// <summary>
		/// Asks the movie whether a library item is used; Value must be an ILibraryItem or the cast
		/// throws.
		/// </summary>
		private bool MyLibrary_OnInUse(object Value)
		{
			ILibraryItem LibraryObject = (ILibraryItem) Value;
			return MyMovie.Movie.InUse(LibraryObject, false);
		}
		/// <summary>
		/// Library edit requests go to the base class CustomEdit.
		/// </summary>
		private void MyLibrary_OnEdit(object Value1, string Value2)
		{
            CustomEdit(Value1);
		}

		/// <summary>
		/// Stores the user's stage scroll as percentages of the maximum in Movie.ZoomX and ZoomY:
		/// 300 of 600 gives 50. SetSceneName reverses this.
		/// </summary>
		private void MyScrollMovie_OnUserChanged(object Value)
		{
			MyMovie.Movie.ZoomX = 100.0 * (MyScrollMovie.HorizontalValue / (double)MyScrollMovie.HorizontalMax);
			MyMovie.Movie.ZoomY = 100.0 * (MyScrollMovie.VerticalValue / (double)MyScrollMovie.VerticalMax);
		}

		/// <summary>
		/// Script, custom edit and custom choice requests from the property editor are forwarded to
		/// the base class unchanged.
		/// </summary>
		private void MyProperties_OnScriptEdit(object NewOwner, string NewOwnerName, string NewEvent, TextBoxParseTypes ParseType)
		{
			base.ScriptEdit(NewOwner, NewOwnerName, NewEvent, ParseType);
		}

		private object MyProperties_OnCustomEdit(object Value)
		{
			return base.CustomEdit(Value);
		}

		private string[] MyProperties_OnCustomChoice(string Value1)
		{			
			return base.CustomChoice(Value1);
		}

		/// <summary>
		/// Sets the current time from the timeline panel, then calls ScrollToTime on the timeline
		/// scroll.
		/// </summary>
		private void MyPanelTimeLine_OnTime(object Value1, int Value2)
		{
			LocalChange.Get(MyMovie.Movie).Time = Value2;
			MyScrollTimeLine.ScrollToTime();
		}
		/// <summary>
		/// Keeps the offset for the MovieTime handler and redraws the header now.
		/// </summary>
		private void MyScrollTimeLine_OnScroll(int Value)
		{
			TimelineScrollOffsetX = Value;
			MyPanelTimeLine.ShowTimeline(TimelineScrollOffsetX, LocalChange.Get(MyMovie.Movie).Time);

		}
		private void MyMovie_OnEditMovie()
		{
			SetPropertyObject(MyMovie.Movie, null);
		}
		/// <summary>
		/// A library item dropped on the timeline is placed like an added sprite, at the stage
		/// center; the drop position is not used.
		/// </summary>
		private void MyScrollTimeLine_OnDropLibraryItem(object Value1, object Value2)
		{
			string NewName = MyMovie.Movie.Library.GetName((ILibraryItem)Value2);
			MyLibrary_OnAddSprite(null, NewName);
		}

		/// <summary>
		/// Restores the property panel scroll for the object now shown: the stored position for its
		/// ToString key, or 0,0 when the key is unknown or nothing is shown.
		/// </summary>
		private void MyProperties_OnGetScroll()
		{
            if (MyProperties.GetObject() == null)
            {
                MyScrollProperties.HorizontalValue = 0;
                MyScrollProperties.VerticalValue = 0;
                return;
            }

			string ObjectName = MyProperties.GetObject().ToString();

			if (MyPropertyScrollPositions.ContainsKey(ObjectName))
			{
				HCPoint Pos = MyPropertyScrollPositions[ObjectName];
				MyScrollProperties.HorizontalValue = Pos.X;
				MyScrollProperties.VerticalValue = Pos.Y;
			}
			else
			{
				MyScrollProperties.HorizontalValue = 0;
				MyScrollProperties.VerticalValue = 0;
			}
		}

		/// <summary>
		/// Saves the current property panel scroll under the shown object's ToString key, adding or
		/// overwriting; nothing is saved when no object is shown.
		/// </summary>
		private void MyProperties_OnSetScroll()
		{
            if (MyProperties.GetObject() != null)
            {
                string ObjectName = MyProperties.GetObject().ToString();
                HCPoint Pos = new HCPoint(MyScrollProperties.HorizontalValue, MyScrollProperties.VerticalValue);

                if (!MyPropertyScrollPositions.ContainsKey(ObjectName))
                {
                    MyPropertyScrollPositions.Add(ObjectName, Pos);
                }
                else
                {
                    MyPropertyScrollPositions[ObjectName] = Pos;
                }

            }
		}


		/// <summary>
		/// Shows the sprite's library item, or the movie when the item name no longer resolves.
		/// </summary>
		private void MyScrollTimeLine_OnEditSprite(Sprite NewSprite)
		{
			ILibraryItem Item = MyMovie.Movie.Library[NewSprite.ItemName];

			if (Item != null)
			{
				SetPropertyObject(Item, NewSprite.ItemName);
			}
			else
			{
				SetPropertyObject(MyMovie.Movie, null);
			}
		}

		/// <summary>
		/// Shows the selected frame with its time as id, or the movie when nothing is selected.
		/// </summary>
		private void MyScrollTimeLine_OnEditFrame()
		{
			if (LocalChange.Get(MyMovie.Movie).SelectedFrame == null)
			{
				SetPropertyObject(MyMovie.Movie, null);
			}
			else
			{
				SetPropertyObject(LocalChange.Get(MyMovie.Movie).SelectedFrame, LocalChange.Get(MyMovie.Movie).SelectedFrame.Time.ToString());
			}
		}

		/// <summary>
		/// Stage scroll and pointer moves are passed on to the ruler control.
		/// </summary>
		private void MyMovie_OnMoveScroll(int Value1,int Value2,int Value3)
		{
			MyScrollMovie.MoveScroll(Value1, Value2, Value3);
		}

		private void MyMovie_OnMove(int Value1, int Value2)
		{


			MyScrollMovie.MovePointer(Value1, Value2);
		}

		/// <summary>
		/// Stage and property panel button ids are run as toolbar commands.
		/// </summary>
		private void MyPanelMovie_OnSelect(string Value1)
		{
			this.OnToolBarSelect(null, Value1);
		}

		/// <summary>
		/// A name dropped on the stage is placed at the drop coordinates through AddToTimeline.
		/// </summary>
		private void MyMovie_OnDropSprite(string Value1, int Value2, int Value3)
		{
			AddToTimeline(Value1, Value2, Value3);
		}

		/// <summary>
		/// Scrolls the library so the item's bounds are in the visible box.
		/// </summary>
		private void MyLibrary_OnShow(NestItem Item)
		{
			MyScrollLibrary.ShowBox(Item.Bounds);
		}

		/// <summary>
		/// Timeline and library panel button ids are run as toolbar commands.
		/// </summary>
		private void MyPanelSelect(string Value1)
		{
			this.OnToolBarSelect(null, Value1);
		}
		/// <summary>
		/// Stage edit request: with no selection the movie is shown. Otherwise the first request
		/// shows the sprite's library item, and a repeat while that item is already shown switches
		/// to the frame itself. If the item name does not resolve, nothing changes.
		/// </summary>
		private void MyMovie_OnEdit()
		{
			if (LocalChange.Get(MyMovie.Movie).SelectedFrame == null)
			{
				SetPropertyObject(MyMovie.Movie, null);
			}
			else
			{
				ILibraryItem Item = MyMovie.Movie.Library[LocalChange.Get(MyMovie.Movie).SelectedFrame.Parent.ItemName];

				if (Item != null)
				{
					if (MyProperties.GetObject() != Item)
					{
						SetPropertyObject(Item, LocalChange.Get(MyMovie.Movie).SelectedFrame.Parent.ItemName);
					}
					else
					{
						SetPropertyObject(LocalChange.Get(MyMovie.Movie).SelectedFrame, LocalChange.Get(MyMovie.Movie).SelectedFrame.Time.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Stage move, delete and duplicate requests are forwarded to the timeline control.
		/// </summary>
		private void MyMovie_OnMoveSprite(string Value1)
		{
			MyScrollTimeLine.TimeLine.MoveSprite(Value1);
		}

		private void MyMovie_OnDelete()
		{
			MyScrollTimeLine.TimeLine.DeleteFrame();
		}

		private void MyMovie_OnTransform()
		{
			Transform();
		}

		private void MyMovie_OnDuplicate()
		{
			MyScrollTimeLine.TimeLine.Duplicate();
		}

		/// <summary>
		/// Shows a library item titled with its library name.
		/// </summary>
		public void SetPropertyObject(ILibraryItem Value1)
		{
			SetPropertyObject(Value1, MyMovie.Movie.Library.GetName(Value1));
		}

		/// <summary>
		/// Single path for changing the property panel. SetObject runs only when Value1 differs
		/// from the shown object, so repeating a call only refreshes the title. Null clears the
		/// title; an IEditableObject supplies its own name and image, picked for the light or dark
		/// interface; any other object is titled with a language key made of ~ and its type name,
		/// so a Scene gives ~Scene.
		/// </summary>
		public void SetPropertyObject(object Value1, string NewId)
		{
			Rendering = false;
            
			if (MyProperties.GetObject() != Value1)
			{
				MyProperties.SetObject(Value1,NewId,MyMovie.Movie.Library);
			}

			if (Value1 == null)
			{
				MyPropertyTitle.Name = default(LangText);
				MyPropertyTitle.Id = null;
				MyPropertyTitle.Image = null;
			}
			else
			{
                MyPropertyTitle.Id = NewId;

				if (Value1 is IEditableObject)
				{

					MyPropertyTitle.Image = ImageManager.Get(((IEditableObject)Value1).GetEditorImage(), ArtColors.Interface == Interfaces.Light);

                    MyPropertyTitle.Name = ((IEditableObject)Value1).GetEditorName();
				}
				else
				{
					MyPropertyTitle.Name = new LangText("~" + Value1.GetType().Name);
					MyPropertyTitle.Image = null;
				}
			}

			MyPropertyTitle.Invalidate();
			Rendering = true;
		}

		/// <summary>
		/// If the deleted library item is being shown, the panel falls back to the movie.
		/// </summary>
		private void MyLibrary_OnDelete(object Value)
		{
			if (MyProperties.GetObject() == Value)
			{
				SetPropertyObject(MyMovie.Movie, null);
			}
		}
		#endregion Methods

	}
}
