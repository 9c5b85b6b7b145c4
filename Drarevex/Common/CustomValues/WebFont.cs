/*
 * A font chosen for a text item, which may be a web font; GetFontName gives the family name to
 * show and search.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public class WebFont {
		public string GetFontName() {
			throw new NotImplementedException();
		}
	}
}
