/*
 * The data of a guide being dragged from a ruler onto the stage: which way it runs and where it is.
 */
namespace Drarevex.Common.Animation {

	public class GuideDrag {
		public bool Vertical { get; set; }
		public double Value { get; set; }
	}
}
