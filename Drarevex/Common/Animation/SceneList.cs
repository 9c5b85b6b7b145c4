/*
 * The ordered scenes of a movie, as the scene list dialog edits them: reordering, duplicating and
 * removing scenes, and renames that are held apart until the dialog is accepted.
 */
using System.Collections.Generic;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.Animation {

	public class SceneList : ValueList<Scene> {
		/// <summary>
		/// Pending new names by scene.
		/// </summary>
		Dictionary<Scene, string> TempNames = new Dictionary<Scene, string>();

		/// <summary>
		/// Adds a copy of the scene at Index after it and returns the copy. The copy is named after
		/// the scene (less a number it ends with) with the lowest number from 2 that no scene has:
		/// "Intro" gives "Intro 2", "Scene 1" gives "Scene 2".
		/// </summary>
		public Scene Duplicate(int Index) {
			Scene Copy = Value[Index].Duplicate();
			string Base = GetTempName(Value[Index]).TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').TrimEnd();
			for (int Number = 2; ; Number++) {
				string Name = Base + " " + Number;
				if (!Value.Exists(Item => GetTempName(Item) == Name)) {
					Copy.Name = Name;
					break;
				}
			}
			Value.Insert(Index + 1, Copy);
			return Copy;
		}

		public override void Remove(int Index) {
			TempNames.Remove(Value[Index]);
			Value.RemoveAt(Index);
		}

		/// <summary>
		/// The pending new name of the scene, or its name when none is pending.
		/// </summary>
		public string GetTempName(Scene Item) {
			string Name;
			return TempNames.TryGetValue(Item, out Name) ? Name : Item.Name;
		}

		public void SetTempName(Scene Item, string NewName) {
			TempNames[Item] = NewName;
		}

		/// <summary>
		/// Gives the scenes their pending new names.
		/// </summary>
		public void ApplyTempNames() {
			foreach (KeyValuePair<Scene, string> Pair in TempNames)
				Pair.Key.Name = Pair.Value;
			TempNames.Clear();
		}
	}
}
