/*
 * The scenes of a nested timeline: a timeline item of the library holds one, and it is edited in
 * its own tab like a small movie. It shares the library and the stage settings of the movie it
 * belongs to, and remembers its own play settings and the frame the editor last showed.
 */
using Drarevex.Common.Controls;
using Drarevex.Core;
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class TimelineData : ISceneHolder {
		public TimelineData() {
		}

		/// <summary>
		/// The movie whose library holds the timeline.
		/// </summary>
		public Movie ParentMovie { get; set; }
		/// <summary>
		/// The timeline item that holds this data.
		/// </summary>
		public Timeline ParentTimeline { get; set; }
		public bool AutoPlay { get; set; }
		public bool Loop { get; set; }
		/// <summary>
		/// The frame the timeline tab last showed.
		/// </summary>
		public int LastFrame { get; set; }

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

		public Library Library {
			get { throw new NotImplementedException(); }
		}

		public ISceneNames ChangeName {
			get { throw new NotImplementedException(); }
		}

		public string Filename { get; set; }

		public int Width {
			get { throw new NotImplementedException(); }
		}

		public int Height {
			get { throw new NotImplementedException(); }
		}

		public HCColor BackColor {
			get { throw new NotImplementedException(); }
		}

		public string BackgroundImage {
			get { throw new NotImplementedException(); }
		}

		public int Zoom { get; set; }
		public double ZoomX { get; set; }
		public double ZoomY { get; set; }

		public bool ShowGrid {
			get { throw new NotImplementedException(); }
		}

		public bool SnapToGrid {
			get { throw new NotImplementedException(); }
		}

		public int GridSize {
			get { throw new NotImplementedException(); }
		}

		public HCColor GridColor {
			get { throw new NotImplementedException(); }
		}

		public bool ShowGuide {
			get { throw new NotImplementedException(); }
		}

		public bool SnapToGuide {
			get { throw new NotImplementedException(); }
		}

		public bool LockGuide {
			get { throw new NotImplementedException(); }
		}

		public bool Trace { get; set; }

		public event VObjectString OnDeleteItem;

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

		public void MoveToTime(int Time) {
			throw new NotImplementedException();
		}

		public void MoveToTime(int Time, Scene NewScene) {
			throw new NotImplementedException();
		}

		public GrabDetails OnMouseMove(bool ShowHandles, ITimelineFrame Selected, Library Items, int X, int Y) {
			throw new NotImplementedException();
		}

		public void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth, Sprite Only) {
			throw new NotImplementedException();
		}
	}
}
