/*
 * The toolbar button styles: icon size and whether the caption is shown.
 */
namespace Drarevex.Core {
	public enum ToolbarIcons {
		IconsBigText,
		IconsBigNoText,
		IconsSmallNoText
	}
}
