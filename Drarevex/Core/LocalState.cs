/*
 * The editing state of one scene holder, kept by LocalChange: the current time, the selected layer,
 * the selected frames (SelectedFrame is the main one) and the undo history. A change of the time
 * or of the selection is announced as the item "<holder kind>Time" or "<holder kind>SelectedFrame"
 * ("MovieTime", "TimelineSelectedFrame" ...), the kind being the holder's ChangeName.
 */
using System.Collections.Generic;
using System.Linq;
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

		/// <summary>
		/// Pastes frames that GetSelectedXml wrote, with undo, so that the earliest lands at the
		/// current time and the others keep their distance to it: frame scripts join the current
		/// scene, key frames join Target, or with no Target a new sprite on TargetLayer for each
		/// item they show (with neither they are left out). A pasted frame takes the place of one
		/// at the same time. The pasted frames become the selection.
		/// </summary>
		public void PasteXml(string Xml, Layer TargetLayer, Sprite Target) {
			List<ITimelineFrame> Frames = MovieXml.FramesFromXml(Xml);
			if (Frames.Count == 0)
				return;
			int Shift = MyTime - Frames.Min(Item => Item.Time);
			Scene Current = Holder.CurrentScene;
			List<ITimelineFrame> Pasted = new List<ITimelineFrame>();
			List<Sprite> NewSprites = new List<Sprite>();
			foreach (ITimelineFrame Item in Frames) {
				Item.Time += Shift;
				if (Item is ScriptFrame) {
					ScriptFrame Script = (ScriptFrame)Item;
					Script.ParentScene = Current;
					for (int i = Current.Scripts.Count - 1; i >= 0; i--)
						if (Current.Scripts[i].Time == Item.Time) {
							Undo.RemoveItem(Current.Scripts, i, Current.Scripts[i]);
							Current.Scripts.Remove(Current.Scripts[i]);
						}
					Current.Scripts.Add(Script);
					Undo.AddItem(Current.Scripts, 0, Script);
				} else if (Target != null) {
					Frame Key = (Frame)Item;
					for (int i = Target.Count - 1; i >= 0; i--)
						if (Target[i].Time == Key.Time) {
							Undo.RemoveItem(Target, i, Target[i]);
							Target.RemoveFrame(Target[i]);
						}
					Target.AddFrame(Key);
					Target.Sort();
					Undo.AddItem(Target, 0, Key);
				} else if (TargetLayer != null) {
					if (!NewSprites.Contains(Item.Parent))
						NewSprites.Add(Item.Parent);
				} else
					continue;
				Pasted.Add(Item);
			}
			foreach (Sprite Placed in NewSprites) {
				Placed.ParentItem = TargetLayer;
				Placed.Sort();
				TargetLayer.AddSprite(0, Placed);
				Undo.AddItem(TargetLayer, 0, Placed);
			}
			LocalChange.Saved = false;
			SelectedFrame = null;
			foreach (ITimelineFrame Item in Pasted)
				SelectFrame(Item);
		}

		void ChangedSelection() {
			GlobalChange.ChangeItem(Holder.ChangeName + "SelectedFrame");
		}
	}
}
