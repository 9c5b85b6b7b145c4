/*
 * A rectangle of the library: a shape filling its box.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Box : Shape {
		public override string GetEditorImage() {
			return "Rectangle";
		}
	}
}
