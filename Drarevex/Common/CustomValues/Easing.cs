/*
 * A signed amount (an easing, a taper or a gradient centre offset) held as an object, so the
 * property editor can offer a slider for it.
 */
using System;
using System.Globalization;

namespace Drarevex.Common.CustomValues {
	public class Easing {
		public Easing(double Value) {
			this.Value = Value;
		}

		public double Value { get; set; }

		public static implicit operator double(Easing Value) => Value.Value;

		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
	}
}
