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
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class Movie : ISceneHolder {
		public Movie() {
		}

		#region Scenes and library

		public Scene this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int SceneCount {
			get { throw new NotImplementedException(); }
		}

		public Scene CurrentScene {
			get { throw new NotImplementedException(); }
		}

		public SceneList SceneList { get; set; }
		public Library Library { get; set; }

		public ISceneNames ChangeName {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The number of frames from the start of the first scene to the end of the last one.
		/// </summary>
		public int TotalFrames {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The cookies the playing movie's scripts store.
		/// </summary>
		public MovieCookies Cookies { get; set; }

		#endregion

		#region Stage settings

		public string Filename { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public HCColor BackColor { get; set; }
		public HCColor AmbientColor { get; set; }
		public string BackgroundImage { get; set; }
		public BackImageScale BackgroundImageScale { get; set; }
		public bool TransparentBackground { get; set; }
		/// <summary>
		/// Frames per second multiplier of playback.
		/// </summary>
		public double Speed { get; set; }
		public bool AutoPlay { get; set; }
		public bool Loop { get; set; }
		public MovieScale Scale { get; set; }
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

		public Loader Loader { get; set; }
		public string Title { get; set; }
		public string Author { get; set; }
		public string Description { get; set; }
		public string EMail { get; set; }
		public string Website { get; set; }
		public string AppId { get; set; }
		/// <summary>
		/// Raised by one on each export; shown as the last part of the exported version.
		/// </summary>
		public int Build { get; set; }
		public string Icon { get; set; }
		public string GoogleAnalytics { get; set; }
		public string OutputFolder { get; set; }
		public string Header { get; set; }
		public string Body { get; set; }
		public string NoScript { get; set; }
		public MovieCursors Cursor { get; set; }
		public string CustomCursor { get; set; }
		public Gestures AllowGestures { get; set; }
		public bool DisableMenu { get; set; }
		public bool DoNotCache { get; set; }
		/// <summary>
		/// Whether OnRelease runs on a mouse release (otherwise OnClick runs on the press).
		/// </summary>
		public bool UseRelease { get; set; }

		#endregion

		#region Scripts

		public Script General { get; set; }
		public Script OnStart { get; set; }
		public Script OnEnd { get; set; }
		public Script OnUpdate { get; set; }
		public Script OnResize { get; set; }
		public Script OnClick { get; set; }
		public Script OnRelease { get; set; }
		public Script OnMove { get; set; }
		public Script OnOver { get; set; }
		public Script OnOut { get; set; }
		public Script OnKeyPress { get; set; }
		public Script OnKeyRelease { get; set; }

		#endregion

		public event VObjectString OnDeleteItem;

		#region Methods

		public void Clear() {
			throw new NotImplementedException();
		}

		public void Reset() {
			throw new NotImplementedException();
		}

		public void Load(HCControl Parent, string Filename) {
			throw new NotImplementedException();
		}

		public void LoadLibrary(HCControl Parent, string Filename) {
			throw new NotImplementedException();
		}

		public string ToXml() {
			throw new NotImplementedException();
		}

		public bool InUse(ILibraryItem Item, bool Deep) {
			throw new NotImplementedException();
		}

		public void MoveToScene(Scene NewScene) {
			throw new NotImplementedException();
		}

		public void MoveToTime(int Time) {
			throw new NotImplementedException();
		}

		public void MoveToTime(int Time, Scene NewScene) {
			throw new NotImplementedException();
		}

		public GrabDetails OnMouseMove(bool ShowHandles, ITimelineFrame Selected, Library Items, int X, int Y) {
			throw new NotImplementedException();
		}

		public void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth) {
			throw new NotImplementedException();
		}

		public void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth, Sprite Only) {
			throw new NotImplementedException();
		}

		#endregion
	}
}
