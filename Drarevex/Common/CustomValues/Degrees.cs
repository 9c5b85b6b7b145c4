/*
 * An angle in degrees held as an object, so the property editor can offer an angle editor for it.
 * It converts to its number wherever a double is wanted.
 */
using System;
using System.Globalization;

namespace Drarevex.Common.CustomValues {
	public class Degrees {
		public Degrees(double Value) {
			this.Value = Value;
		}

		public double Value { get; set; }

		public static implicit operator double(Degrees Value) => Value.Value;

		/// <summary>
		/// The number alone, in invariant culture, as the exported scripts write it.
		/// </summary>
		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
	}
}
