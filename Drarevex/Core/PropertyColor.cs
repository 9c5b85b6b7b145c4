/*
 * A labelled colour swatch that opens a colour picker, with a help text. The picker chooses red,
 * green and blue; the colour keeps its alpha. OnChanged reports a change made by the user, with
 * the new colour.
 */
using System.Windows.Forms;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PropertyColor : PropertyInput {
		public event VObject OnChanged;

		HCColor MyValue = new HCColor(0, 0, 0);

		public PropertyColor() {
			Selectable = true;
		}

		public HCColor Value {
			get { return MyValue; }
			set {
				MyValue = value;
				Invalidate();
			}
		}

		public override void OnRender(HCEvent e) {
			base.OnRender(e);
			HCRectangle Input = InputBounds;
			HCRectangle Box = new HCRectangle(Input.X, Art.Gap, Height * 2, Height - 2 * Art.Gap);
			// A check pattern under the swatch shows how transparent the colour is.
			e.Graphics.FillFlatRectangle(HCBrush.White, Box);
			HCBrush Grey = new HCBrush(new HCColor(204, 204, 204));
			int Square = Box.Height / 2;
			for (int X = 0; X * Square < Box.Width; X++) {
				e.Graphics.FillFlatRectangle(Grey, Box.X + X * Square, Box.Y + (X % 2) * Square, System.Math.Min(Square, Box.Width - X * Square), Box.Height - Square);
			}
			Grey.Dispose();
			HCBrush Swatch = new HCBrush(MyValue);
			e.Graphics.FillFlatRectangle(Swatch, Box);
			Swatch.Dispose();
			e.Graphics.DrawRectangle(Focused ? ArtColors.GrabPen : ArtColors.BorderPen, Box);
			Art.DrawTextInCenterLeft(e.Graphics, Tools.FromColor(MyValue), Art.TextHeight, ArtColors.TextBrush, new HCRectangle(Box.Right + Art.Gap, 0, Input.Right - Box.Right - Art.Gap, Height));
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button == MouseButtons.Left && e.X >= InputBounds.X) {
				ColorDialog Dialog = new ColorDialog();
				Dialog.FullOpen = true;
				Dialog.Color = ToColor(new HCColor(255, MyValue));
				if (Dialog.ShowDialog(FindForm()) == System.Windows.Forms.DialogResult.OK) {
					HCColor NewValue = new HCColor(MyValue.A, FromColor(Dialog.Color));
					if (NewValue != MyValue) {
						Value = NewValue;
						if (OnChanged != null) {
							OnChanged(MyValue);
						}
					}
				}
				Dialog.Dispose();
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
