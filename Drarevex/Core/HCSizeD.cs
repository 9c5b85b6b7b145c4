/*
 * A size with fractional width and height, as text measuring gives it.
 */
namespace Drarevex.Core {
	public class HCSizeD {
		public double Width { get; set; }
		public double Height { get; set; }
	}
}
