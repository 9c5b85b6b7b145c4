/*
 * A guide line of a scene: a vertical or horizontal line on the stage at Value (movie pixels)
 * that sprites can snap to.
 */
namespace Drarevex.Common.Animation {

	public class Guide {
		public bool Vertical { get; set; }
		public double Value { get; set; }
	}
}
