/*
 * Asks for the strength of an image filter, within a range, before the filter is applied.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class FilterStrengthForm : HCForm {
		/// <summary>
		/// FilterName names the filter (it titles the dialog); the strength starts at Strength and
		/// stays within Min to Max.
		/// </summary>
		public static FilterStrengthForm Create(ISceneHolder NewMovie, String FilterName, int Strength, int Min, int Max) {
			throw new NotImplementedException();
		}

		public int NewStrength { get; set; }
	}
}
