/*
 * An ordered list of ImageListItem values edited as one property: the list viewer reorders,
 * reverses and removes entries by index.
 */
namespace Drarevex.Common.CustomValues {
	public class ImageList : ValueList<ImageListItem> {
	}
}
