/*
 * A key frame of a sprite: where (its centre X, Y), how large (ZoomX, ZoomY: 1 is 100 stage
 * pixels), how turned and how opaque (Opacity 0 to 100) the sprite's item is at this time, and how
 * it eases towards the next key frame.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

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
		/// <summary>
		/// A new time is announced (GlobalChange "Time"), so the rows that show the frame repaint.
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
		[Editable(Help = "~VisibleHelp")]
		public bool Visible { get; set; }
		[Editable(Help = "~TransitionHelp")]
		public bool Transition { get; set; }
		[Editable(Help = "~XHelp")]
		public double X { get; set; }
		[Editable(Help = "~YHelp")]
		public double Y { get; set; }
		[Editable(Help = "~ZoomXHelp")]
		public double ZoomX { get; set; }
		[Editable(Help = "~ZoomYHelp")]
		public double ZoomY { get; set; }
		[Editable(Help = "~AngleHelp")]
		public double Angle { get; set; }
		[Editable(Min = -89, Max = 89, Help = "~SkewXHelp")]
		public double SkewX { get; set; }
		[Editable(Min = -89, Max = 89, Help = "~SkewYHelp")]
		public double SkewY { get; set; }
		[Editable(Min = 0, Max = 100, Help = "~OpacityFrameHelp")]
		public double Opacity { get; set; }
		/// <summary>
		/// How far the path to the next key frame bends from a straight line (0: straight);
		/// CAngle and CRadius shape the arc.
		/// </summary>
		[Editable(Min = -100, Max = 100, Help = "~CurveHelp", Requires = new string[] { "Transition" })]
		public double Curve { get; set; }
		public double CAngle { get; set; }
		public double CRadius { get; set; }
		[Editable(Help = "~EasingTypeHelp", Requires = new string[] { "Transition" })]
		public EasingTypes EasingType { get; set; }
		[Editable(Min = 0, Max = 100, Help = "~EasingStrengthHelp", Requires = new string[] { "Transition" }, RequiresValue = new string[] { "EasingType", "!Normal", "EasingType", "!None" })]
		public double EasingStrength { get; set; }
		[Editable(Help = "~RotateDirHelp", Requires = new string[] { "Transition" })]
		public RotationDirection RotateDir { get; set; }
		/// <summary>
		/// Whole turns added on the way to the next key frame.
		/// </summary>
		[Editable(Min = 0, Max = 1000, Help = "~RotationsHelp", Requires = new string[] { "Transition" })]
		public int Rotations { get; set; }
		[Editable(Help = "~LabelHelp")]
		public string Label { get; set; }
		public string ScriptId { get; set; }
		/// <summary>
		/// For a sprite of a nested timeline or a sound: whether it plays and loops from this frame.
		/// </summary>
		[Editable(Help = "~PlayFrameHelp", Requires = new string[] { "IsPlayable" })]
		public bool Play { get; set; }
		[Editable(Help = "~LoopFrameHelp", Requires = new string[] { "IsPlayable" })]
		public bool Loop { get; set; }

		/// <summary>
		/// Whether the frame's sprite follows the timeline (the sprite's UseTimeline).
		/// </summary>
		[Editable(Help = "~UseTimelineHelp")]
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
		/// Whether the sprite's item is a nested timeline (whose Play and Loop the frame sets).
		/// </summary>
		public bool IsTimeline {
			get { return Parent.ParentItem.Parent.Parent.Library[Parent.ItemName] is Timeline; }
		}

		/// <summary>
		/// Whether the sprite's item plays from its frames: a nested timeline or a sound.
		/// </summary>
		public bool IsPlayable {
			get { return IsTimeline || IsSound; }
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
		/// How far (0 to 1, or beyond for the overshooting kinds) the way to the next key frame is
		/// gone at Pos (0 to 1) of its time: EasingType mixed with the straight line by
		/// EasingStrength (100: the easing alone). None and Normal are the straight line.
		/// </summary>
		internal double Ease(double Pos) {
			int Strength = (int)EasingStrength;
			if (EasingType == EasingTypes.None || EasingType == EasingTypes.Normal || Strength <= 0)
				return Pos;
			double Eased = Ease(EasingType, Pos);
			if (Strength >= 100)
				return Eased;
			return (1 - 0.01 * Strength) * Pos + 0.01 * Strength * Eased;
		}

		static double Ease(EasingTypes Type, double Pos) {
			const double Back = 1.70158;
			double P;
			switch (Type) {
				case EasingTypes.QuadraticEaseIn: return Pos * Pos;
				case EasingTypes.QuadraticEaseOut: return -Pos * (Pos - 2);
				case EasingTypes.QuadraticEaseInOut:
					P = Pos * 2;
					return P < 1 ? .5 * P * P : -.5 * ((P - 1) * (P - 3) - 1);
				case EasingTypes.CubicEaseIn: return Pos * Pos * Pos;
				case EasingTypes.CubicEaseOut:
					P = Pos - 1;
					return P * P * P + 1;
				case EasingTypes.CubicEaseInOut:
					P = Pos * 2;
					return P < 1 ? .5 * P * P * P : .5 * ((P - 2) * (P - 2) * (P - 2) + 2);
				case EasingTypes.QuarticEaseIn: return Pos * Pos * Pos * Pos;
				case EasingTypes.QuarticEaseOut:
					P = Pos - 1;
					return -(P * P * P * P - 1);
				case EasingTypes.QuarticEaseInOut:
					P = Pos * 2;
					return P < 1 ? .5 * P * P * P * P : -.5 * ((P - 2) * (P - 2) * (P - 2) * (P - 2) - 2);
				case EasingTypes.QuinticEaseIn: return Pos * Pos * Pos * Pos * Pos;
				case EasingTypes.QuinticEaseOut:
					P = Pos - 1;
					return P * P * P * P * P + 1;
				case EasingTypes.QuinticEaseInOut:
					P = Pos * 2;
					return P < 1 ? .5 * P * P * P * P * P : .5 * (Math.Pow(P - 2, 5) + 2);
				case EasingTypes.SineEaseIn: return -Math.Cos(Pos * (Math.PI / 2)) + 1;
				case EasingTypes.SineEaseOut: return Math.Sin(Pos * (Math.PI / 2));
				case EasingTypes.SineEaseInOut: return -.5 * (Math.Cos(Math.PI * Pos) - 1);
				case EasingTypes.ExponentialEaseIn: return Pos == 0 ? 0 : Math.Pow(2, 10 * (Pos - 1));
				case EasingTypes.ExponentialEaseOut: return Pos == 1 ? 1 : -Math.Pow(2, -10 * Pos) + 1;
				case EasingTypes.ExponentialEaseInOut:
					if (Pos == 0 || Pos == 1)
						return Pos;
					P = Pos * 2;
					return P < 1 ? .5 * Math.Pow(2, 10 * (P - 1)) : .5 * (-Math.Pow(2, -10 * (P - 1)) + 2);
				case EasingTypes.CircularEaseIn: return -(Math.Sqrt(1 - Pos * Pos) - 1);
				case EasingTypes.CircularEaseOut:
					P = Pos - 1;
					return Math.Sqrt(1 - P * P);
				case EasingTypes.CircularEaseInOut:
					P = Pos * 2;
					return P < 1 ? -.5 * (Math.Sqrt(1 - P * P) - 1) : .5 * (Math.Sqrt(1 - (P - 2) * (P - 2)) + 1);
				case EasingTypes.ElasticEaseIn:
					if (Pos == 0 || Pos == 1)
						return Pos;
					P = Pos - 1;
					return -(Math.Pow(2, 10 * P) * Math.Sin((P - .075) * (2 * Math.PI) / .3));
				case EasingTypes.ElasticEaseOut:
					if (Pos == 0 || Pos == 1)
						return Pos;
					return Math.Pow(2, -10 * Pos) * Math.Sin((Pos - .075) * (2 * Math.PI) / .3) + 1;
				case EasingTypes.ElasticEaseInOut:
					if (Pos == 0 || Pos == 1)
						return Pos;
					P = Pos * 2 - 1;
					if (P < 0)
						return -.5 * (Math.Pow(2, 10 * P) * Math.Sin((P - .1125) * (2 * Math.PI) / .45));
					return Math.Pow(2, -10 * P) * Math.Sin((P - .1125) * (2 * Math.PI) / .45) * .5 + 1;
				case EasingTypes.BackEaseIn: return Pos * Pos * ((Back + 1) * Pos - Back);
				case EasingTypes.BackEaseOut:
					P = Pos - 1;
					return P * P * ((Back + 1) * P + Back) + 1;
				case EasingTypes.BackEaseInOut:
					P = Pos * 2;
					if (P < 1)
						return .5 * (P * P * ((Back * 1.525 + 1) * P - Back * 1.525));
					P -= 2;
					return .5 * (P * P * ((Back * 1.525 + 1) * P + Back * 1.525) + 2);
				case EasingTypes.BounceEaseIn: return 1 - BounceOut(1 - Pos);
				case EasingTypes.BounceEaseOut: return BounceOut(Pos);
				case EasingTypes.BounceEaseInOut:
					return Pos < .5 ? (1 - BounceOut(1 - Pos * 2)) * .5 : BounceOut(Pos * 2 - 1) * .5 + .5;
			}
			return Pos;
		}

		static double BounceOut(double Pos) {
			if (Pos < 1 / 2.75)
				return 7.5625 * Pos * Pos;
			if (Pos < 2 / 2.75) {
				Pos -= 1.5 / 2.75;
				return 7.5625 * Pos * Pos + .75;
			}
			if (Pos < 2.5 / 2.75) {
				Pos -= 2.25 / 2.75;
				return 7.5625 * Pos * Pos + .9375;
			}
			Pos -= 2.625 / 2.75;
			return 7.5625 * Pos * Pos + .984375;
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
