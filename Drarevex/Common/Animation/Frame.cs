/*
 * A key frame of a sprite: where (its centre X, Y), how large (ZoomX, ZoomY: 1 is 100 stage
 * pixels), how turned and how opaque (Opacity 0 to 100) the sprite's item is at this time, and how
 * it eases towards the next key frame.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Frame : ITimelineFrame {
		public Frame(Sprite Parent) {
			this.Parent = Parent;
			Visible = true;
			Transition = true;
			ZoomX = 1;
			ZoomY = 1;
			Opacity = 100;
			EasingType = EasingTypes.Normal;
			EasingStrength = 100;
			RotateDir = RotationDirection.Shortest;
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
		/// For a sprite of a nested timeline: whether the timeline plays and loops from this frame.
		/// </summary>
		public bool Play { get; set; }
		public bool Loop { get; set; }

		/// <summary>
		/// Whether the frame's sprite follows the timeline (the sprite's UseTimeline).
		/// </summary>
		public bool UseTimeline {
			get { return Parent.UseTimeline; }
			set { Parent.UseTimeline = value; }
		}

		public bool IsScript {
			get { return false; }
		}

		/// <summary>
		/// Whether the sprite's item is a sound.
		/// </summary>
		public bool IsSound {
			get { return Parent.ParentItem.Parent.Parent.Library.IsSound(Parent.ItemName); }
		}

		/// <summary>
		/// Whether the sprite or its layer is hidden in the editor.
		/// </summary>
		public bool Hidden {
			get { return Parent.Hidden || Parent.ParentItem.Hidden; }
		}

		/// <summary>
		/// Whether the sprite or its layer is locked in the editor.
		/// </summary>
		public bool Locked {
			get { return Parent.Lock || Parent.ParentItem.Lock; }
		}

		/// <summary>
		/// The angle as drawn: Angle brought into 0 to 360.
		/// </summary>
		public double ActualAngle {
			get { return ((Angle % 360) + 360) % 360; }
		}

		/// <summary>
		/// The frame's box: its centre and its size in stage pixels.
		/// </summary>
		public CenterBound CenterBounds {
			get { return new CenterBound(X, Y, ZoomX * 100, ZoomY * 100); }
			set {
				X = value.CenterX;
				Y = value.CenterY;
				ZoomX = value.Width / 100;
				ZoomY = value.Height / 100;
			}
		}

		/// <summary>
		/// A copy of the frame, not yet added to a sprite.
		/// </summary>
		internal Frame Duplicate() {
			Frame Copy = (Frame)MemberwiseClone();
			Copy.Parent = null;
			return Copy;
		}
	}
}
