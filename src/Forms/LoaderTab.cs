/*
 * A tab that edits the movie's loader, the screen shown while an exported movie loads, and
 * previews it on the movie's background colour. One tab serves every loader.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Forms {
	internal class LoaderTab : MultiTabControl {
		/// <summary>
		/// Fills the tab with NewLoader of NewMovie; the preview is drawn on BackColor.
		/// </summary>
		public void SetLoader(ISceneHolder NewMovie, Loader NewLoader, HCColor BackColor) {
			throw new NotImplementedException();
		}
	}
}
