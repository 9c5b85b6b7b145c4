/*
 * An invisible area of the stage that reacts to the mouse like a button.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class HotSpot : LibraryItem {
		public bool UseMouseOver { get; set; }
		public bool UseRelease { get; set; }
		public string Tooltip { get; set; }
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		public string CustomCursor { get; set; }
		public Script OnClick { get; set; }
		public Script OnRelease { get; set; }
		public Script OnOver { get; set; }
		public Script OnOut { get; set; }
	}
}
