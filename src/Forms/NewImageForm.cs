/*
 * Asks for the size and colour of a new blank image. OK means make it; Help means import an
 * image file instead.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class NewImageForm : HCForm {
		public static NewImageForm Create(ISceneHolder NewMovie) {
			throw new NotImplementedException();
		}

		public int NewWidth { get; set; }
		public int NewHeight { get; set; }
		public HCColor NewColor { get; set; }
	}
}
