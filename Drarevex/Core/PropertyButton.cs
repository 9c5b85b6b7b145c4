/*
 * A labelled button for a property that is edited elsewhere (a script, a list, a linked object):
 * the property editor shows one for such a property, and OnClick asks for the editor.
 */
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PropertyButton : PropertyInput {
		public event VObject OnClick;

		bool Over;
		bool Pressed;

		public PropertyButton() {
			Selectable = true;
		}

		/// <summary>
		/// The text on the button.
		/// </summary>
		public new LangText Text { get; set; }

		public override void OnRender(HCEvent e) {
			base.OnRender(e);
			HCRectangle Input = InputBounds;
			HCRectangle Box = new HCRectangle(Input.X, 1, Input.Width - 1, Height - 2);
			PushButtonState State = PushButtonState.Standard;
			if (Over) {
				State |= PushButtonState.Over;
			}
			if (Pressed) {
				State |= PushButtonState.Pressed;
			}
			if (Focused) {
				State |= PushButtonState.Focused;
			}
			Art.DrawButton(e.Graphics, Box, State);
			if (Text != null) {
				Art.DrawTextInCenter(e.Graphics, Text.Text, Art.TextHeight, ArtColors.GetTextBrush(Over, Pressed, false), Box);
			}
		}

		public override void OnMouseEnter() {
			Over = true;
			Invalidate();
		}

		public override void OnMouseLeave() {
			Over = false;
			Invalidate();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button == MouseButtons.Left && e.X >= InputBounds.X) {
				Pressed = true;
				Invalidate();
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			if (Pressed) {
				Pressed = false;
				Invalidate();
				if (e.X >= InputBounds.X && e.X < Width && e.Y >= 0 && e.Y < Height && OnClick != null) {
					OnClick(this);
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
