/*
 * The movie being edited: its library of items, its list of scenes (each scene holds layers of
 * sprites with key frames), the stage settings (size, colours, grid, guides, zoom), the scripts
 * of the movie's events and the settings of its web export and loading screen. It is saved to
 * and loaded from the Animation.xml of a .hani file.
 */
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Drarevex.Common.Animation {

	public class Movie : ISceneHolder {
		/// <summary>
		/// A new movie: the default stage settings, an empty library and one scene with one layer.
		/// </summary>
		public Movie() {
			Library = new Library { Movie = this };
			Cookies = new MovieCookies();
			Clear();
			CurrentScene.AddLayer();
		}

		#region Scenes and library

		public Scene this[int Index] {
			get { return SceneList[Index]; }
		}

		public int SceneCount {
			get { return SceneList.Count; }
		}

		/// <summary>
		/// The scene the movie shows: the first chosen scene, else the first scene.
		/// </summary>
		public Scene CurrentScene {
			get { return SceneList.Value.Find(Item => Item.Chosen) ?? (SceneCount > 0 ? this[0] : null); }
		}

		public SceneList SceneList { get; set; }
		public Library Library { get; set; }

		public ISceneNames ChangeName {
			get { return ISceneNames.Movie; }
		}

		/// <summary>
		/// The number of frames from the start of the first scene to the end of the last one.
		/// </summary>
		public int TotalFrames {
			get { return SceneList.Value.Sum(Item => Item.LastTime + 1); }
		}

		/// <summary>
		/// The cookies the playing movie's scripts store.
		/// </summary>
		public MovieCookies Cookies { get; set; }

		/// <summary>
		/// The time the movie was last moved to with MoveToTime: the time the editor and the
		/// timeline show (LocalChange.Get(this).Time).
		/// </summary>
		internal int ShownTime {
			get { return LocalChange.Get(this).Time; }
			set { LocalChange.Get(this).Time = value; }
		}

		#endregion

		#region Stage settings

		public string Filename { get; set; }
		[Editable(Min = 1, Max = 10000, Help = "~WidthHelp")]
		public int Width { get; set; }
		[Editable(Min = 1, Max = 10000, Help = "~HeightHelp")]
		public int Height { get; set; }
		[Editable(Help = "~BackColorHelp")]
		public HCColor BackColor { get; set; }
		[Editable(Help = "~AmbientColorHelp")]
		public HCColor AmbientColor { get; set; }
		[Editable(Help = "~BackgroundImageHelp")]
		public string BackgroundImage { get; set; }
		[Editable(Help = "~BackgroundImageScaleHelp")]
		public BackImageScale BackgroundImageScale { get; set; }
		[Editable(Help = "~TransparentBackgroundHelp")]
		public bool TransparentBackground { get; set; }
		/// <summary>
		/// Frames per second multiplier of playback.
		/// </summary>
		[Editable(Min = -100, Max = 100, Help = "~SpeedHelp")]
		public double Speed { get; set; }
		[Editable(Help = "~AutoPlayHelp")]
		public bool AutoPlay { get; set; }
		[Editable(Help = "~LoopHelp")]
		public bool Loop { get; set; }
		[Editable(Help = "~ScaleHelp")]
		public MovieScale Scale { get; set; }
		[Editable(Help = "~ClipHelp")]
		public bool Clip { get; set; }
		public int Zoom { get; set; }
		public double ZoomX { get; set; }
		public double ZoomY { get; set; }
		public bool ShowGrid { get; set; }
		public bool SnapToGrid { get; set; }
		public int GridSize { get; set; }
		public HCColor GridColor { get; set; }
		public bool ShowGuide { get; set; }
		public bool SnapToGuide { get; set; }
		public bool LockGuide { get; set; }
		public bool Trace { get; set; }

		#endregion

		#region Web export settings

		[Editable(Help = "~LoaderHelp")]
		public Loader Loader { get; set; }
		[Editable(Help = "~TitleHelp")]
		public string Title { get; set; }
		[Editable(Help = "~AuthorHelp")]
		public string Author { get; set; }
		[Editable(Help = "~DescriptionHelp")]
		public string Description { get; set; }
		[Editable(Help = "~EMailHelp")]
		public string EMail { get; set; }
		[Editable(Help = "~WebsiteHelp")]
		public string Website { get; set; }
		[Editable(Help = "~AppIdHelp")]
		public string AppId { get; set; }
		/// <summary>
		/// Raised by one on each export; shown as the last part of the exported version.
		/// </summary>
		public int Build { get; set; }
		[Editable(Help = "~IconHelp")]
		public string Icon { get; set; }
		[Editable(Help = "~GoogleAnalyticsHelp")]
		public string GoogleAnalytics { get; set; }
		public string OutputFolder { get; set; }
		[Editable(Help = "~HeaderHelp")]
		public string Header { get; set; }
		[Editable(Help = "~BodyHelp")]
		public string Body { get; set; }
		[Editable(Help = "~NoScriptHelp")]
		public string NoScript { get; set; }
		[Editable(Help = "~MovieCursorHelp")]
		public MovieCursors Cursor { get; set; }
		[Editable(Help = "~CustomCursorHelp", RequiresValue = new string[] { "Cursor", "Custom" })]
		public string CustomCursor { get; set; }
		[Editable(Help = "~AllowGesturesHelp")]
		public Gestures AllowGestures { get; set; }
		[Editable(Help = "~DisableMenuHelp")]
		public bool DisableMenu { get; set; }
		[Editable(Help = "~DoNotCacheHelp")]
		public bool DoNotCache { get; set; }
		/// <summary>
		/// Whether OnRelease runs on a mouse release (otherwise OnClick runs on the press).
		/// </summary>
		[Editable(Help = "~UseReleaseHelp")]
		public bool UseRelease { get; set; }

		#endregion

		#region Scripts

		[Editable(Help = "~GeneralHelp")]
		public Script General { get; set; }
		[Editable(Help = "~OnStartHelp")]
		public Script OnStart { get; set; }
		[Editable(Help = "~OnEndHelp")]
		public Script OnEnd { get; set; }
		[Editable(Help = "~OnUpdateHelp")]
		public Script OnUpdate { get; set; }
		[Editable(Help = "~OnResizeHelp")]
		public Script OnResize { get; set; }
		[Editable(Help = "~OnClickHelp")]
		public Script OnClick { get; set; }
		[Editable(Help = "~OnReleaseHelp", Requires = new string[] { "UseRelease" })]
		public Script OnRelease { get; set; }
		[Editable(Help = "~OnMoveHelp")]
		public Script OnMove { get; set; }
		[Editable(Help = "~OnOverHelp")]
		public Script OnOver { get; set; }
		[Editable(Help = "~OnOutHelp")]
		public Script OnOut { get; set; }
		[Editable(Help = "~OnKeyPressHelp")]
		public Script OnKeyPress { get; set; }
		[Editable(Help = "~OnKeyReleaseHelp")]
		public Script OnKeyRelease { get; set; }

		#endregion

		public event VObjectString OnDeleteItem;

		#region Methods

		/// <summary>
		/// Makes this a new movie again: default stage, web and loader settings, empty scripts,
		/// an empty library, no file and one scene with no layers.
		/// </summary>
		public void Clear() {
			Filename = null;
			Width = 800;
			Height = 600;
			BackColor = new HCColor(255, 255, 255);
			AmbientColor = new HCColor(255, 0, 255);
			BackgroundImage = null;
			BackgroundImageScale = BackImageScale.None;
			TransparentBackground = false;
			Speed = 1;
			AutoPlay = true;
			Loop = true;
			Scale = MovieScale.ActualSize;
			Clip = true;
			Zoom = 100;
			ZoomX = 50;
			ZoomY = 50;
			ShowGrid = false;
			SnapToGrid = false;
			GridSize = 10;
			GridColor = new HCColor(192, 192, 192);
			ShowGuide = true;
			SnapToGuide = true;
			LockGuide = false;
			Trace = false;

			Loader = new Loader();
			Title = null;
			Author = null;
			Description = null;
			EMail = null;
			Website = null;
			AppId = null;
			Build = 0;
			Icon = null;
			GoogleAnalytics = null;
			OutputFolder = null;
			Header = null;
			Body = null;
			NoScript = null;
			// Custom without a cursor name shows the usual cursor (None would hide it).
			Cursor = MovieCursors.Custom;
			CustomCursor = null;
			AllowGestures = Gestures.Off;
			DisableMenu = false;
			DoNotCache = false;
			UseRelease = false;

			General = new Script();
			OnStart = new Script();
			OnEnd = new Script();
			OnUpdate = new Script();
			OnResize = new Script();
			OnClick = new Script();
			OnRelease = new Script();
			OnMove = new Script();
			OnOver = new Script();
			OnOut = new Script();
			OnKeyPress = new Script();
			OnKeyRelease = new Script();

			Library.Clear();
			SceneList = new SceneList();
			SceneList.Value.Add(new Scene { Name = "Scene 1", Chosen = true, Parent = this });
			ShownTime = 0;
		}

		/// <summary>
		/// Goes back to the start: the first scene at time 0.
		/// </summary>
		public void Reset() {
			MoveToTime(0, this[0]);
		}

		/// <summary>
		/// Loads the movie saved in the .hani file Filename in place of this one.
		/// </summary>
		public void Load(HCControl Parent, string Filename) {
			MovieXml.Load(this, Filename);
			this.Filename = Filename;
		}

		/// <summary>
		/// Adds the library items and folders of the movie in the .hani file Filename to this
		/// library; an item whose name is taken gets a new one.
		/// </summary>
		public void LoadLibrary(HCControl Parent, string Filename) {
			Movie Other = new Movie();
			MovieXml.Load(Other, Filename);
			Library.Merge(Other.Library, this);
		}

		/// <summary>
		/// The movie as the XML of the Animation.xml of a .hani file (the media go beside it, see
		/// Library.SaveMedia).
		/// </summary>
		public string ToXml() {
			return MovieXml.ToXml(this);
		}

		/// <summary>
		/// Whether the library item is placed on any scene (or, when Deep, inside any timeline).
		/// </summary>
		public bool InUse(ILibraryItem Item, bool Deep) {
			return Library.IsPlaced(this, Library.GetName(Item), Deep);
		}

		/// <summary>
		/// Makes NewScene the one the movie shows.
		/// </summary>
		public void MoveToScene(Scene NewScene) {
			foreach (Scene Item in SceneList.Value)
				Item.Chosen = Item == NewScene;
		}

		public void MoveToTime(int Time) {
			ShownTime = Time;
		}

		public void MoveToTime(int Time, Scene NewScene) {
			MoveToScene(NewScene);
			MoveToTime(Time);
		}

		/// <summary>
		/// Raises OnDeleteItem; the library calls it when it removes an item.
		/// </summary>
		internal void DeleteItem(ILibraryItem Item, string Name) {
			if (OnDeleteItem != null)
				OnDeleteItem(Item, Name);
		}

		/// <summary>
		/// What of the current scene lies under the stage editor's point X, Y (see SceneRenderer.HitTest).
		/// </summary>
		public GrabDetails OnMouseMove(bool ShowHandles, ITimelineFrame Selected, Library Items, int X, int Y) {
			return SceneRenderer.HitTest(this, ShowHandles, Selected, Items, X, Y);
		}

		/// <summary>
		/// Draws the current scene at Time into Bounds, every sprite (see SceneRenderer.Render).
		/// </summary>
		public void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth) {
			SceneRenderer.Render(this, Graphics, Bounds, Time, Controls, Grabbed, NoBackground, Editing, Smooth, null, null);
		}

		public void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth, Sprite Only) {
			SceneRenderer.Render(this, Graphics, Bounds, Time, Controls, Grabbed, NoBackground, Editing, Smooth, Only, null);
		}

		#endregion
	}
}
