/*
 * A plain container control that never takes the focus itself.
 */
namespace Drarevex.Core {
	public class ControlNoSelect : HCControl {
	}
}
