/*
 * Picks the library item that a sprite shows instead of its present one. On OK, Value holds the
 * name of the chosen item.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class SwapForm : HCForm {
		/// <summary>
		/// IsSound says whether the sprite's present item is a sound; Limited is true when the sprite's
		/// holder is a limited one (its ChangeName is ISceneNames.Limited).
		/// </summary>
		public static SwapForm Create(Library NewLibrary, bool IsSound, bool Limited) {
			throw new NotImplementedException();
		}

		public String Value { get; set; }
	}
}
