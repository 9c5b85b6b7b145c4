/*
 * An animated GIF of the library, kept as the bytes of its file; the stage shows the frame the
 * animation has reached at the time drawn (it loops from the start of the scene).
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Drarevex.Common.Animation {

	public class GIFItem : LibraryItem {
		/// <summary>
		/// The stream the frames below were read from.
		/// </summary>
		Stream FramesOf;
		List<HCImage> Frames;
		/// <summary>
		/// When each frame ends, in milliseconds from the start of the animation.
		/// </summary>
		List<int> FrameEnds;

		/// <summary>
		/// The bytes of the GIF file.
		/// </summary>
		public Stream Data { get; set; }
		public string Source { get; set; }
		[Editable]
		public bool Preload { get; set; }
		[Editable]
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		[Editable(RequiresValue = new string[] { "Cursor", "Custom" })]
		public string CustomCursor { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.GIF; }
		}

		public override object Value {
			get { return Data; }
		}

		/// <summary>
		/// The size of the animation's frames.
		/// </summary>
		public override HCSize DefaultSize {
			get {
				ReadFrames();
				return Frames.Count == 0 ? new HCSize(100, 100) : new HCSize(Frames[0].Width, Frames[0].Height);
			}
		}

		internal override string Kind {
			get { return "GIF"; }
		}

		public override bool AllowReload {
			get { return !string.IsNullOrEmpty(Source); }
		}

		public override bool AllowSave {
			get { return true; }
		}

		/// <summary>
		/// The frame shown Time twelfths of a second into the animation, stretched over the box.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ReadFrames();
			if (Frames.Count == 0)
				return;
			int Index = 0;
			int Length = FrameEnds[FrameEnds.Count - 1];
			if (Length > 0) {
				int At = (int)(Math.Max(0, Time) * 1000 / 12) % Length;
				while (Index < Frames.Count - 1 && At >= FrameEnds[Index])
					Index++;
			}
			ItemPainter.DrawImage(Graphics, Frames[Index], Bounds, ImageViewScale.Fit, 1, 1);
		}

		/// <summary>
		/// Reads the frames and their delays from Data, again when Data was replaced.
		/// </summary>
		void ReadFrames() {
			if (Frames != null && FramesOf == Data)
				return;
			FramesOf = Data;
			Frames = new List<HCImage>();
			FrameEnds = new List<int>();
			if (Data == null)
				return;
			long Position = Data.Position;
			Data.Position = 0;
			MemoryStream Copy = new MemoryStream();
			Data.CopyTo(Copy);
			Data.Position = Position;
			Copy.Position = 0;
			try {
				using (Image Animation = Image.FromStream(Copy)) {
					// A GIF of one picture may have no time frames, only the page.
					FrameDimension Dimension = new FrameDimension(Animation.FrameDimensionsList[0]);
					int Count = Animation.GetFrameCount(Dimension);
					byte[] Delays = null;
					foreach (PropertyItem Property in Animation.PropertyItems)
						if (Property.Id == 0x5100)
							Delays = Property.Value;
					int End = 0;
					for (int i = 0; i < Count; i++) {
						Animation.SelectActiveFrame(Dimension, i);
						Frames.Add(new HCImage(Animation));
						// Delays are in hundredths of a second, one for each frame (a frame past the
						// list takes the last one); browsers show 0 and 1 as 10.
						int Delay = Delays == null || Delays.Length < 4 ? 10 : BitConverter.ToInt32(Delays, Math.Min(i, Delays.Length / 4 - 1) * 4);
						End += (Delay <= 1 ? 10 : Delay) * 10;
						FrameEnds.Add(End);
					}
				}
			} catch (ArgumentException) {
				// Not a picture: the item shows nothing.
			}
		}
	}
}
