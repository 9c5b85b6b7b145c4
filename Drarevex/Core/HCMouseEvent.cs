/*
 * A mouse event: where the pointer is, in the control's coordinates, which button is involved
 * and how far the wheel turned.
 */
namespace Drarevex.Core {
	public class HCMouseEvent {
		public int X { get; set; }
		public int Y { get; set; }
		public MouseButtons Button { get; set; }

		/// <summary>
		/// Wheel movement in Windows units: 120 for one notch, positive away from the user.
		/// </summary>
		public int Delta { get; set; }

		public HCPoint Location {
			get { return new HCPoint(X, Y); }
		}
	}
}
