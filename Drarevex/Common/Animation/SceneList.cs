/*
 * The ordered scenes of a movie, as the scene list dialog edits them: reordering, duplicating and
 * removing scenes, and renames that are held apart until the dialog is accepted.
 */
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class SceneList {
		public SceneList() {
			Value = new List<Scene>();
		}

		public List<Scene> Value { get; set; }

		public Scene this[int Index] {
			get { return Value[Index]; }
		}

		public int Count {
			get { return Value.Count; }
		}

		/// <summary>
		/// Adds a copy of the scene at Index after it and returns the copy.
		/// </summary>
		public Scene Duplicate(int Index) {
			throw new NotImplementedException();
		}

		public void Remove(int Index) {
			throw new NotImplementedException();
		}

		public void Move(int From, int To) {
			throw new NotImplementedException();
		}

		public void MoveUp(int Index) {
			throw new NotImplementedException();
		}

		public void MoveDown(int Index) {
			throw new NotImplementedException();
		}

		public void MoveToTop(int Index) {
			throw new NotImplementedException();
		}

		public void MoveToEnd(int Index) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The pending new name of the scene, or its name when none is pending.
		/// </summary>
		public string GetTempName(Scene Item) {
			throw new NotImplementedException();
		}

		public void SetTempName(Scene Item, string NewName) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gives the scenes their pending new names.
		/// </summary>
		public void ApplyTempNames() {
			throw new NotImplementedException();
		}
	}
}
