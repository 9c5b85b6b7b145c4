/*
 * The fill of a boxed item: none or a solid colour.
 */
namespace Drarevex.Common.Animation {

	public enum BasicFillTypes {
		None,
		Solid
	}
}
