/*
 * Where a nested timeline played by one sprite stands: the frame it has reached.
 */
namespace Drarevex.Common.Animation {

	public class TimelineState {
		public double Frame { get; set; }
	}
}
