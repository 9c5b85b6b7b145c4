/*
 * Edits the grid settings of a movie (show, snap, size and colour) and writes each change
 * straight back into the movie.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class MovieGridForm : HCForm {
		public static MovieGridForm Create(ISceneHolder NewMovie) {
			throw new NotImplementedException();
		}
	}
}
