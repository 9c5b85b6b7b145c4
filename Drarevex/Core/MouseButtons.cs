/*
 * The button of a mouse event. It holds the Windows Forms button value, so it compares with
 * that enum, with the constants here and in HCMouseButtons, MouseButton and MouseKeys, and with
 * the plain number.
 */
namespace Drarevex.Core {
	public struct MouseButtons {
		public const int Left = 0x100000;
		public const int Right = 0x200000;

		int Value;

		public MouseButtons(int NewValue) {
			Value = NewValue;
		}

		public static implicit operator int(MouseButtons Button) {
			return Button.Value;
		}

		public static implicit operator System.Windows.Forms.MouseButtons(MouseButtons Button) {
			return (System.Windows.Forms.MouseButtons)Button.Value;
		}
	}
}
