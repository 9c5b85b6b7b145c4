/*
 * A dialog that downloads one file from an address, showing its progress. It closes with OK once
 * the file is saved, and Filename then holds where it was saved.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.Forms {
	public class Download : HCForm {
		/// <summary>
		/// Builds the dialog for the file at Address; the download starts when it is shown.
		/// </summary>
		public static Download Create(String Address) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The local path of the downloaded file.
		/// </summary>
		public String Filename { get; set; }
	}
}
