/*
 * The About dialog: names the program and its version and shows the licence state.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.Forms {
	public class SpriteCache : HCForm {
		/// <summary>
		/// Builds the dialog; Modal says it is shown with ShowDialog.
		/// </summary>
		public static SpriteCache Create(bool Modal) {
			throw new NotImplementedException();
		}
	}
}
