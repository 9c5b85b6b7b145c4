/*
 * The About dialog: names the program and its version and shows the licence state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Common.Forms {
	public class SpriteCache : HCForm {
		/// <summary>
		/// Builds the dialog; Modal says it is shown with ShowDialog.
		/// </summary>
		public static SpriteCache Create(bool Modal) {
			return new SpriteCache();
		}

		SpriteCache() : base(false, false) {
			Text = Lang.Get("About");
			Label Message = new Label();
			Message.Text = SoftwareSettings.FullSoftwareName + "\n" + Lang.Get("Version") + " " + Tools.Version
				+ "\n" + (Keyboard.F5 ? "" : Lang.Get("FreeVersion"));
			Controls.Add(Message);
			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(380, 60));
			// The text goes below the dialog header that the program draws.
			HCRectangle Inner = InnerBounds;
			Message.Bounds = new Rectangle(Inner.Left, Inner.Top, Inner.Width, Inner.Height);
			CenterParent();
		}
	}
}
