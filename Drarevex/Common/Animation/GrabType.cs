/*
 * The handle of a sprite that the mouse is over or drags on the stage: the body, one of the nine size
 * handles, the rotation handle, the curve radius or a curve point.
 */
namespace Drarevex.Common.Animation {

	public enum GrabType {
		None,
		Move,
		Point,
		Radius,
		RotateCheck,
		Size1,
		Size2,
		Size3,
		Size4,
		Size5,
		Size6,
		Size7,
		Size8,
		Size9
	}
}
