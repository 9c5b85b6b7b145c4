/*
 * An object carried together with its name, as drag and drop data between lists. Spare carries the
 * row the drag started from.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public class NamedObject {
		public NamedObject(string Name, object Object) {
			this.Name = Name;
			this.Object = Object;
		}

		public string Name { get; set; }
		public object Object { get; set; }
		public object Spare { get; set; }
	}
}
