/*
 * A scroll bar whose value runs from 0 to Maximum. OnValueChanged reports every change of Value.
 */
using System;

namespace Drarevex.Core {
	public class ScrollPlus : HCControl {
		public event VObject OnValueChanged;

		public int Maximum { get; set; }
		/// <summary>
		/// The step of one arrow press.
		/// </summary>
		public int SmallChange { get; set; }

		public int Value {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
	}
}
