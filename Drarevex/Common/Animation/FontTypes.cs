/*
 * Where the family of a text font comes from.
 */
namespace Drarevex.Common.Animation {

	public enum FontTypes {
		GoogleFont
	}
}
