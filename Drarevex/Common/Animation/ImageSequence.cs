/*
 * A list of library images played one after the other like a flip book.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class ImageSequence : LibraryItem {
		/// <summary>
		/// No images yet, fitted to the box, twelve a second, playing at once and looping.
		/// </summary>
		public ImageSequence() {
			ImageList = new ImageList();
			ImageScale = ImageViewScale.FitCenter;
			Speed = 12;
			AutoPlay = true;
			Loop = true;
		}

		[Editable]
		public ImageList ImageList { get; set; }
		[Editable]
		public ImageViewScale ImageScale { get; set; }
		/// <summary>
		/// Images shown per second.
		/// </summary>
		[Editable(Min = 0, Max = 1000)]
		public double Speed { get; set; }
		[Editable]
		public bool AutoPlay { get; set; }
		[Editable]
		public bool Loop { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.ImageSequence; }
		}

		public override object Value {
			get { return ImageList; }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		public override bool ContainsImages {
			get { return true; }
		}

		/// <summary>
		/// The image reached at Time (twelfths of a second from the start of the scene, or in the
		/// player the sprite's own clock), or the first one when the sequence does not play by itself.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			if (ImageList == null || ImageList.Count == 0) {
				ItemPainter.DrawEditArea(Graphics, Bounds, new HCColor(120, 120, 120), NameIn(Items), null, Scale);
				return;
			}
			int Index = 0;
			if (AutoPlay && Speed > 0) {
				Index = (int)Math.Floor(Math.Max(0, Time) / 12 * Speed);
				Index = Loop ? Index % ImageList.Count : Math.Min(Index, ImageList.Count - 1);
			}
			ItemPainter.DrawImage(Graphics, ItemPainter.FindImage(Items, ImageList[Index].Name), Bounds, ImageScale, Scale, 1);
		}
	}
}
