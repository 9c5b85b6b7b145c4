/*
 * How a file that can only be linked goes with an exported page.
 */
namespace Drarevex.Common.Animation {

	public enum LinkOnlyFileTypes {
		External,
		Yes
	}
}
