/*
 * Asks for the width and height at which a shape is turned into a bitmap.
 */
using System;
using Drarevex.Core;

namespace DalraNia.Forms {
	internal class ConvertToImageForm : HCForm {
		public static ConvertToImageForm Create() {
			throw new NotImplementedException();
		}

		public int NewWidth { get; set; }
		public int NewHeight { get; set; }
	}
}
