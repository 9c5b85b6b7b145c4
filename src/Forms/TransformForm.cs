/*
 * Edits the position, size, rotation and other values of the selected key frame as numbers, and
 * writes each change back into that frame.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class TransformForm : HCForm {
		public static TransformForm Create(ISceneHolder NewMovie) {
			throw new NotImplementedException();
		}
	}
}
