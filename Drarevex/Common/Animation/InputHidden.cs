/*
 * A hidden field of a form: a value sent with the form and never shown (the stage shows where it
 * is placed while the movie is edited).
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputHidden : LibraryItem {
		public InputHidden() {
		}

		/// <summary>
		/// A hidden field holding Content.
		/// </summary>
		public InputHidden(string Content) {
			this.Content = Content;
		}

		/// <summary>
		/// The value the field sends.
		/// </summary>
		[Editable]
		public string Content { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Hidden; }
		}

		public override object Value {
			get { return Content; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(100, 24); }
		}

		public override int RotateDivision {
			get { return 360; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		internal override bool EditOnly {
			get { return true; }
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawEditArea(Graphics, Bounds, new HCColor(120, 120, 120), NameIn(Items), Content, Scale);
		}
	}
}
