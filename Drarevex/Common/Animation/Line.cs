/*
 * A straight line of the library, drawn with a border style, width and colour: it runs across
 * the middle of its box from side to side, and the sprite turns it.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Line : LibraryItem {
		/// <summary>
		/// A solid black line two pixels wide.
		/// </summary>
		public Line() {
			BorderType = BorderTypes.Solid;
			BorderWidth = 2;
			BorderColor = new HCColor(0, 0, 0);
		}

		[Editable]
		public BorderTypes BorderType { get; set; }
		[Editable(Min = 1, Max = 100)]
		public int BorderWidth { get; set; }
		[Editable(AllowAlpha = true)]
		public HCColor BorderColor { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Line; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(100, Math.Max(10, BorderWidth)); }
		}

		/// <summary>
		/// Whether Other has the same border, so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(Line Other) {
			return BorderType == Other.BorderType && BorderWidth == Other.BorderWidth && BorderColor == Other.BorderColor;
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			double Middle = Bounds.Y + Bounds.Height / 2.0;
			HCPen Pen = ItemPainter.CreateBorder(BorderType, Math.Max(1, BorderWidth * Scale), BorderColor);
			if (Pen == null)
				return;
			Graphics.DrawLineD(Pen, Bounds.X, Middle, Bounds.Right, Middle);
			Pen.Dispose();
		}
	}
}
