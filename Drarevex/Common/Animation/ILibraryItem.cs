/*
 * What every item of a movie's library (image, sound, text, button, timeline ...) tells its users:
 * its kind, its folder, its content, its default size on the stage and which commands of the
 * library, the stage and the exporters apply to it.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public interface ILibraryItem {
		LibraryItemTypes Type { get; }
		/// <summary>
		/// The name of the library folder the item is filed in; empty at the top level.
		/// </summary>
		string Folder { get; set; }
		/// <summary>
		/// The content of the item: an HCImage for images, a Script, CSS or XMLSource for the
		/// linked files, the bytes of a sound ...
		/// </summary>
		object Value { get; }
		/// <summary>
		/// The size a new sprite of the item has on the stage.
		/// </summary>
		HCSize DefaultSize { get; }
		/// <summary>
		/// The angle steps (0, 90 or 360) the item can be drawn turned by.
		/// </summary>
		int RotateDivision { get; }
		bool AllowInMovie { get; }
		bool AllowInTimeline { get; }
		bool AllowEdit { get; }
		bool AllowRename { get; }
		bool AllowReload { get; }
		bool AllowSave { get; }
		bool AllowConvertToImage { get; }
		bool AllowFlip { get; }
		bool ContainsImages { get; }
		bool HasOuterBorder { get; }
		bool HasVerticalText { get; }
		bool HasWebPage { get; }

		ILibraryItem Duplicate();
	}
}
