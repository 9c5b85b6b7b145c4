/*
 * A one-line text input: Return and Escape raise their own events, and the input can offer a
 * button that clears it.
 */
namespace Drarevex.Core {
	public class HCTextBox : HCControl {
		public float FontSize { get; set; }

		/// <summary>
		/// True when the input shows a button that clears it.
		/// </summary>
		public bool AllowClear { get; set; }

		public new event VObject LostFocus;
		public event VObject OnEnterPressed;
		public event VObject OnEscapePressed;
	}
}
