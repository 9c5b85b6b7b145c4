/*
 * A web page shown inside the movie in a frame; the stage shows a white box with its name and
 * address.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class Page : LibraryItem {
		/// <summary>
		/// A page with scroll bars, loaded when first shown.
		/// </summary>
		public Page() {
			Url = "http://";
			ShowScrollbars = true;
		}

		[Editable]
		public string Url { get; set; }
		/// <summary>
		/// Whether the page loads with the movie instead of when first shown.
		/// </summary>
		[Editable]
		public bool Preload { get; set; }
		[Editable]
		public bool ShowScrollbars { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.Page; }
		}

		public override object Value {
			get { return Url; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(400, 300); }
		}

		public override int RotateDivision {
			get { return 360; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		public override bool HasWebPage {
			get { return true; }
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawPlaceholder(Graphics, Bounds, new HCColor(255, 255, 255), new HCColor(90, 90, 90), NameIn(Items), Url, Scale);
		}
	}
}
