/*
 * The line style of a border or a pen.
 */
namespace Drarevex.Core {

	public enum BorderTypes {
		None,
		NoBorder,
		Solid,
		Dashed,
		Dotted,
		Dot,
		DashDot
	}
}
