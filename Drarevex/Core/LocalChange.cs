/*
 * Keeps the editing state of each scene holder (a movie or a nested timeline): its current time,
 * selection and undo history, made on first request. Saved tells whether the open movie has
 * unsaved changes.
 */
using System;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public static class LocalChange {
		/// <summary>
		/// False after any change to the open movie, true once it is saved or loaded.
		/// </summary>
		public static bool Saved { get; set; }

		/// <summary>
		/// The state of the holder, made the first time it is asked for.
		/// </summary>
		public static LocalState Get(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
	}
}
