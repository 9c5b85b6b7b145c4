/*
 * A labelled check box for a yes/no setting, with a help text. A click on the control turns the
 * value over; OnChanged reports such a change made by the user, with the new value.
 */
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PropertyBoolean : PropertyInput {
		public event VObject OnChanged;

		bool MyValue;

		public PropertyBoolean() {
			Selectable = true;
		}

		public bool Value {
			get { return MyValue; }
			set {
				MyValue = value;
				Invalidate();
			}
		}

		public override void OnRender(HCEvent e) {
			base.OnRender(e);
			HCRectangle Input = InputBounds;
			int Size = Height - 2 * Art.Gap;
			HCRectangle Box = new HCRectangle(Input.X, (Height - Size) / 2, Size, Size);
			e.Graphics.FillFlatRectangle(ArtColors.InputBrush, Box);
			e.Graphics.DrawRectangle(Focused ? ArtColors.GrabPen : ArtColors.BorderPen, Box);
			if (MyValue) {
				HCPen Tick = new HCPen(ArtColors.InputTextBrush.Color, 2);
				e.Graphics.Smooth();
				e.Graphics.DrawLine(Tick, Box.X + Size / 5, Box.Y + Size / 2, Box.X + Size * 2 / 5, Box.Y + Size * 3 / 4);
				e.Graphics.DrawLine(Tick, Box.X + Size * 2 / 5, Box.Y + Size * 3 / 4, Box.X + Size * 4 / 5, Box.Y + Size / 4);
				Tick.Dispose();
			}
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button == MouseButtons.Left) {
				Value = !MyValue;
				if (OnChanged != null) {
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
