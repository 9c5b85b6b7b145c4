/*
 * The editing state of one scene holder, kept by LocalChange: the current time, the selected layer,
 * the selected frames (SelectedFrame is the main one) and the undo history. A change of the time
 * or of the selection is announced as the item "<holder kind>Time" or "<holder kind>SelectedFrame"
 * ("MovieTime", "TimelineSelectedFrame" ...), the kind being the holder's ChangeName.
 */
using System.Collections.Generic;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public class LocalState {
		int MyTime;
		List<ITimelineFrame> Selected = new List<ITimelineFrame>();
		ITimelineFrame MySelectedFrame;

		public LocalState(UndoHistory NewUndo) {
			Undo = NewUndo;
		}

		/// <summary>
		/// The holder whose state this is.
		/// </summary>
		internal ISceneHolder Holder { get; set; }

		/// <summary>
		/// The frame number the editor shows.
		/// </summary>
		public int Time {
			get { return MyTime; }
			set {
				if (MyTime != value) {
					MyTime = value;
					GlobalChange.ChangeItem(Holder.ChangeName + "Time");
				}
			}
		}
		public Layer SelectedLayer { get; set; }
		public UndoHistory Undo { get; }

		/// <summary>
		/// The main selected frame; setting it makes it the only selected frame.
		/// </summary>
		public ITimelineFrame SelectedFrame {
			get { return MySelectedFrame; }
			set {
				bool Changed = MySelectedFrame != value || Selected.Count != (value == null ? 0 : 1);
				Selected.Clear();
				if (value != null)
					Selected.Add(value);
				MySelectedFrame = value;
				if (Changed)
					ChangedSelection();
			}
		}
		public int SelectedFrameCount {
			get { return Selected.Count; }
		}

		/// <summary>
		/// Adds the frame to the selection and makes it the main one.
		/// </summary>
		public void SelectFrame(ITimelineFrame Frame) {
			if (!Selected.Contains(Frame))
				Selected.Add(Frame);
			MySelectedFrame = Frame;
			ChangedSelection();
		}
		public void DeselectFrame(ITimelineFrame Frame) {
			if (Selected.Remove(Frame)) {
				if (MySelectedFrame == Frame)
					MySelectedFrame = Selected.Count > 0 ? Selected[Selected.Count - 1] : null;
				ChangedSelection();
			}
		}
		public bool HasSelectedFrame(ITimelineFrame Frame) {
			return Selected.Contains(Frame);
		}
		/// <summary>
		/// The selected frames; with Unlocked true, frames on locked layers are left out.
		/// </summary>
		public ITimelineFrame[] GetSelectedFrames(bool Unlocked) {
			List<ITimelineFrame> Frames = new List<ITimelineFrame>();
			foreach (ITimelineFrame Frame in Selected)
				if (!Unlocked || !Frame.Locked)
					Frames.Add(Frame);
			return Frames.ToArray();
		}
		/// <summary>
		/// The selected frames as XML, for the clipboard.
		/// </summary>
		public string GetSelectedXml() {
			return MovieXml.FramesToXml(Selected);
		}

		void ChangedSelection() {
			GlobalChange.ChangeItem(Holder.ChangeName + "SelectedFrame");
		}
	}
}
