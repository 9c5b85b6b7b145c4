/*
 * The scenes of a nested timeline: a timeline item of the library holds one, and it is edited in
 * its own tab like a small movie. It shares the library and the stage settings of the movie it
 * belongs to, and remembers its own play settings and the frame the editor last showed.
 */
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class TimelineData : ISceneHolder {
		/// <summary>
		/// Timeline data of one empty scene, shown at 100 % from the middle.
		/// </summary>
		public TimelineData() {
			SceneList = new SceneList();
			SceneList.Value.Add(new Scene { Name = "Scene 1", Chosen = true, Parent = this });
			Zoom = 100;
			ZoomX = 50;
			ZoomY = 50;
		}

		/// <summary>
		/// The movie whose library holds the timeline.
		/// </summary>
		public Movie ParentMovie { get; set; }
		/// <summary>
		/// The timeline item that holds this data.
		/// </summary>
		public Timeline ParentTimeline { get; set; }
		[Editable(Help = "~TimelineAutoPlayHelp")]
		public bool AutoPlay { get; set; }
		[Editable(Help = "~TimelineLoopHelp")]
		public bool Loop { get; set; }
		/// <summary>
		/// The frame the timeline tab last showed.
		/// </summary>
		public int LastFrame { get; set; }

		public Scene this[int Index] {
			get { return SceneList[Index]; }
		}

		public int SceneCount {
			get { return SceneList.Count; }
		}

		/// <summary>
		/// The scene the timeline shows: the first chosen scene, else the first scene.
		/// </summary>
		public Scene CurrentScene {
			get { return SceneList.Value.Find(Item => Item.Chosen) ?? (SceneCount > 0 ? this[0] : null); }
		}

		public SceneList SceneList { get; set; }

		/// <summary>
		/// The library of the parent movie.
		/// </summary>
		public Library Library {
			get { return ParentMovie.Library; }
		}

		public ISceneNames ChangeName {
			get { return ISceneNames.Timeline; }
		}

		public string Filename { get; set; }

		/// <summary>
		/// The stage of the parent movie: its size, background, grid and guide settings.
		/// </summary>
		public int Width {
			get { return ParentMovie.Width; }
		}

		public int Height {
			get { return ParentMovie.Height; }
		}

		public HCColor BackColor {
			get { return ParentMovie.BackColor; }
		}

		public string BackgroundImage {
			get { return ParentMovie.BackgroundImage; }
		}

		public int Zoom { get; set; }
		public double ZoomX { get; set; }
		public double ZoomY { get; set; }

		public bool ShowGrid {
			get { return ParentMovie.ShowGrid; }
		}

		public bool SnapToGrid {
			get { return ParentMovie.SnapToGrid; }
		}

		public int GridSize {
			get { return ParentMovie.GridSize; }
		}

		public HCColor GridColor {
			get { return ParentMovie.GridColor; }
		}

		public bool ShowGuide {
			get { return ParentMovie.ShowGuide; }
		}

		public bool SnapToGuide {
			get { return ParentMovie.SnapToGuide; }
		}

		public bool LockGuide {
			get { return ParentMovie.LockGuide; }
		}

		public bool Trace { get; set; }

		/// <summary>
		/// The time the timeline was last moved to with MoveToTime: the time the editor and the
		/// timeline show (LocalChange.Get(this).Time).
		/// </summary>
		internal int ShownTime {
			get { return LocalChange.Get(this).Time; }
			set { LocalChange.Get(this).Time = value; }
		}

		/// <summary>
		/// Raised with the item and its name when an item is deleted from the library (the parent
		/// movie's OnDeleteItem).
		/// </summary>
		public event VObjectString OnDeleteItem {
			add { ParentMovie.OnDeleteItem += value; }
			remove { ParentMovie.OnDeleteItem -= value; }
		}

		/// <summary>
		/// Empties the timeline: one scene with no layers.
		/// </summary>
		public void Clear() {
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
		/// Takes the scenes of the movie in the .hani file Filename as the timeline's scenes; its
		/// library items join the parent movie's library (as LoadLibrary does).
		/// </summary>
		public void Load(HCControl Parent, string Filename) {
			Movie Other = new Movie();
			MovieXml.Load(Other, Filename);
			Library.Merge(Other.Library, ParentMovie);
			SceneList = Other.SceneList;
			foreach (Scene Item in SceneList.Value)
				Item.Parent = this;
			this.Filename = Filename;
		}

		public void LoadLibrary(HCControl Parent, string Filename) {
			ParentMovie.LoadLibrary(Parent, Filename);
		}

		/// <summary>
		/// The timeline's settings and scenes as XML.
		/// </summary>
		public string ToXml() {
			return MovieXml.ToXml(this);
		}

		public bool InUse(ILibraryItem Item, bool Deep) {
			return Library.IsPlaced(this, Library.GetName(Item), Deep);
		}

		public void MoveToTime(int Time) {
			ShownTime = Time;
		}

		public void MoveToTime(int Time, Scene NewScene) {
			foreach (Scene Item in SceneList.Value)
				Item.Chosen = Item == NewScene;
			MoveToTime(Time);
		}

		/// <summary>
		/// What of the current scene lies under the stage editor's point X, Y (see SceneRenderer.HitTest).
		/// </summary>
		public GrabDetails OnMouseMove(bool ShowHandles, ITimelineFrame Selected, Library Items, int X, int Y) {
			return SceneRenderer.HitTest(this, ShowHandles, Selected, Items, X, Y);
		}

		public void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth, Sprite Only) {
			SceneRenderer.Render(this, Graphics, Bounds, Time, Controls, Grabbed, NoBackground, Editing, Smooth, Only, null);
		}
	}
}
