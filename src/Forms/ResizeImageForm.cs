/*
 * Asks for a new width and height of a bitmap, in pixels, starting from its present size.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class ResizeImageForm : HCForm {
		public static ResizeImageForm Create(ISceneHolder NewMovie, HCImage NewImage) {
			throw new NotImplementedException();
		}

		public int NewImageWidth { get; set; }
		public int NewImageHeight { get; set; }
	}
}
