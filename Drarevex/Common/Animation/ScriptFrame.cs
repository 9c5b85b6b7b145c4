/*
 * A script set on one frame of a scene, run when playback reaches that frame. It is selected in
 * the timeline like a key frame, but has no place on the stage.
 */
using Drarevex.Common.CustomValues;
using System;

namespace Drarevex.Common.Animation {

	public class ScriptFrame : ITimelineFrame {
		public int Time { get; set; }
		public Script Script { get; set; }
		public Scene ParentScene { get; set; }

		/// <summary>
		/// The movie or timeline whose scene holds the script.
		/// </summary>
		public ISceneHolder FindHolder {
			get { throw new NotImplementedException(); }
		}

		public Sprite Parent {
			get { throw new NotImplementedException(); }
		}

		public bool IsScript {
			get { throw new NotImplementedException(); }
		}

		public bool Hidden {
			get { throw new NotImplementedException(); }
		}

		public bool Locked {
			get { throw new NotImplementedException(); }
		}

		public bool Visible {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public bool Transition {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double X {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double Y {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double ZoomX {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double ZoomY {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double Angle {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double ActualAngle {
			get { throw new NotImplementedException(); }
		}

		public double CAngle {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double CRadius {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public double Opacity {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public CenterBound CenterBounds {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
	}
}
