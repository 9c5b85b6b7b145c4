/*
 * An invisible area of the stage that reacts to the mouse like a button (the stage shows it as a
 * light blue area while the movie is edited).
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class HotSpot : LibraryItem {
		public HotSpot() {
			OnClick = new Script();
			OnRelease = new Script();
			OnOver = new Script();
			OnOut = new Script();
			UseMouseOver = true;
		}

		[Editable]
		public bool UseMouseOver { get; set; }
		[Editable]
		public bool UseRelease { get; set; }
		[Editable]
		public string Tooltip { get; set; }
		[Editable]
		public MovieCursors Cursor { get; set; }
		/// <summary>
		/// The name of the library cursor shown when Cursor is Custom.
		/// </summary>
		[Editable(RequiresValue = new string[] { "Cursor", "Custom" })]
		public string CustomCursor { get; set; }
		[Editable]
		public Script OnClick { get; set; }
		[Editable(Requires = new string[] { "UseRelease" })]
		public Script OnRelease { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public Script OnOver { get; set; }
		[Editable(Requires = new string[] { "UseMouseOver" })]
		public Script OnOut { get; set; }

		public override LibraryItemTypes Type {
			get { return LibraryItemTypes.HotSpot; }
		}

		internal override bool EditOnly {
			get { return true; }
		}

		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			ItemPainter.DrawEditArea(Graphics, Bounds, new HCColor(0, 120, 215), NameIn(Items), null, Scale);
		}
	}
}
