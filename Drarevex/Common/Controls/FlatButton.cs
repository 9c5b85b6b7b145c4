/*
 * A small borderless button that shows a symbol, used for the menu buttons on timeline rows.
 * Click reports a press and release on it; Drag reports that the mouse moved more than three
 * pixels with the button held down on it, so the owner can start dragging (no Click follows).
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Utilities;

namespace Drarevex.Common.Controls {
	public class FlatButton : HCControl {
		public new event VObject Click;
		public event VObject Drag;

		public Symbols Symbol { get; set; }

		bool Over, Down;
		HCPoint PressPoint;

		public FlatButton() {
			Selectable = false;
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			if (Over || Down)
				G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(Down ? 170 : 215), new HCRectangle(0, 0, Width, Height));
			int Inset = Math.Min(Width, Height) / 5;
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
				PressPoint = e.Location;
				Invalidate();
			}
		}

		public override void OnMouseMove(HCMouseEvent e) {
			if (Down && (Math.Abs(e.X - PressPoint.X) > 3 || Math.Abs(e.Y - PressPoint.Y) > 3)) {
				Down = false;
				Invalidate();
				if (Drag != null)
					Drag(this);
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
