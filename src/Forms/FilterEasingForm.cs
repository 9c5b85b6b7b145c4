/*
 * Asks for the amount of an image filter that runs from a negative to a positive value, such as a
 * tilt angle, before the filter is applied.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class FilterEasingForm : HCForm {
		/// <summary>
		/// FilterName names the filter; the amount starts at Strength and stays within Min to Max.
		/// </summary>
		public static FilterEasingForm Create(ISceneHolder NewMovie, String FilterName, int Strength, int Min, int Max) {
			throw new NotImplementedException();
		}

		public int NewStrength { get; set; }
	}
}
