/*
 * A YouTube video shown in the movie by its id; the stage shows a dark box with its name and a
 * play sign.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class YouTube : LibraryItem {
		/// <summary>
		/// A video with controls, waiting to be started.
		/// </summary>
		public YouTube() {
			ShowControls = true;
		}

		[Editable]
		public string VideoId { get; set; }
		[Editable]
		public bool AutoPlay { get; set; }
		[Editable]
		public bool Loop { get; set; }
		[Editable]
		public bool ShowControls { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.YouTube; }
		}

		public override object Value {
			get { return VideoId; }
		}

		/// <summary>
		/// The size of YouTube's embedded player.
		/// </summary>
		public override HCSize DefaultSize {
			get { return new HCSize(560, 315); }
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
			ItemPainter.DrawPlaceholder(Graphics, Bounds, new HCColor(32, 32, 32), new HCColor(220, 220, 220), NameIn(Items), VideoId, Scale);
			Video.DrawPlaySign(Graphics, new HCRectangle(Bounds.X, Bounds.Y + Bounds.Height / 2, Bounds.Width, Bounds.Height / 2), new HCColor(230, 33, 23));
		}
	}
}
