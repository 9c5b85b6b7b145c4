/*
 * A mouse cursor of the library, kept as the bytes of its .cur file.
 */
using Drarevex.Core;
using System;
using System.IO;

namespace Drarevex.Common.Animation {

	public class CursorItem : LibraryItem {
		/// <summary>
		/// The bytes of the cursor file.
		/// </summary>
		public Stream Data { get; set; }
		public string Source { get; set; }
	}
}
