/*
 * Asks how much to scale a drawing, as a width and a height percentage; 100 by 100 is no change.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.VectorDrawing;

namespace DalraNia.Forms {
	internal class ResizeDrawingForm : HCForm {
		public static ResizeDrawingForm Create(ISceneHolder NewMovie, DrawingData NewData) {
			throw new NotImplementedException();
		}

		public int NewImageWidth { get; set; }
		public int NewImageHeight { get; set; }
	}
}
