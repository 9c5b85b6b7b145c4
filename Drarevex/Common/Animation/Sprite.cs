/*
 * One placement of a library item on a layer: its key frames in time order, between which the
 * item's position, size, angle and opacity are eased. A sprite that does not use the timeline
 * stays in the state of its first frame (StateFrame) at every time.
 */
using Drarevex.Core;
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
		/// The stage point the sprite turns around: the centre of its current frame.
		/// </summary>
		public HCPointD CenterGrab {
			get {
				Frame Current = CurrentFrame;
				return new HCPointD(Current.X, Current.Y);
			}
		}

		public void AddFrame(Frame NewFrame) {
			NewFrame.Parent = this;
			Frames.Add(NewFrame);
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
		/// The key frame of the sprite that lies in the selection rectangle, or null.
		/// </summary>
		public Frame IsFrameInSelection(HCRectangle Selection) {
			throw new System.NotImplementedException();
		}
	}
}
