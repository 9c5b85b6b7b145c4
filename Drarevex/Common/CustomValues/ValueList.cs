/*
 * The list operations shared by the lists that a list viewer edits by index: moving an entry,
 * removing it and reversing the order.
 */
using System.Collections.Generic;

namespace Drarevex.Common.CustomValues {
	public class ValueList<T> {
		public List<T> Value { get; set; } = new List<T>();

		public int Count => Value.Count;

		public T this[int Index] => Value[Index];

		/// <summary>
		/// Takes the entry at From out and inserts it at To.
		/// </summary>
		public void Move(int From, int To) {
			T Item = Value[From];
			Value.RemoveAt(From);
			Value.Insert(To, Item);
		}

		public void MoveUp(int Index) {
			Move(Index, Index - 1);
		}

		public void MoveDown(int Index) {
			Move(Index, Index + 1);
		}

		public void MoveToTop(int Index) {
			Move(Index, 0);
		}

		public void MoveToEnd(int Index) {
			Move(Index, Value.Count - 1);
		}

		public virtual void Remove(int Index) {
			Value.RemoveAt(Index);
		}

		public void Reverse() {
			Value.Reverse();
		}
	}
}
