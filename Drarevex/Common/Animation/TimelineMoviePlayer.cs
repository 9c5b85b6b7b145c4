/*
 * Plays the scenes of a nested timeline in a control: 12 frames a second times the timeline's
 * speed, one scene after another, from the first again after the last when the timeline loops,
 * else stopping at the end. A click pauses or resumes it.
 */
using Drarevex.Core;
using System;
using System.Diagnostics;

namespace Drarevex.Common.Animation {

	public class TimelineMoviePlayer : HCControl {
		System.Windows.Forms.Timer Clock = new System.Windows.Forms.Timer { Interval = 20 };
		Stopwatch Watch = new Stopwatch();

		public TimelineMoviePlayer() {
			IsSolid = true;
			Clock.Tick += Clock_Tick;
		}

		public ISceneHolder Movie { get; set; }
		public bool IsPlaying { get; private set; }
		/// <summary>
		/// The frame shown, within the current scene.
		/// </summary>
		public double Time { get; private set; }

		/// <summary>
		/// Plays from StartTime of the holder's current scene.
		/// </summary>
		public void Start(int StartTime) {
			Time = StartTime;
			IsPlaying = true;
			Watch.Restart();
			Clock.Start();
		}

		public void Stop() {
			Clock.Stop();
			IsPlaying = false;
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.Clear(Movie.BackColor);
			Movie.Render(e.Graphics, new HCRectangle(0, 0, Width, Height), Time, null, false, false, false, true, null);
		}

		public override void OnMouseDown(HCMouseEvent e) {
			IsPlaying = !IsPlaying;
		}

		void Clock_Tick(object Sender, EventArgs e) {
			double Seconds = Watch.Elapsed.TotalSeconds;
			Watch.Restart();
			if (!IsPlaying)
				return;
			TimelineData Data = Movie as TimelineData;
			double Speed = Data != null && Data.ParentTimeline != null ? Data.ParentTimeline.Speed : 1;
			Time += Math.Min(1, Seconds * 12) * Speed;
			if (Time > Movie.CurrentScene.LastTime) {
				int Index = Movie.SceneList.Value.IndexOf(Movie.CurrentScene);
				bool Loop = Data == null || Data.Loop || (Data.ParentTimeline != null && Data.ParentTimeline.Loop);
				if (Index < Movie.SceneCount - 1 || Loop) {
					Movie.MoveToTime(0, Movie[(Index + 1) % Movie.SceneCount]);
					Time = 0;
				} else {
					Time = Movie.CurrentScene.LastTime;
					IsPlaying = false;
				}
			}
			Invalidate();
		}
	}
}
