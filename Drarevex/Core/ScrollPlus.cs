/*
 * A scroll bar whose value runs from 0 to Maximum. OnValueChanged reports every change of Value,
 * made by the user or by code. The bar lies down when it is wider than high and stands up
 * otherwise: an arrow button at each end moves by SmallChange, a press on the track beside the
 * thumb moves by the track's length, both repeating while held, and the thumb can be dragged.
 * With Maximum 0 or Enabled false no thumb is shown.
 */
using System;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class ScrollPlus : HCControl {
		public event VObject OnValueChanged;

		int MyMaximum;
		int MyValue;
		/// <summary>
		/// The part held down: 0 none, 1 the first arrow, 2 the last arrow, 3 the track before the
		/// thumb, 4 the track after it, 5 the thumb.
		/// </summary>
		int Held;
		/// <summary>
		/// The pointer's place along the bar, and its distance from the thumb's start when the
		/// thumb was grabbed.
		/// </summary>
		int Pointer, GrabOffset;
		System.Windows.Forms.Timer RepeatTimer = new System.Windows.Forms.Timer();

		public ScrollPlus() {
			SmallChange = 4;
			AllowWheel = true;
			RepeatTimer.Tick += RepeatTimer_Tick;
		}

		public int Maximum {
			get { return MyMaximum; }
			set {
				MyMaximum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The step of one arrow press.
		/// </summary>
		public int SmallChange { get; set; }

		/// <summary>
		/// Kept between 0 and Maximum.
		/// </summary>
		public int Value {
			get { return MyValue; }
			set {
				int NewValue = Math.Max(0, Math.Min(MyMaximum, value));
				if (NewValue != MyValue) {
					MyValue = NewValue;
					Invalidate();
					if (OnValueChanged != null)
						OnValueChanged(this);
				}
			}
		}

		bool IsVertical {
			get { return Height > Width; }
		}

		int Length {
			get { return IsVertical ? Height : Width; }
		}

		int Thickness {
			get { return IsVertical ? Width : Height; }
		}

		int TrackLength {
			get { return Math.Max(0, Length - 2 * Thickness); }
		}

		bool HasThumb {
			get { return Enabled && MyMaximum > 0 && TrackLength > 0; }
		}

		/// <summary>
		/// The thumb shows the part of the track that the view would be if the track were the
		/// whole content, but never less than the bar is thick.
		/// </summary>
		int ThumbLength {
			get { return Math.Min(TrackLength, Math.Max(Thickness, (int)((long)TrackLength * TrackLength / (TrackLength + MyMaximum)))); }
		}

		int ThumbStart {
			get { return Thickness + (int)((long)(TrackLength - ThumbLength) * MyValue / MyMaximum); }
		}

		/// <summary>
		/// The part of the bar from Start, Size long, along the bar.
		/// </summary>
		HCRectangle Part(int Start, int Size) {
			if (IsVertical)
				return new HCRectangle(0, Start, Width, Size);
			return new HCRectangle(Start, 0, Size, Height);
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(235), new HCRectangle(0, 0, Width, Height));
			DrawArrow(G, Part(0, Thickness), true);
			DrawArrow(G, Part(Length - Thickness, Thickness), false);
			if (HasThumb) {
				HCRectangle Thumb = Part(ThumbStart, ThumbLength);
				G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(Held == 5 ? 140 : 180), new HCRectangle(Thumb.X + 2, Thumb.Y + 2, Thumb.Width - 4, Thumb.Height - 4));
			}
		}

		/// <summary>
		/// An arrow button pointing to the start (First) or the end of the bar.
		/// </summary>
		void DrawArrow(HCGraphics G, HCRectangle Box, bool First) {
			if (Held == (First ? 1 : 2))
				G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(200), Box);
			double CX = Box.X + Box.Width / 2.0;
			double CY = Box.Y + Box.Height / 2.0;
			double S = Thickness / 5.0;
			double Tip = First ? -S : S;
			// Corners given along the bar (A) and across it (C).
			double[] A = { -Tip, -Tip, Tip };
			double[] C = { -2 * S, 2 * S, 0 };
			HCPath Arrow = new HCPath();
			Arrow.StartFigure();
			for (int i = 0; i < 3; i++) {
				int j = (i + 1) % 3;
				if (IsVertical)
					Arrow.AddLine(CX + C[i], CY + A[i], CX + C[j], CY + A[j]);
				else
					Arrow.AddLine(CX + A[i], CY + C[i], CX + A[j], CY + C[j]);
			}
			Arrow.CloseFigure();
			G.SaveState();
			G.Smooth();
			G.FillPath(ArtColors.GetTextBrush(false, false, !Enabled), Arrow);
			G.RestoreState();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (!Enabled || e.Button != MouseButtons.Left)
				return;
			Pointer = IsVertical ? e.Y : e.X;
			if (Pointer < Thickness)
				Held = 1;
			else if (Pointer >= Length - Thickness)
				Held = 2;
			else if (!HasThumb)
				Held = 0;
			else if (Pointer < ThumbStart)
				Held = 3;
			else if (Pointer >= ThumbStart + ThumbLength)
				Held = 4;
			else {
				Held = 5;
				GrabOffset = Pointer - ThumbStart;
			}
			if (Held >= 1 && Held <= 4) {
				Step();
				RepeatTimer.Interval = 400;
				RepeatTimer.Start();
			}
			Invalidate();
		}

		public override void OnMouseMove(HCMouseEvent e) {
			Pointer = IsVertical ? e.Y : e.X;
			if (Held == 5 && TrackLength > ThumbLength)
				Value = (int)Math.Round((double)(Pointer - GrabOffset - Thickness) * MyMaximum / (TrackLength - ThumbLength));
		}

		public override void OnMouseUp(HCMouseEvent e) {
			RepeatTimer.Stop();
			Held = 0;
			Invalidate();
		}

		/// <summary>
		/// One notch (Delta 120) moves by ten small changes, towards the start when the wheel
		/// turns away from the user.
		/// </summary>
		public override void OnMouseWheel(HCMouseEvent e) {
			Value -= (e.Delta / 12) * SmallChange;
		}

		void RepeatTimer_Tick(object sender, EventArgs e) {
			RepeatTimer.Interval = 50;
			Step();
		}

		/// <summary>
		/// Moves once for the held arrow or track; a track press stops once the thumb reaches the
		/// pointer.
		/// </summary>
		void Step() {
			switch (Held) {
				case 1:
					Value -= SmallChange;
					break;
				case 2:
					Value += SmallChange;
					break;
				case 3:
					if (HasThumb && Pointer < ThumbStart)
						Value -= TrackLength;
					break;
				case 4:
					if (HasThumb && Pointer >= ThumbStart + ThumbLength)
						Value += TrackLength;
					break;
			}
		}
	}
}
