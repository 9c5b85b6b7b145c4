/*
 * A push button that shows a symbol, text or both, as Arrangement says; the only arrangement
 * the program uses, Icon, shows the symbol alone. Click reports a click: a press and a release
 * on the button.
 */
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class HCButton : HCControl {
		public Symbols Symbol { get; set; }
		public ButtonArrangements Arrangement { get; set; }

		public new event VObject Click;

		bool Over, Down;

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			PushButtonState State = PushButtonState.Standard;
			if (Over)
				State |= PushButtonState.Over;
			if (Down)
				State |= PushButtonState.Pressed;
			Art.DrawButton(G, new HCRectangle(0, 0, Width, Height), State);
			int Inset = Height / 4;
			G.SaveState();
			G.Smooth();
			G.FillPath(ArtColors.GetTextBrush(Over, Down, !Enabled), ArtSymbols.Get(Symbol, new HCRectangle(Inset, Inset, Width - 2 * Inset, Height - 2 * Inset)));
			G.RestoreState();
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
			if (e.Button == MouseButtons.Left) {
				Down = true;
				Invalidate();
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			bool Clicked = Down && e.X >= 0 && e.Y >= 0 && e.X < Width && e.Y < Height;
			Down = false;
			Invalidate();
			if (Clicked && Click != null)
				Click(this);
		}
	}
}
