/*
 * The frame scripts of a scene, kept in time order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Drarevex.Common.Animation {

	public class FrameScripts {
		List<ScriptFrame> Items = new List<ScriptFrame>();

		/// <summary>
		/// The script at Index in time order (times may have changed since they were added).
		/// </summary>
		public ScriptFrame this[int Index] {
			get {
				for (int i = 1; i < Items.Count; i++)
					if (Items[i].Time < Items[i - 1].Time) {
						Items = Items.OrderBy(Item => Item.Time).ToList();
						break;
					}
				return Items[Index];
			}
		}

		public int Count {
			get { return Items.Count; }
		}

		/// <summary>
		/// The earliest script, or null when there is none.
		/// </summary>
		public ScriptFrame GetFirstScript() {
			ScriptFrame First = null;
			foreach (ScriptFrame Item in Items)
				if (First == null || Item.Time < First.Time)
					First = Item;
			return First;
		}

		/// <summary>
		/// Adds the script in time order (after the scripts of the same time).
		/// </summary>
		public void Add(ScriptFrame Item) {
			int Index = Items.FindIndex(Other => Other.Time > Item.Time);
			Items.Insert(Index < 0 ? Items.Count : Index, Item);
		}

		public void Remove(ScriptFrame Item) {
			Items.Remove(Item);
		}
	}
}
