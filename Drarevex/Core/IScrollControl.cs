/*
 * A control that sizes itself to the scroll host it sits in: the host passes its visible size,
 * and the control fits its width to it and sets its own height.
 */
namespace Drarevex.Core {
	public interface IScrollControl {
		void Refresh(int NewParentWidth, int NewParentHeight);
	}
}
