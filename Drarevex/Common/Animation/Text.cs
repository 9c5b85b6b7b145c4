/*
 * A line of text placed on the stage, in a font and colour; exported as styled text or, when
 * ConvertToImage is set, as a picture of itself.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Text : LibraryItem {
		/// <summary>
		/// Black Arial text of 20 pixels, on one line, scaling with the movie.
		/// </summary>
		public Text() {
			Font = new WebFont();
			Color = new HCColor(0, 0, 0);
			TextScale = TextScaleTypes.Full;
		}

		/// <summary>
		/// A text showing Content.
		/// </summary>
		public Text(string Content) : this() {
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
		public bool ConvertToImage { get; set; }
		/// <summary>
		/// Whether the exported picture of the text goes into the page itself instead of a file.
		/// </summary>
		[Editable(Requires = new string[] { "ConvertToImage" })]
		public bool Embed { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Text; }
		}

		public override object Value {
			get { return Content; }
		}

		/// <summary>
		/// The size of the text in its font, on one line.
		/// </summary>
		public override HCSize DefaultSize {
			get { return ItemPainter.MeasureText(Content, Font, 0); }
		}

		public override bool HasVerticalText {
			get { return !ConvertToImage; }
		}

		/// <summary>
		/// Whether Other looks the same (font, colour, scaling), so an exported page can share one style.
		/// </summary>
		public bool MatchesStyle(Text Other) {
			return Font.Matches(Other.Font) && Color == Other.Color && TextScale == Other.TextScale && AllowWrap == Other.AllowWrap;
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawText(Graphics, Content, Font, Color, Bounds, Scale, AllowWrap);
		}

		internal override void DrawPreview(HCGraphics Canvas, HCRectangle Area, Library Items) {
			DrawTextPreview(Canvas, Area, Content, Font, Color);
		}
	}
}
