/*
 * Edits the options of a select input: add, remove, rename and order them. The list passed in is
 * left alone; on OK, FinalList holds the edited list. New adds an option and starts renaming it;
 * the viewer renames, orders and removes.
 */
using System;
using Button = System.Windows.Forms.Button;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using DalraNia.Controls;

namespace DalraNia.Forms {
	internal class OptionListForm : HCForm {
		Button MyNew = new Button();
		OptionListViewer MyViewer = new OptionListViewer();

		public static OptionListForm Create(Library NewLibrary, OptionList NewList) {
			OptionList Copy = new OptionList();
			foreach (OptionListItem Item in NewList.Value)
				Copy.Value.Add(new OptionListItem(Item.OptionText, Item.OptionId) { OptionSelected = Item.OptionSelected });
			return new OptionListForm(NewLibrary, Copy);
		}

		OptionListForm(Library NewLibrary, OptionList Copy) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Edit");
			Text = Lang.Get("Item");
			MyNew.Text = Lang.Get("New");
			MyNew.Click += MyNew_Click;
			Controls.Add(MyNew);
			Controls.Add(MyViewer);
			MyViewer.OnRenamed += MyViewer_OnRenamed;
			MyViewer.Library = NewLibrary;
			MyViewer.OptionList = Copy;
			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, 320));
			CenterParent();
			Rendering = true;
		}

		public OptionList FinalList {
			get { return MyViewer.OptionList; }
			set { MyViewer.OptionList = value; }
		}

		/// <summary>
		/// Adds an option named "Item N" after the last one and starts renaming it.
		/// </summary>
		void MyNew_Click(object Sender, EventArgs e) {
			OptionListItem Item = MyViewer.Add(Lang.Get("Item") + " " + (MyViewer.OptionList.Count + 1));
			MyViewer.Select(Item, true);
		}

		/// <summary>
		/// The typed name becomes the option's text, so the rows rebuilt later show it too.
		/// </summary>
		string MyViewer_OnRenamed(NestItem Item, string Value) {
			((OptionListItem)Item.Object).OptionText = Value;
			return Value;
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			HCRectangle Inner = InnerBounds;
			int Gap = Art.Gap;
			MyNew.Bounds = new System.Drawing.Rectangle(Inner.X + Gap, Inner.Y + Gap, Math.Max(90, MyNew.PreferredSize.Width), MyNew.PreferredSize.Height);
			MyViewer.Bounds = new HCRectangle(Inner.X, MyNew.Bottom + Gap, Inner.Width, Inner.Bottom - MyNew.Bottom - Gap);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
