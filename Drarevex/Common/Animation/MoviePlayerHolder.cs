/*
 * Hosts a movie player and places it according to the movie's scale setting, scrolling it when
 * it is larger than the holder. The actual-size scales keep the movie's own size, centred when it
 * is smaller than the holder and scrolled when larger; the plain fill scales stretch it over the
 * holder; every other scale fits it whole, keeping its proportions, in the middle.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class MoviePlayerHolder : HCControl {
		HCControl MyControl;
		MovieScale MyScale;
		/// <summary>
		/// How far the movie is scrolled, when it is larger than the holder.
		/// </summary>
		int OffsetX, OffsetY;

		public MoviePlayerHolder() {
			IsSolid = true;
			ClipBounds = true;
		}

		public HCControl Control {
			get { return MyControl; }
			set {
				MyControl = value;
				Controls.Add(value);
				Place();
			}
		}

		public MovieScale Scale {
			get { return MyScale; }
			set {
				MyScale = value;
				OffsetX = OffsetY = 0;
				Place();
			}
		}

		public void ScrollBy(int X, int Y) {
			ScrollTo(OffsetX + X, OffsetY + Y);
		}

		public void ScrollTo(int X, int Y) {
			OffsetX = X;
			OffsetY = Y;
			Place();
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.Clear(new HCColor(0, 0, 0));
		}

		protected override void OnResize() {
			Place();
		}

		void Place() {
			Movie Shown = MyControl is MoviePlayer ? ((MoviePlayer)MyControl).Movie : null;
			if (MyControl == null)
				return;
			if (Shown == null || Width <= 0 || Height <= 0) {
				MyControl.Bounds = new HCRectangle(0, 0, Width, Height);
				return;
			}
			string Name = MyScale.ToString();
			if (MyScale == MovieScale.None || MyScale == MovieScale.Actual || MyScale == MovieScale.ActualSize || MyScale == MovieScale.Fixed || MyScale == MovieScale.Center) {
				OffsetX = Math.Max(0, Math.Min(OffsetX, Shown.Width - Width));
				OffsetY = Math.Max(0, Math.Min(OffsetY, Shown.Height - Height));
				int X = Shown.Width < Width ? (Width - Shown.Width) / 2 : -OffsetX;
				int Y = Shown.Height < Height ? (Height - Shown.Height) / 2 : -OffsetY;
				MyControl.Bounds = new HCRectangle(X, Y, Shown.Width, Shown.Height);
			} else if (Name.StartsWith("Fill") || MyScale == MovieScale.BestFit) {
				MyControl.Bounds = new HCRectangle(0, 0, Width, Height);
			} else {
				double Ratio = Math.Min((double)Width / Shown.Width, (double)Height / Shown.Height);
				int W = (int)(Shown.Width * Ratio), H = (int)(Shown.Height * Ratio);
				MyControl.Bounds = new HCRectangle((Width - W) / 2, (Height - H) / 2, W, H);
			}
		}
	}
}
