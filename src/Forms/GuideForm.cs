/*
 * Edits the guide settings of a movie (show, lock and snap to guides) and writes each change
 * straight back into the movie.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class GuideForm : HCForm {
		public static GuideForm Create(ISceneHolder NewMovie) {
			throw new NotImplementedException();
		}
	}
}
