/*
 * A script set on one frame of a scene, run when playback reaches that frame. It is selected in
 * the timeline like a key frame, but has no place on the stage: it belongs to no sprite, is never
 * hidden or locked, its place and size read as 0 and setting them does nothing.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class ScriptFrame : ITimelineFrame {
		/// <summary>
		/// A new time is announced (GlobalChange "Time"), so the script row repaints.
		/// </summary>
		public int Time {
			get { return MyTime; }
			set {
				if (MyTime != value) {
					MyTime = value;
					GlobalChange.ChangeValue(this, "Time");
				}
			}
		}
		int MyTime;
		[Editable(Help = "~FrameScriptHelp")]
		public Script Script { get; set; }
		public Scene ParentScene { get; set; }

		/// <summary>
		/// The movie or timeline whose scene holds the script.
		/// </summary>
		public ISceneHolder FindHolder {
			get { return ParentScene.Parent; }
		}

		public Sprite Parent {
			get { return null; }
		}

		public bool IsScript {
			get { return true; }
		}

		public bool Hidden {
			get { return false; }
		}

		public bool Locked {
			get { return false; }
		}

		public bool Visible {
			get { return true; }
			set { }
		}

		public bool Transition {
			get { return false; }
			set { }
		}

		public double X {
			get { return 0; }
			set { }
		}

		public double Y {
			get { return 0; }
			set { }
		}

		public double ZoomX {
			get { return 0; }
			set { }
		}

		public double ZoomY {
			get { return 0; }
			set { }
		}

		public double Angle {
			get { return 0; }
			set { }
		}

		public double ActualAngle {
			get { return 0; }
		}

		public double CAngle {
			get { return 0; }
			set { }
		}

		public double CRadius {
			get { return 0; }
			set { }
		}

		public double Opacity {
			get { return 0; }
			set { }
		}

		public CenterBound CenterBounds {
			get { return new CenterBound(0, 0, 0, 0); }
			set { }
		}

		/// <summary>
		/// A copy of the script for the scene NewScene.
		/// </summary>
		internal ScriptFrame Duplicate(Scene NewScene) {
			return new ScriptFrame { Time = Time, Script = new Script { Value = Script?.Value }, ParentScene = NewScene };
		}
	}
}
