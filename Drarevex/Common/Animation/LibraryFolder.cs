/*
 * A folder of the library that items are filed in, shown open or closed in the library viewer.
 */
namespace Drarevex.Common.Animation {

	public class LibraryFolder {
		public string Name { get; set; }
		public bool Open { get; set; }
	}
}
