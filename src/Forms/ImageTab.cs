/*
 * A tab that edits one bitmap of the library with the image tools. OnImageToolChanged tells the
 * main window that the chosen tool changed, so it can update the toolbar.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Forms {
	internal class ImageTab : MultiTabControl {
		public event VObject OnImageToolChanged;

		/// <summary>
		/// Loads NewImage, an item of NewMovie's library, into the editor.
		/// </summary>
		public void SetImage(ISceneHolder NewMovie, BitmapItem NewImage) {
			throw new NotImplementedException();
		}
	}
}
