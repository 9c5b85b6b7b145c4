/*
 * One placement of a library item on a layer: its key frames in time order, between which the
 * item's position, size, angle and opacity are eased.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Sprite {
		public Sprite(Layer Parent) {
			ParentItem = Parent;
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
		/// Whether the sprite plays a nested timeline.
		/// </summary>
		public bool UseTimeline { get; set; }

		public Frame this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int Count {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The state of the sprite at the holder's current time, or null when it is not shown then.
		/// </summary>
		public Frame CurrentFrame {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The frame that holds the sprite's state when it has no key frames in time.
		/// </summary>
		public Frame StateFrame {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The stage point the sprite turns around.
		/// </summary>
		public HCPointD CenterGrab {
			get { throw new NotImplementedException(); }
		}

		public void AddFrame(Frame NewFrame) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Puts the key frames in time order.
		/// </summary>
		public void Sort() {
			throw new NotImplementedException();
		}

		public Sprite Duplicate(Layer NewParent, bool Rename) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The key frame of the sprite that lies in the selection rectangle, or null.
		/// </summary>
		public Frame IsFrameInSelection(HCRectangle Selection) {
			throw new NotImplementedException();
		}
	}
}
