/*
 * Fixed limits shared by the editors.
 */
namespace Drarevex.Common {
	public static class CommonSettings {
		/// <summary>
		/// The last frame a timeline can hold: one hour at 12 frames a second.
		/// </summary>
		public const int TimeLineMaxFrame = 43200;
	}
}
