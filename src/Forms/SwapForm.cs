/*
 * Picks the library item that a sprite shows instead of its present one. The library's items
 * are listed in a LibraryChooser (only sounds for a sound); a click on one closes the dialog with
 * OK, and Value then holds the name of the chosen item. Closing it otherwise changes nothing.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using DalraNia.Controls;

namespace DalraNia.Forms {
	internal class SwapForm : HCForm {
		/// <summary>
		/// IsSound says whether the sprite's present item is a sound; Limited is true when the sprite's
		/// holder is a limited one (its ChangeName is ISceneNames.Limited), which lists only the items
		/// a nested timeline takes.
		/// </summary>
		public static SwapForm Create(Library NewLibrary, bool IsSound, bool Limited) {
			return new SwapForm(NewLibrary, IsSound, Limited);
		}

		public String Value { get; set; }

		ScrollControl MyScroll = new ScrollControl();
		LibraryChooser MyChooser = new LibraryChooser();

		SwapForm(Library NewLibrary, bool IsSound, bool Limited) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Swap");
			Text = Lang.Get("Swap");
			CenterParent();
			MyChooser.IsSound = IsSound;
			MyChooser.IsTimeline = Limited;
			MyChooser.Library = NewLibrary;
			MyChooser.OnSelectItem += MyChooser_OnSelectItem;
			MyScroll.Bars = ScrollControlBars.Vertical;
			MyScroll.Control = MyChooser;
			Controls.Add(MyScroll);
			SetInnerSize(new HCSize(300, 360));
			Rendering = true;
		}

		void MyChooser_OnSelectItem(string Name) {
			Value = Name;
			DialogResult = DialogResult.OK;
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			MyScroll.Bounds = InnerBounds;
			base.OnResize(e);
			Rendering = true;
		}
	}
}
