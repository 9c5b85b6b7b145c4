/*
 * Where the family of a text font comes from: one of the fonts every browser has, or a web font
 * loaded from Google Fonts by its family name (WebFont.GoogleFont).
 */
namespace Drarevex.Common.Animation {

	public enum FontTypes {
		Arial,
		ArialBlack,
		ComicSansMS,
		CourierNew,
		Georgia,
		Impact,
		LucidaConsole,
		Tahoma,
		TimesNewRoman,
		TrebuchetMS,
		Verdana,
		GoogleFont
	}
}
