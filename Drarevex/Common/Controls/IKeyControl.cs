/*
 * A control that runs keyboard commands by id and says which kinds of commands it accepts.
 */
namespace Drarevex.Common.Controls {
	public interface IKeyControl {
		KeyControlTypes AllowedKeyTypes { get; }
		/// <summary>
		/// Runs the command NewId; returns true when the control handled it.
		/// </summary>
		bool RunShortcut(string NewId);
	}
}
