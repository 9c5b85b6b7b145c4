/*
 * Draws the interface symbols (arrows, menu, dots ...) as paths that fill a rectangle.
 */
using System;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public static class ArtSymbols {
		public static HCPath Get(Symbols Symbol, HCRectangle Bounds) {
			throw new NotImplementedException();
		}
	}
}
