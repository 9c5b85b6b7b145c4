/*
 * Plays a nested timeline on its own in a modal window, the way Player plays the whole movie.
 * The window is the timeline's stage size, shrunk to the screen keeping its proportions.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class TimelinePlayer : HCForm {
		private TimelineMoviePlayer MyPlayer = new TimelineMoviePlayer();
		private int StartTime;

		private TimelinePlayer(ISceneHolder NewMovie, int StartTime)
			: base(true, false) {
			this.Rendering = false;
			this.Icon = ImageManager.GetIconFromImage("Play");
			this.Text = Drarevex.Core.Languages.Lang.Get("Player");
			this.CenterParent();
			this.StartTime = StartTime;
			this.MyPlayer.Movie = NewMovie;
			this.Controls.Add(this.MyPlayer);
			HCRectangle WorkingArea = Drarevex.Core.SystemInformation.GetWorkingArea(this);
			double Scale = Math.Min(1, Math.Min((double)(WorkingArea.Width - 25) / NewMovie.Width, (double)(WorkingArea.Height - 50) / NewMovie.Height));
			this.SetInnerSize(new HCSize((int)(NewMovie.Width * Scale), (int)(NewMovie.Height * Scale)));
			this.Rendering = true;
		}

		/// <summary>
		/// Plays NewMovie, the timeline's scenes, from StartTime in a modal window over Parent.
		/// </summary>
		public static void Show(HCForm Parent, ISceneHolder NewMovie, int StartTime) {
			using (TimelinePlayer Window = new TimelinePlayer(NewMovie, StartTime)) {
				Window.ShowDialog(Parent);
			}
		}

		protected override void OnShown(EventArgs e) {
			this.MyPlayer.Start(this.StartTime);
			base.OnShown(e);
		}

		protected override void OnResize(EventArgs e) {
			this.MyPlayer.Bounds = this.InnerBounds;
			base.OnResize(e);
		}

		public override void OnBaseClosing(HCCancelEvent e) {
			this.MyPlayer.Stop();
			base.OnBaseClosing(e);
		}
	}
}
