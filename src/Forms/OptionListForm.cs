/*
 * Edits the options of a select input: add, remove, rename and order them. The list passed in is
 * left alone; on OK, FinalList holds the edited list.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace DalraNia.Forms {
	internal class OptionListForm : HCForm {
		public static OptionListForm Create(Library NewLibrary, OptionList NewList) {
			throw new NotImplementedException();
		}

		public OptionList FinalList { get; set; }
	}
}
