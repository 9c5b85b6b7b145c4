/*
 * Asks for the quality, from 1 to 100, at which a vector drawing is imported or simplified;
 * lower quality keeps fewer points.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class ImportQualityForm : HCForm {
		public static ImportQualityForm Create(ISceneHolder NewMovie) {
			throw new NotImplementedException();
		}

		public int NewQuality { get; set; }
	}
}
