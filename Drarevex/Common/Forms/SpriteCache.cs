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
			Message.Bounds = new Rectangle(Art.Gap * 2, Art.Gap * 2, 300, 60);
			Controls.Add(Message);
			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300 + Art.Gap * 4, 60 + Art.Gap * 4));
			CenterParent();
		}
	}
}
