/*
 * Keeps the editing state of each scene holder (a movie or a nested timeline): its current time,
 * selection and undo history, made on first request. Saved tells whether the open movie has
 * unsaved changes; a change of it is announced as the "Saved" item.
 */
using System.Runtime.CompilerServices;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public static class LocalChange {
		/// <summary>
		/// The states by holder; a state goes when its holder is no longer used.
		/// </summary>
		static ConditionalWeakTable<ISceneHolder, LocalState> States = new ConditionalWeakTable<ISceneHolder, LocalState>();
		static bool MySaved = true;

		/// <summary>
		/// False after any change to the open movie, true once it is saved or loaded.
		/// </summary>
		public static bool Saved {
			get { return MySaved; }
			set {
				if (MySaved != value) {
					MySaved = value;
					GlobalChange.ChangeItem("Saved");
				}
			}
		}

		/// <summary>
		/// The state of the holder, made the first time it is asked for.
		/// </summary>
		public static LocalState Get(ISceneHolder Holder) {
			return States.GetValue(Holder, NewHolder => new LocalState(new UndoHistory(NewHolder.ChangeName.ToString())) { Holder = NewHolder });
		}
	}
}
