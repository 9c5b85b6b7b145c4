/*
 * The editing state of one scene holder, kept by LocalChange: the current time, the selected layer,
 * the selected frames (SelectedFrame is the main one) and the undo history.
 */
using System;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public class LocalState {
		public LocalState(UndoHistory NewUndo) {
			Undo = NewUndo;
		}

		/// <summary>
		/// The frame number the editor shows.
		/// </summary>
		public int Time { get; set; }
		public Layer SelectedLayer { get; set; }
		public UndoHistory Undo { get; }

		/// <summary>
		/// The main selected frame; setting it makes it the only selected frame.
		/// </summary>
		public ITimelineFrame SelectedFrame {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		public int SelectedFrameCount {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Adds the frame to the selection.
		/// </summary>
		public void SelectFrame(ITimelineFrame Frame) {
			throw new NotImplementedException();
		}
		public void DeselectFrame(ITimelineFrame Frame) {
			throw new NotImplementedException();
		}
		public bool HasSelectedFrame(ITimelineFrame Frame) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The selected frames; with Unlocked true, frames on locked layers are left out.
		/// </summary>
		public ITimelineFrame[] GetSelectedFrames(bool Unlocked) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The selected frames as XML, for the clipboard.
		/// </summary>
		public string GetSelectedXml() {
			throw new NotImplementedException();
		}
	}
}
