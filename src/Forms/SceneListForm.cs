/*
 * Edits the scenes of a movie: add, remove, rename and order them, on a copy of the list. On OK,
 * SceneList holds the edited copy, which the caller puts in place of the movie's list.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class SceneListForm : HCForm {
		public static SceneListForm Create(ISceneHolder NewMovie, SceneList NewList) {
			throw new NotImplementedException();
		}

		public SceneList SceneList { get; set; }
	}
}
