/*
 * A key frame of a sprite: where, how large, how turned and how opaque the sprite's item is at
 * this time, and how it eases towards the next key frame.
 */
using System;

namespace Drarevex.Common.Animation {

	public class Frame : ITimelineFrame {
		public Frame(Sprite Parent) {
			this.Parent = Parent;
		}

		public Sprite Parent { get; set; }
		public int Time { get; set; }
		public bool Visible { get; set; }
		public bool Transition { get; set; }
		public double X { get; set; }
		public double Y { get; set; }
		public double ZoomX { get; set; }
		public double ZoomY { get; set; }
		public double Angle { get; set; }
		public double SkewX { get; set; }
		public double SkewY { get; set; }
		public double Opacity { get; set; }
		/// <summary>
		/// How far the path to the next key frame bends from a straight line (0: straight);
		/// CAngle and CRadius shape the arc.
		/// </summary>
		public double Curve { get; set; }
		public double CAngle { get; set; }
		public double CRadius { get; set; }
		public EasingTypes EasingType { get; set; }
		public double EasingStrength { get; set; }
		public RotationDirection RotateDir { get; set; }
		/// <summary>
		/// Whole turns added on the way to the next key frame.
		/// </summary>
		public int Rotations { get; set; }
		public string Label { get; set; }
		public string ScriptId { get; set; }
		/// <summary>
		/// For a sprite of a nested timeline: whether the timeline plays, loops, and whether the
		/// frame sets its time.
		/// </summary>
		public bool Play { get; set; }
		public bool Loop { get; set; }
		public bool UseTimeline { get; set; }

		public bool IsScript {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Whether the sprite's item is a sound.
		/// </summary>
		public bool IsSound {
			get { throw new NotImplementedException(); }
		}

		public bool Hidden {
			get { throw new NotImplementedException(); }
		}

		public bool Locked {
			get { throw new NotImplementedException(); }
		}

		public double ActualAngle {
			get { throw new NotImplementedException(); }
		}

		public CenterBound CenterBounds {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
	}
}
