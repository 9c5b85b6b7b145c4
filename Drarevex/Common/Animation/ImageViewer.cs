/*
 * A slide show of library images, each shown for WaitLength and changed with a transition
 * (fade, slide, move ...), which the viewer may also swipe.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ImageViewer : LibraryItem {
		/// <summary>
		/// No images yet, each fitted to the box on white for three seconds and faded into the
		/// next over one, playing at once and looping.
		/// </summary>
		public ImageViewer() {
			OnClick = new Script();
			OnChange = new Script();
			ImageList = new ImageList();
			ImageScale = ImageViewScale.FitCenter;
			ImageTransition = ImageViewTransition.Fade;
			TransitionDirection = ImageViewTransitionDirection.Right;
			WaitLength = 3;
			TransitionLength = 1;
			EasingType = EasingTypes.None;
			EasingStrength = 100;
			AutoPlay = true;
			Loop = true;
			FillType = BasicFillTypes.Solid;
			Color = new HCColor(255, 255, 255);
			BorderType = BorderTypes.None;
			BorderWidth = 1;
			BorderColor = new HCColor(0, 0, 0);
		}

		[Editable]
		public ImageList ImageList { get; set; }
		[Editable]
		public ImageViewScale ImageScale { get; set; }
		[Editable]
		public ImageViewTransition ImageTransition { get; set; }
		[Editable(Requires = new string[] { "HasDirection" })]
		public ImageViewTransitionDirection TransitionDirection { get; set; }
		public bool HasDirection { get; set; }
		[Editable(Min = 0, Max = 3600)]
		public double WaitLength { get; set; }
		[Editable(Min = 0, Max = 3600, RequiresValue = new string[] { "ImageTransition", "!None" })]
		public double TransitionLength { get; set; }
		[Editable(RequiresValue = new string[] { "ImageTransition", "!None" })]
		public EasingTypes EasingType { get; set; }
		/// <summary>
		/// How much of the easing applies to the transition, in percent.
		/// </summary>
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "ImageTransition", "!None", "EasingType", "!None" })]
		public int EasingStrength { get; set; }
		[Editable]
		public bool AutoPlay { get; set; }
		[Editable]
		public bool Loop { get; set; }
		[Editable]
		public bool AllowSwipe { get; set; }
		[Editable]
		public BasicFillTypes FillType { get; set; }
		[Editable(RequiresValue = new string[] { "FillType", "Solid" })]
		public HCColor Color { get; set; }
		[Editable]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 0, Max = 100, RequiresValue = new string[] { "BorderType", "!None" })]
		public int BorderWidth { get; set; }
		[Editable(RequiresValue = new string[] { "BorderType", "!None" })]
		public HCColor BorderColor { get; set; }
		[Editable(Min = 0, Max = 1000)]
		public int Padding { get; set; }
		[Editable]
		public Script OnClick { get; set; }
		[Editable]
		public Script OnChange { get; set; }
		/// <summary>
		/// The element id the HTML exporter gave the viewer last.
		/// </summary>
		public string BodyId { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.ImageViewer; }
		}

		public override object Value {
			get { return ImageList; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(320, 240); }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		public override bool ContainsImages {
			get { return true; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		public override bool HasOuterBorder {
			get { return ItemPainter.HasBorder(BorderType, BorderWidth); }
		}

		/// <summary>
		/// Whether Other has the same fill, border and cursor, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(ImageViewer Other) {
			return FillType == Other.FillType && Color == Other.Color && BorderType == Other.BorderType && BorderWidth == Other.BorderWidth
				&& BorderColor == Other.BorderColor && Padding == Other.Padding && (OnClick == null) == (Other.OnClick == null);
		}

		/// <summary>
		/// The fill, the border and, inside the padding, the image shown at Time (twelfths of a
		/// second from the start of the scene), crossing into the next one during a transition.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.PaintBox(Graphics, Bounds, FillType == BasicFillTypes.Solid, Color, BorderType, BorderWidth, BorderColor, Scale);
			HCRectangle Area = ItemPainter.Inset(Bounds, (int)Math.Round(((ItemPainter.HasBorder(BorderType, BorderWidth) ? BorderWidth : 0) + Padding) * Scale));
			if (ImageList == null || ImageList.Count == 0) {
				ItemPainter.DrawEditArea(Graphics, Area, new HCColor(120, 120, 120), NameIn(Items), null, Scale);
				return;
			}
			int Index = 0;
			double Progress = 0;
			double Transition = ImageTransition == ImageViewTransition.None ? 0 : Math.Max(0, TransitionLength);
			double Period = Math.Max(0, WaitLength) + Transition;
			if (AutoPlay && Period > 0 && ImageList.Count > 1) {
				double Seconds = Math.Max(0, Time) / 12;
				int Step = (int)Math.Floor(Seconds / Period);
				double Into = Seconds - Step * Period;
				if (!Loop && Step >= ImageList.Count - 1) {
					Step = ImageList.Count - 1;
					Into = 0;
				}
				Index = Step % ImageList.Count;
				if (Into > WaitLength && Transition > 0)
					Progress = (Into - WaitLength) / Transition;
			}
			HCImage Current = ItemPainter.FindImage(Items, ImageList[Index].Name);
			if (Progress <= 0) {
				ItemPainter.DrawImage(Graphics, Current, Area, ImageScale, Scale, 1);
				return;
			}
			HCImage Next = ItemPainter.FindImage(Items, ImageList[(Index + 1) % ImageList.Count].Name);
			Graphics.SaveState();
			Graphics.ClipRectangle(Area, GraphicsClipTypes.Intersect);
			if (ImageTransition == ImageViewTransition.Fade) {
				ItemPainter.DrawImage(Graphics, Current, Area, ImageScale, Scale, 1 - Progress);
				ItemPainter.DrawImage(Graphics, Next, Area, ImageScale, Scale, Progress);
			} else {
				// The slides and moves: the next image comes in from the right (from below for
				// the upward ones), pushing the current one out.
				bool Up = ImageTransition == ImageViewTransition.SlideUp || ImageTransition == ImageViewTransition.SlideUpApart;
				int DX = Up ? 0 : (int)Math.Round(Area.Width * Progress);
				int DY = Up ? (int)Math.Round(Area.Height * Progress) : 0;
				ItemPainter.DrawImage(Graphics, Current, new HCRectangle(Area.X - DX, Area.Y - DY, Area.Width, Area.Height), ImageScale, Scale, 1);
				ItemPainter.DrawImage(Graphics, Next, new HCRectangle(Area.X - DX + (Up ? 0 : Area.Width), Area.Y - DY + (Up ? Area.Height : 0), Area.Width, Area.Height), ImageScale, Scale, 1);
			}
			Graphics.RestoreState();
		}
	}
}
