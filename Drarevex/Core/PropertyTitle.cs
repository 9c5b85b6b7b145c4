/*
 * The title line above the property editor: the image and name of the kind of object being
 * edited, and its id (its name in the library).
 */
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public class PropertyTitle : HCControl {
		public new LangText Name { get; set; }
		public string Id { get; set; }
		public HCImage Image { get; set; }
	}
}
