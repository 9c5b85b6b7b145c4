/*
 * How a shape or a painted area is filled. Names that the callers use for the same fill stand for
 * one value: NoFill is None, Solid and SolidFill are SingleColor, Radial and RadialFill are
 * RadialGradient.
 */
namespace Drarevex.Common.Animation {

	public enum FillTypes {
		None,
		SingleColor,
		Gradient,
		RadialGradient,
		NoFill = None,
		Solid = SingleColor,
		SolidFill = SingleColor,
		Radial = RadialGradient,
		RadialFill = RadialGradient
	}
}
