/*
 * How a shape or a painted area is filled.
 */
namespace Drarevex.Common.Animation {

	public enum FillTypes {
		None,
		NoFill,
		Solid,
		SolidFill,
		SingleColor,
		Gradient,
		Radial,
		RadialFill,
		RadialGradient
	}
}
