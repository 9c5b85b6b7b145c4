/*
 * A straight line of the library, drawn with a border style, width and colour.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Line : LibraryItem {
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }

		/// <summary>
		/// Whether Other has the same border, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(Line Other) {
			throw new NotImplementedException();
		}
	}
}
