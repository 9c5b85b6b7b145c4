/*
 * A block of text that wraps inside its box and may scroll.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class TextBox : LibraryItem {
		/// <summary>
		/// Black Arial text of 14 pixels, wrapping, scaling with the movie.
		/// </summary>
		public TextBox() {
			Font = new WebFont { FontSize = 14 };
			Color = new HCColor(0, 0, 0);
			TextScale = TextScaleTypes.Full;
			AllowWrap = true;
		}

		/// <summary>
		/// A text box showing Content.
		/// </summary>
		public TextBox(string Content) : this() {
			this.Content = Content;
		}

		/// <summary>
		/// The text the item shows.
		/// </summary>
		[Editable]
		public string Content { get; set; }

		[Editable]
		public WebFont Font { get; set; }
		[Editable]
		public HCColor Color { get; set; }
		[Editable]
		public TextScaleTypes TextScale { get; set; }
		[Editable]
		public bool AllowWrap { get; set; }
		[Editable]
		public bool Scroll { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.TextBox; }
		}

		public override object Value {
			get { return Content; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(200, 100); }
		}

		public override bool HasVerticalText {
			get { return true; }
		}

		/// <summary>
		/// A scrolling box keeps its scroll bar on the right side.
		/// </summary>
		public override bool AllowFlip {
			get { return !Scroll; }
		}

		/// <summary>
		/// Whether Other looks the same (font, colour, scaling, scrolling), so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(TextBox Other) {
			return Font.Matches(Other.Font) && Color == Other.Color && TextScale == Other.TextScale && AllowWrap == Other.AllowWrap && Scroll == Other.Scroll;
		}

		/// <summary>
		/// The text wrapped in the box; a scrolling box shows a scroll bar at its right.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			HCRectangle TextArea = Bounds;
			if (Scroll) {
				int Bar = Math.Max(4, (int)Math.Round(12 * Scale));
				TextArea = new HCRectangle(Bounds.X, Bounds.Y, Math.Max(0, Bounds.Width - Bar), Bounds.Height);
				HCBrush Track = new HCBrush(new HCColor(235, 235, 235));
				HCBrush Thumb = new HCBrush(new HCColor(190, 190, 190));
				Graphics.FillRectangle(Track, new HCRectangle(Bounds.Right - Bar, Bounds.Y, Bar, Bounds.Height));
				Graphics.FillRectangle(Thumb, new HCRectangle(Bounds.Right - Bar + 2, Bounds.Y + 2, Math.Max(1, Bar - 4), Math.Max(1, Bounds.Height / 3)));
				Track.Dispose();
				Thumb.Dispose();
			}
			ItemPainter.DrawText(Graphics, Content, Font, Color, TextArea, Scale, AllowWrap);
		}

		internal override void DrawPreview(HCGraphics Canvas, HCRectangle Area, Library Items) {
			DrawTextPreview(Canvas, Area, Content, Font, Color);
		}
	}
}
