/*
 * The face of a button: system look, plain colour, text, CSS3 style, one picture or a picture per state ...
 */
namespace Drarevex.Common.Animation {

	public enum ButtonFillTypes {
		System,
		Color,
		Text,
		CSS3Style,
		Advanced,
		Image,
		Images
	}
}
