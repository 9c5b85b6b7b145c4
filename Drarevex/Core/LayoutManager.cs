/*
 * Lays out a column of property inputs (name on the left, input on the right) in a given box,
 * skipping hidden inputs, and works out the height the column needs.
 */
using System;

namespace Drarevex.Core {
	public class LayoutManager {
		public void AddInput(HCControl Input) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Makes an empty control that adds space between two groups of inputs; it is laid out like an input.
		/// </summary>
		public HCControl CreateGap() {
			throw new NotImplementedException();
		}

		public void Arrange(HCRectangle Bounds) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The height of the inputs laid out Width pixels wide.
		/// </summary>
		public int GetHeight(int Width) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The height of a form holding the inputs laid out Width pixels wide, margins included.
		/// </summary>
		public int GetFormHeight(int Width) {
			throw new NotImplementedException();
		}
	}
}
