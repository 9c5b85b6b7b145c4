/*
 * The cookies that a playing movie's scripts store, kept between plays.
 */
using System;

namespace Drarevex.Common.Animation {

	public class MovieCookies {
		public void Save() {
			throw new NotImplementedException();
		}

		public void DeleteAll() {
			throw new NotImplementedException();
		}
	}
}
