/*
 * A library item that is a nested timeline: a small movie of its own scenes, placed on the stage
 * like any item and played inside its sprite at its own speed. Its stage is the size of the
 * movie's, and the sprite's box shows all of it. Each sprite that plays it keeps its own state
 * (GetIdDetails), which exporters step on.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;
using System.Runtime.CompilerServices;

namespace Drarevex.Common.Animation {

	public class Timeline : LibraryItem {
		/// <summary>
		/// The state of the timeline in each sprite that plays it; a sprite gone is forgotten.
		/// </summary>
		ConditionalWeakTable<Sprite, TimelineState> States = new ConditionalWeakTable<Sprite, TimelineState>();

		public Timeline() {
		}

		public TimelineData TimelineData { get; set; }
		/// <summary>
		/// Playback speed relative to the movie; negative plays backwards.
		/// </summary>
		[Editable(Min = -100, Max = 100)]
		public double Speed { get; set; }
		public bool Loop { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Timeline; }
		}

		public override object Value {
			get { return TimelineData; }
		}

		/// <summary>
		/// The size of the movie, whose stage the timeline shares.
		/// </summary>
		public override HCSize DefaultSize {
			get { return TimelineData == null || TimelineData.ParentMovie == null ? new HCSize(100, 100) : new HCSize(TimelineData.Width, TimelineData.Height); }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		/// <summary>
		/// Where the timeline played by the sprite stands now.
		/// </summary>
		public TimelineState GetIdDetails(Sprite Owner) {
			return States.GetValue(Owner, delegate(Sprite Key) { return new TimelineState(); });
		}

		/// <summary>
		/// A timeline of its own with copies of the scenes.
		/// </summary>
		public override ILibraryItem Duplicate() {
			Timeline Copy = (Timeline)MemberwiseClone();
			Copy.States = new ConditionalWeakTable<Sprite, TimelineState>();
			if (TimelineData != null) {
				TimelineData Data = new TimelineData { ParentMovie = TimelineData.ParentMovie, ParentTimeline = Copy, AutoPlay = TimelineData.AutoPlay, Loop = TimelineData.Loop, LastFrame = TimelineData.LastFrame,
					Zoom = TimelineData.Zoom, ZoomX = TimelineData.ZoomX, ZoomY = TimelineData.ZoomY, Trace = TimelineData.Trace };
				Data.SceneList.Value.Clear();
				foreach (Scene Item in TimelineData.SceneList.Value) {
					Scene Scene = Item.Duplicate();
					Scene.Parent = Data;
					Scene.Chosen = Item.Chosen;
					Data.SceneList.Value.Add(Scene);
				}
				Copy.TimelineData = Data;
			}
			return Copy;
		}

		/// <summary>
		/// The current scene of the timeline over Bounds, at the frame it has reached when the movie
		/// is at Time (SceneRenderer.TimelineTime), without a background of its own.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			if (TimelineData == null || TimelineData.CurrentScene == null)
				return;
			TimelineData.Render(Graphics, Bounds, SceneRenderer.TimelineTime(this, Time), null, false, true, false, true, null);
		}
	}
}
