/*
 * Shows an embedded sound of the library and lets the user play it.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class SoundForm : HCForm {
		public static SoundForm Create(SoundItem NewSound) {
			throw new NotImplementedException();
		}
	}
}
