/*
 * A grid of library images arranged in rows or columns, each a thumbnail that can be clicked,
 * with borders that change under the mouse and when pressed.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ImageGrid : LibraryItem {
		public ImageList ImageList { get; set; }
		public GridArrangeTypes ArrangeType { get; set; }
		public ImageViewScale ImageScale { get; set; }
		public int ImageWidth { get; set; }
		public int ImageHeight { get; set; }
		public int ImageSpacing { get; set; }
		public int Padding { get; set; }
		public BasicFillTypes FillType { get; set; }
		public HCColor Color { get; set; }
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }
		public int BorderImageWidth { get; set; }
		public BorderTypes BorderImageOverType { get; set; }
		public HCColor BorderImageOverColor { get; set; }
		public BorderTypes BorderImagePressType { get; set; }
		public HCColor BorderImagePressColor { get; set; }
		public bool UseMouseOver { get; set; }
		public bool Preload { get; set; }
		public Script OnClick { get; set; }

		/// <summary>
		/// Whether Other has the same fill, border and cursor, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(ImageGrid Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other frames its images the same under the mouse.
		/// </summary>
		public bool MatchesImageOverStyle(ImageGrid Other) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether Other frames its images the same when pressed.
		/// </summary>
		public bool MatchesImagePressStyle(ImageGrid Other) {
			throw new NotImplementedException();
		}
	}
}
