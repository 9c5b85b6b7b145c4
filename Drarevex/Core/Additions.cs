/*
 * The mark a NestItem row draws after its text: none, a tick, or an empty space of a tick's
 * width (so ticked and unticked rows line up).
 */
namespace Drarevex.Core {
	public enum Additions {
		None,
		Tick,
		BlankSpace
	}
}
