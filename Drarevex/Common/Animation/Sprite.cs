/*
 * One placement of a library item on a layer: its key frames in time order, between which the
 * item's position, size, angle and opacity are eased. A sprite that does not use the timeline
 * stays in the state of its first frame (StateFrame) at every time.
 */
using Drarevex.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drarevex.Common.Animation {

	public class Sprite {
		List<Frame> Frames = new List<Frame>();

		public Sprite(Layer Parent) {
			ParentItem = Parent;
			UseTimeline = true;
		}

		/// <summary>
		/// The layer that holds the sprite.
		/// </summary>
		public Layer ParentItem { get; set; }

		public Layer Parent {
			get { return ParentItem; }
		}
		/// <summary>
		/// The name of the library item the sprite shows.
		/// </summary>
		public string ItemName { get; set; }
		public bool Hidden { get; set; }
		public bool Lock { get; set; }
		/// <summary>
		/// The name scripts use to reach the sprite.
		/// </summary>
		public string ScriptId { get; set; }
		/// <summary>
		/// Whether the sprite follows its key frames along the timeline; otherwise it keeps the
		/// state of StateFrame, which scripts change.
		/// </summary>
		public bool UseTimeline { get; set; }

		public Frame this[int Index] {
			get { return Frames[Index]; }
		}

		public int Count {
			get { return Frames.Count; }
		}

		/// <summary>
		/// The key frame that sets the sprite's state at the holder's current time (the last
		/// visible one at or before it, unless a hidden one follows), or null when it is not shown then.
		/// </summary>
		public Frame CurrentFrame {
			get {
				if (!UseTimeline)
					return StateFrame != null && StateFrame.Visible ? StateFrame : null;
				int Time = LocalChange.Get(ParentItem.Parent.Parent).Time;
				Frame Shown = null;
				foreach (Frame Item in Frames.OrderBy(Item => Item.Time)) {
					if (Item.Time > Time)
						break;
					Shown = Item.Visible ? Item : null;
				}
				return Shown;
			}
		}

		/// <summary>
		/// The frame that holds the sprite's state when it does not use the timeline: its first.
		/// </summary>
		public Frame StateFrame {
			get { return Frames.Count > 0 ? Frames[0] : null; }
		}

		/// <summary>
		/// The point the sprite turns around (the X, Y of its current frame), in the pixels of the
		/// stage editor that last drew its holder.
		/// </summary>
		public HCPointD CenterGrab {
			get {
				Frame Current = CurrentFrame;
				return SceneRenderer.ToBoard(ParentItem.Parent.Parent, Current.X, Current.Y);
			}
		}

		public void AddFrame(Frame NewFrame) {
			NewFrame.Parent = this;
			Frames.Add(NewFrame);
		}

		public void RemoveFrame(Frame OldFrame) {
			Frames.Remove(OldFrame);
		}

		/// <summary>
		/// Adds a key frame at Time holding the sprite's state there (eased between its key frames),
		/// or, where the sprite is not shown, a copy of the key frame that hides it (of the first
		/// one before any); the frames stay in time order.
		/// </summary>
		public Frame AddKeyFrame(int Time) {
			Frame Source = StateAt(Time) ?? Frames.LastOrDefault(Item => Item.Time <= Time) ?? Frames[0];
			Frame Key = Source.Duplicate();
			Key.Time = Time;
			AddFrame(Key);
			Sort();
			return Key;
		}

		/// <summary>
		/// Puts the key frames in time order (frames of the same time keep their order).
		/// </summary>
		public void Sort() {
			Frames = Frames.OrderBy(Item => Item.Time).ToList();
		}

		/// <summary>
		/// A copy of the sprite and its frames for the layer NewParent (not yet added to it); Rename
		/// gives the copy a script name no other sprite of the scene has.
		/// </summary>
		public Sprite Duplicate(Layer NewParent, bool Rename) {
			Sprite Copy = new Sprite(NewParent) { ItemName = ItemName, Hidden = Hidden, Lock = Lock, ScriptId = ScriptId, UseTimeline = UseTimeline };
			foreach (Frame Item in Frames)
				Copy.AddFrame(Item.Duplicate());
			if (Rename && !string.IsNullOrEmpty(ScriptId) && ParentItem != null && ParentItem.Parent != null) {
				Scene Owner = ParentItem.Parent;
				for (int Number = 2; ; Number++) {
					string Name = ScriptId + Number;
					bool Used = false;
					for (int i = 0; i < Owner.LayerCount && !Used; i++)
						for (int j = 0; j < Owner[i].Count && !Used; j++)
							Used = Owner[i][j].ScriptId == Name;
					if (!Used) {
						Copy.ScriptId = Name;
						break;
					}
				}
			}
			return Copy;
		}

		/// <summary>
		/// The current frame of the sprite when the sprite, as the stage editor last drew it,
		/// touches the selection rectangle (editor pixels); otherwise null.
		/// </summary>
		public Frame IsFrameInSelection(HCRectangle Selection) {
			ISceneHolder Holder = ParentItem.Parent.Parent;
			Frame State = StateAt(LocalChange.Get(Holder).Time);
			if (State == null)
				return null;
			HCRectangleD Box = SceneRenderer.GetOuterBox(Holder, Holder.Library[ItemName], State);
			bool Touches = Box.X <= Selection.Right && Box.X + Box.Width >= Selection.X && Box.Y <= Selection.Bottom && Box.Y + Box.Height >= Selection.Y;
			return Touches ? CurrentFrame : null;
		}

		/// <summary>
		/// The sprite's state at Time (timeline frames, fractions between them): a frame not added to
		/// the sprite, eased between the key frame at or before Time and the next one, or that key
		/// frame itself when it does not move on; null when the sprite is not shown then.
		/// </summary>
		internal Frame StateAt(double Time) {
			if (!UseTimeline)
				return StateFrame != null && StateFrame.Visible ? StateFrame : null;
			Frame Shown = null;
			Frame Next = null;
			foreach (Frame Item in Frames.OrderBy(Item => Item.Time)) {
				if (Item.Time > Time) {
					Next = Item;
					break;
				}
				Shown = Item;
			}
			if (Shown == null || !Shown.Visible)
				return null;
			if (Next == null || !Shown.Transition)
				return Shown;
			double Pos = Shown.Ease((Time - Shown.Time) / (Next.Time - Shown.Time));
			Frame State = Shown.Duplicate();
			State.Parent = this;
			if (Shown.Curve != 0 && (Shown.X != Next.X || Shown.Y != Next.Y)) {
				CurveDetails Curve = CurveDetails.GetCurve(Shown.X, Shown.Y, Next.X, Next.Y, Shown.Curve);
				double Angle = (Curve.StartAngle + Pos * Curve.SweepAngle) * Math.PI / 180;
				State.X = Curve.Center.X + Curve.Radius * Math.Cos(Angle);
				State.Y = Curve.Center.Y + Curve.Radius * Math.Sin(Angle);
			} else {
				State.X = Blend(Shown.X, Next.X, Pos);
				State.Y = Blend(Shown.Y, Next.Y, Pos);
			}
			State.ZoomX = Blend(Shown.ZoomX, Next.ZoomX, Pos);
			State.ZoomY = Blend(Shown.ZoomY, Next.ZoomY, Pos);
			State.Opacity = Blend(Shown.Opacity, Next.Opacity, Pos);
			State.SkewX = Blend(Shown.SkewX, Next.SkewX, Pos);
			State.SkewY = Blend(Shown.SkewY, Next.SkewY, Pos);
			State.CAngle = Blend(Shown.CAngle, Next.CAngle, Pos);
			State.CRadius = Blend(Shown.CRadius, Next.CRadius, Pos);
			double End = Next.Angle;
			bool Clockwise = Turn(Shown.RotateDir, Shown.Angle, ref End);
			if (Shown.Rotations != 0)
				End += (Clockwise ? 360 : -360) * Shown.Rotations;
			State.Angle = Blend(Shown.Angle, End, Pos);
			return State;
		}

		static double Blend(double From, double To, double Pos) {
			return From + Pos * (To - From);
		}

		/// <summary>
		/// Whether the turn from Start to End goes clockwise for the direction Direction; End is
		/// moved by a whole turn so that the way from Start to it runs that way.
		/// </summary>
		static bool Turn(RotationDirection Direction, double Start, ref double End) {
			bool Clockwise = false;
			switch (Direction) {
				case RotationDirection.Clockwise:
					Clockwise = true;
					break;
				case RotationDirection.Shortest:
				case RotationDirection.Longest:
					double Direct = Math.Abs(End - Start);
					double Other = End > Start ? Start - (End - 360) : End - (Start - 360);
					bool ClockwiseShorter = End > Start ? Direct < Other : Direct > Other;
					Clockwise = Direction == RotationDirection.Shortest ? ClockwiseShorter : !ClockwiseShorter;
					break;
			}
			if (Clockwise && End < Start)
				End += 360;
			else if (!Clockwise && End > Start)
				End -= 360;
			return Clockwise;
		}
	}
}
