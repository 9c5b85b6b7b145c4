/*
 * The colour themes of the interface.
 */
namespace Drarevex.Core.Utilities {
	public enum Interfaces {
		Default,
		Light,
		Dark,
		White,
		Color,
		Orng
	}
}
