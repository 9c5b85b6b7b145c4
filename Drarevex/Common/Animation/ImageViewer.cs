/*
 * A slide show of library images, each shown for WaitLength and changed with a transition
 * (fade, slide, move ...), which the viewer may also swipe.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ImageViewer : LibraryItem {
		public ImageList ImageList { get; set; }
		public ImageViewScale ImageScale { get; set; }
		public ImageViewTransition ImageTransition { get; set; }
		public ImageViewTransitionDirection TransitionDirection { get; set; }
		public bool HasDirection { get; set; }
		public double WaitLength { get; set; }
		public double TransitionLength { get; set; }
		public EasingTypes EasingType { get; set; }
		/// <summary>
		/// How much of the easing applies to the transition, in percent.
		/// </summary>
		public int EasingStrength { get; set; }
		public bool AutoPlay { get; set; }
		public bool Loop { get; set; }
		public bool AllowSwipe { get; set; }
		public BasicFillTypes FillType { get; set; }
		public HCColor Color { get; set; }
		public BorderTypes BorderType { get; set; }
		public int BorderWidth { get; set; }
		public HCColor BorderColor { get; set; }
		public int Padding { get; set; }
		public Script OnClick { get; set; }
		public Script OnChange { get; set; }
		/// <summary>
		/// The element id the HTML exporter gave the viewer last.
		/// </summary>
		public string BodyId { get; set; }

		/// <summary>
		/// Whether Other has the same fill, border and cursor, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(ImageViewer Other) {
			throw new NotImplementedException();
		}
	}
}
