/*
 * The common ground of the library items written here (images, sounds, texts, buttons, inputs,
 * shapes, web items and linked files): the folder they are filed in and what every library item
 * tells its users through ILibraryItem.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public abstract class LibraryItem : ILibraryItem {
		public string Folder { get; set; }

		public virtual LibraryItemTypes Type {
			get { throw new NotImplementedException(); }
		}

		public virtual object Value {
			get { throw new NotImplementedException(); }
		}

		public virtual HCSize DefaultSize {
			get { throw new NotImplementedException(); }
		}

		public virtual int RotateDivision {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowInMovie {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowInTimeline {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowEdit {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowRename {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowReload {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowSave {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowConvertToImage {
			get { throw new NotImplementedException(); }
		}

		public virtual bool AllowFlip {
			get { throw new NotImplementedException(); }
		}

		public virtual bool ContainsImages {
			get { throw new NotImplementedException(); }
		}

		public virtual bool HasOuterBorder {
			get { throw new NotImplementedException(); }
		}

		public virtual bool HasVerticalText {
			get { throw new NotImplementedException(); }
		}

		public virtual bool HasWebPage {
			get { throw new NotImplementedException(); }
		}

		public virtual ILibraryItem Duplicate() {
			throw new NotImplementedException();
		}
	}
}
