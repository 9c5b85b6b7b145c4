/*
 * One entry of an ImageList: the name of a library image.
 */
using System;

namespace Drarevex.Common.CustomValues {
	public class ImageListItem {
		public ImageListItem(string Name) {
			this.Name = Name;
		}

		public string Name { get; set; }
	}
}
