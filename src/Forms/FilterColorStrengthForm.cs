/*
 * Asks for the colour and strength of an image filter, such as a tint, before it is applied.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class FilterColorStrengthForm : HCForm {
		/// <summary>
		/// FilterName names the filter; the colour starts at Color and the strength at Strength,
		/// within Min to Max.
		/// </summary>
		public static FilterColorStrengthForm Create(ISceneHolder NewMovie, String FilterName, HCColor Color, int Strength, int Min, int Max) {
			throw new NotImplementedException();
		}

		public HCColor NewColor { get; set; }
		public int NewStrength { get; set; }
	}
}
