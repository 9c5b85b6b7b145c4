/*
 * Named indexes for UndoHistory.AddItem.
 */
namespace Drarevex.Core {
	public static class UndoLevels {
		/// <summary>
		/// The first place in the parent's item list.
		/// </summary>
		public const int Items = 0;
	}
}
