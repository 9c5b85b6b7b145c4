/*
 * The title line above the property editor: the image and name of the kind of object being
 * edited, and its id (its name in the library) after it in plain text.
 */
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PropertyTitle : HCControl {
		public PropertyTitle() {
			IsSolid = true;
		}

		public new LangText Name { get; set; }
		public string Id { get; set; }
		public HCImage Image { get; set; }

		public override void OnRender(HCEvent e) {
			e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, 0, 0, Width, Height);
			int X = Art.Gap;
			if (Image != null) {
				Art.DrawImageInCentre(e.Graphics, Image, new HCRectangle(X, 0, Height, Height), 2);
				X += Height + Art.Gap;
			}
			string Title = Name == null ? null : Name.Text;
			if (!string.IsNullOrEmpty(Title)) {
				HCFont Bold = Art.GetFontBold(Art.TextHeight);
				int TitleWidth = (int)System.Math.Ceiling(e.Graphics.MeasureString(Title, Bold, Width, Art.SFormat).Width);
				Art.DrawBoldTextInCenterLeft(e.Graphics, Title, Art.TextHeight, ArtColors.TextBrush, new HCRectangle(X, 0, Width - X, Height));
				X += TitleWidth + Art.Gap;
			}
			if (!string.IsNullOrEmpty(Id)) {
				Art.DrawTextInCenterLeft(e.Graphics, Id, Art.TextHeight, ArtColors.TextBrush, new HCRectangle(X, 0, Width - X, Height));
			}
		}
	}
}
