/*
 * Edits a list of library images (for image sequences, viewers and grids): add, remove and order
 * them. The list passed in is left alone; on OK, FinalList holds the edited list.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace DalraNia.Forms {
	internal class ImageListForm : HCForm {
		/// <summary>
		/// NewLibrary is where the images are picked from.
		/// </summary>
		public static ImageListForm Create(Library NewLibrary, ImageList NewList) {
			throw new NotImplementedException();
		}

		public ImageList FinalList { get; set; }
	}
}
