/*
 * A labelled slider for a value between Min and Max, shown as a percentage when IsPercent is
 * set, with a help text. Pressing on the slider and dragging sets the value. OnChanged reports a
 * change made by the user, with the new value: while dragging, or only on release when
 * NotifyOnRelease is set.
 */
using Drarevex.Core.Utilities;
using Drarevex.Common.CustomValues;

namespace Drarevex.Core {
	public class PropertyPercent : PropertyInput {
		public event VObject OnChanged;

		Percent MyValue = new Percent(0);
		bool Dragging;
		bool Moved;

		public PropertyPercent() {
			Selectable = true;
			Max = 100;
		}

		public Percent Value {
			get { return MyValue; }
			set {
				MyValue = value;
				Invalidate();
			}
		}

		public int Min { get; set; }
		public int Max { get; set; }
		public bool IsPercent { get; set; }
		public bool NotifyOnRelease { get; set; }

		/// <summary>
		/// The part of the input the slider runs in; the value is written after it.
		/// </summary>
		HCRectangle Track {
			get {
				HCRectangle Input = InputBounds;
				int Knob = Height / 2;
				return new HCRectangle(Input.X + Knob / 2, 0, Input.Width - Height * 2 - Knob, Height);
			}
		}

		public override void OnRender(HCEvent e) {
			base.OnRender(e);
			HCRectangle Input = InputBounds;
			HCRectangle Line = Track;
			int Knob = Height / 2;
			int Position = Line.X;
			if (Max > Min) {
				Position = Line.X + (int)((long)Line.Width * (System.Math.Min(Max, System.Math.Max(Min, MyValue.Value)) - Min) / (Max - Min));
			}
			e.Graphics.Smooth();
			e.Graphics.FillFlatRectangle(ArtColors.InputBrush, Line.X, Height / 2 - 2, Line.Width, 4);
			e.Graphics.FillFlatRectangle(ArtColors.HighlightBrush, Line.X, Height / 2 - 2, Position - Line.X, 4);
			HCRectangle KnobBox = new HCRectangle(Position - Knob / 2, (Height - Knob) / 2, Knob, Knob);
			e.Graphics.FillEllipse(Dragging || Focused ? ArtColors.HighlightBrush : ArtColors.InputBrush, KnobBox);
			e.Graphics.DrawEllipse(ArtColors.BorderPen, KnobBox.X, KnobBox.Y, KnobBox.Width, KnobBox.Height);
			string Text = MyValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + (IsPercent ? "%" : "");
			Art.DrawTextInCenterLeft(e.Graphics, Text, Art.TextHeight, ArtColors.TextBrush, new HCRectangle(Input.Right - Height * 2, 0, Height * 2, Height));
		}

		/// <summary>
		/// Moves the value to the one under X.
		/// </summary>
		void SetFromX(int X) {
			HCRectangle Line = Track;
			int NewValue = Min;
			if (Line.Width > 0) {
				NewValue = Min + (int)System.Math.Round((double)(X - Line.X) * (Max - Min) / Line.Width);
			}
			NewValue = System.Math.Max(Min, System.Math.Min(Max, NewValue));
			if (NewValue != MyValue.Value) {
				Value = new Percent(NewValue);
				Moved = true;
				if (!NotifyOnRelease && OnChanged != null) {
					OnChanged(MyValue);
				}
			}
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button == MouseButtons.Left && e.X >= InputBounds.X) {
				Dragging = true;
				Moved = false;
				SetFromX(e.X);
			}
		}

		public override void OnMouseMove(HCMouseEvent e) {
			if (Dragging) {
				SetFromX(e.X);
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			if (Dragging) {
				Dragging = false;
				Invalidate();
				if (NotifyOnRelease && Moved && OnChanged != null) {
					OnChanged(MyValue);
				}
			}
		}

		protected override void OnGotFocus() {
			Invalidate();
		}

		protected override void OnLostFocus() {
			Invalidate();
		}
	}
}
