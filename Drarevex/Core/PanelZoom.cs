/*
 * The zoom label on an EditPanel's title bar; a click on it opens the zoom choices, the menu
 * the panel gives it.
 */
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PanelZoom : HCControl {
		LangText MyText;
		bool Over;

		/// <summary>
		/// The zoom shown, for example "100%".
		/// </summary>
		public new LangText Text {
			get { return MyText; }
			set {
				MyText = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The zoom choices opened by a click.
		/// </summary>
		internal PopupMenu Menu { get; set; }

		public override void OnRender(HCEvent e) {
			HCRectangle Box = new HCRectangle(0, 0, Width, Height);
			if (Over)
				Art.DrawButton(e.Graphics, Box, PushButtonState.Standard | PushButtonState.Over);
			if (MyText != null)
				Art.DrawTextInCenter(e.Graphics, MyText.Text, Art.TextHeight, ArtColors.GetTextBrush(Over, false, false), Box);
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
			if (e.Button == MouseButtons.Left)
				Controls.HostForm.ShowPopup(Menu, this, new HCPoint(0, Height));
		}
	}
}
