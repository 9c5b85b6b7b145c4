/*
 * An ordered list of ImageListItem values edited as one property: the list viewer reorders,
 * reverses and removes entries by index.
 */
using System;
using System.Collections.Generic;

namespace Drarevex.Common.CustomValues {
	public class ImageList {
		public List<ImageListItem> Value { get; set; } = new List<ImageListItem>();

		public int Count => Value.Count;

		public ImageListItem this[int Index] => Value[Index];

		/// <summary>
		/// Takes the entry at From out and inserts it at To.
		/// </summary>
		public void Move(int From, int To) {
			throw new NotImplementedException();
		}

		public void MoveUp(int Index) {
			throw new NotImplementedException();
		}

		public void MoveDown(int Index) {
			throw new NotImplementedException();
		}

		public void MoveToTop(int Index) {
			throw new NotImplementedException();
		}

		public void MoveToEnd(int Index) {
			throw new NotImplementedException();
		}

		public void Remove(int Index) {
			throw new NotImplementedException();
		}

		public void Reverse() {
			throw new NotImplementedException();
		}
	}
}
