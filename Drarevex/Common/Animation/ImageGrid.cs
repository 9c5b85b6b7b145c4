/*
 * A grid of library images arranged in rows or columns, each a thumbnail that can be clicked,
 * with borders that change under the mouse and when pressed.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ImageGrid : LibraryItem {
		/// <summary>
		/// No images yet, as 64 pixel thumbnails 8 pixels apart in rows from the left, on white
		/// with a grey border; a thumbnail gets a blue frame under the mouse.
		/// </summary>
		public ImageGrid() {
			OnClick = new Script();
			ImageList = new ImageList();
			ArrangeType = GridArrangeTypes.LeftToRight;
			ImageScale = ImageViewScale.FitCenter;
			ImageWidth = 64;
			ImageHeight = 64;
			ImageSpacing = 8;
			Padding = 8;
			FillType = BasicFillTypes.Solid;
			Color = new HCColor(255, 255, 255);
			BorderType = BorderTypes.Solid;
			BorderWidth = 1;
			BorderColor = new HCColor(169, 169, 169);
			BorderImageWidth = 2;
			BorderImageOverType = BorderTypes.Solid;
			BorderImageOverColor = new HCColor(51, 153, 255);
			BorderImagePressType = BorderTypes.Solid;
			BorderImagePressColor = new HCColor(0, 90, 180);
			UseMouseOver = true;
		}

		[Editable]
		public ImageList ImageList { get; set; }
		[Editable]
		public GridArrangeTypes ArrangeType { get; set; }
		[Editable]
		public ImageViewScale ImageScale { get; set; }
		[Editable(Min = 1, Max = 10000)]
		public int ImageWidth { get; set; }
		[Editable(Min = 1, Max = 10000)]
		public int ImageHeight { get; set; }
		[Editable(Min = 0, Max = 1000)]
		public int ImageSpacing { get; set; }
		[Editable(Min = 0, Max = 1000)]
		public int Padding { get; set; }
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
		[Editable(Min = 0, Max = 100)]
		public int BorderImageWidth { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public BorderTypes BorderImageOverType { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" }, RequiresValue = new string[] { "BorderImageOverType", "!None" })]
		public HCColor BorderImageOverColor { get; set; }
		[Editable]
		public BorderTypes BorderImagePressType { get; set; }
		[Editable(RequiresValue = new string[] { "BorderImagePressType", "!None" })]
		public HCColor BorderImagePressColor { get; set; }
		[Editable]
		public bool UseMouseOver { get; set; }
		[Editable]
		public bool Preload { get; set; }
		[Editable]
		public Script OnClick { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.ImageGrid; }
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

		/// <summary>
		/// A scrolling grid keeps its scroll bar upright.
		/// </summary>
		public override int RotateDivision {
			get { return 90; }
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
		public bool MatchesStyle(ImageGrid Other) {
			return FillType == Other.FillType && Color == Other.Color && BorderType == Other.BorderType && BorderWidth == Other.BorderWidth
				&& BorderColor == Other.BorderColor && Padding == Other.Padding && (OnClick == null) == (Other.OnClick == null);
		}

		/// <summary>
		/// Whether Other frames its images the same under the mouse.
		/// </summary>
		public bool MatchesImageOverStyle(ImageGrid Other) {
			return UseMouseOver == Other.UseMouseOver && BorderImageWidth == Other.BorderImageWidth && BorderImageOverType == Other.BorderImageOverType && BorderImageOverColor == Other.BorderImageOverColor;
		}

		/// <summary>
		/// Whether Other frames its images the same when pressed.
		/// </summary>
		public bool MatchesImagePressStyle(ImageGrid Other) {
			return BorderImageWidth == Other.BorderImageWidth && BorderImagePressType == Other.BorderImagePressType && BorderImagePressColor == Other.BorderImagePressColor;
		}

		/// <summary>
		/// The fill, the border and the thumbnails inside the padding: in rows from the left (or
		/// centred), in one row for a grid scrolling sideways, in one column for one scrolling down.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.PaintBox(Graphics, Bounds, FillType == BasicFillTypes.Solid, Color, BorderType, BorderWidth, BorderColor, Scale);
			HCRectangle Area = ItemPainter.Inset(Bounds, (int)Math.Round(((ItemPainter.HasBorder(BorderType, BorderWidth) ? BorderWidth : 0) + Padding) * Scale));
			if (ImageList == null || ImageList.Count == 0) {
				ItemPainter.DrawEditArea(Graphics, Area, new HCColor(120, 120, 120), NameIn(Items), null, Scale);
				return;
			}
			double W = ImageWidth * Scale, H = ImageHeight * Scale, Gap = ImageSpacing * Scale;
			int PerRow = ArrangeType == GridArrangeTypes.ScrollHorizontal ? ImageList.Count : ArrangeType == GridArrangeTypes.ScrollVertical ? 1 : Math.Max(1, (int)Math.Floor((Area.Width + Gap) / (W + Gap)));
			Graphics.SaveState();
			Graphics.ClipRectangle(Area, GraphicsClipTypes.Intersect);
			for (int i = 0; i < ImageList.Count; i++) {
				int Row = i / PerRow, Column = i % PerRow;
				double Left = Area.X;
				if (ArrangeType == GridArrangeTypes.Centered) {
					int InRow = Math.Min(PerRow, ImageList.Count - Row * PerRow);
					Left += (Area.Width - (InRow * W + (InRow - 1) * Gap)) / 2;
				}
				HCRectangle Cell = new HCRectangle((int)Math.Round(Left + Column * (W + Gap)), (int)Math.Round(Area.Y + Row * (H + Gap)), (int)Math.Round(W), (int)Math.Round(H));
				if (Cell.Y > Area.Bottom)
					break;
				ItemPainter.DrawImage(Graphics, ItemPainter.FindImage(Items, ImageList[i].Name), Cell, ImageScale, Scale, 1);
			}
			Graphics.RestoreState();
		}
	}
}
