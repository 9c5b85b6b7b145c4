/*
 * How a script or style sheet file goes with an exported page: embedded or linked.
 */
namespace Drarevex.Common.Animation {

	public enum LinkFileTypes {
		Embedded,
		Linked,
		External,
		Yes
	}
}
