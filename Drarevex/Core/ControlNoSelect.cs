/*
 * A plain container control that never takes the focus itself (as an HCControl is unless it is
 * made Selectable).
 */
namespace Drarevex.Core {
	public class ControlNoSelect : HCControl {
	}
}
