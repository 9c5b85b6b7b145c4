/*
 * The kinds of element the exported page script handles differently.
 */
namespace Drarevex.Common.Animation {

	public enum ObjectType {
		Image,
		Text,
		Button,
		Rectangle,
		Ellipse,
		Page
	}
}
