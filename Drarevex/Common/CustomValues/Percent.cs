/*
 * A whole-number percentage held as an object, so the property editor can tell it from a plain int
 * and offer a percent editor for it.
 */
using System;
using System.Globalization;

namespace Drarevex.Common.CustomValues {
	public class Percent {
		public Percent(int Value) {
			this.Value = Value;
		}

		public int Value { get; set; }

		public static implicit operator int(Percent Value) => Value.Value;

		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
	}
}
