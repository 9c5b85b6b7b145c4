/*
 * Marks a property as shown in the property editor. Requires names boolean properties that must be
 * true, RequiresValue gives a property name and the value it must have ("!" negates), and Min, Max,
 * IsPercent and AllowAlpha shape the editor. Version is the first major version that shows it.
 */
using System;

namespace Drarevex.Common.CustomValues {
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class EditableAttribute : Attribute {
		public bool AllowAlpha { get; set; }
		public string Help { get; set; }
		public bool IsPercent { get; set; }
		public int Max { get; set; }
		public int Min { get; set; }
		public string[] Requires { get; set; }
		public string[] RequiresValue { get; set; }
		public int Version { get; set; }
	}
}
