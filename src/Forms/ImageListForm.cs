/*
 * Edits a list of library images (for image sequences, viewers and grids): add, remove and order
 * them. The list passed in is left alone; on OK, FinalList holds the edited list. Images are
 * added by choosing one of the library's images and pressing New; the viewer orders and removes.
 */
using System;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using DalraNia.Controls;

namespace DalraNia.Forms {
	internal class ImageListForm : HCForm {
		ComboBox MyImages = new ComboBox();
		Button MyNew = new Button();
		ImageListViewer MyViewer = new ImageListViewer();

		/// <summary>
		/// NewLibrary is where the images are picked from.
		/// </summary>
		public static ImageListForm Create(Library NewLibrary, ImageList NewList) {
			ImageList Copy = new ImageList();
			foreach (ImageListItem Item in NewList.Value)
				Copy.Value.Add(new ImageListItem(Item.Name));
			return new ImageListForm(NewLibrary, Copy);
		}

		ImageListForm(Library NewLibrary, ImageList Copy) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Image");
			Text = Lang.Get("Images");
			MyImages.DropDownStyle = ComboBoxStyle.DropDownList;
			for (int i = 0; i < NewLibrary.Count; i++) {
				ILibraryItem Item = NewLibrary[NewLibrary[i]];
				if (Item is BitmapItem || Item is Drawing)
					MyImages.Items.Add(NewLibrary[i]);
			}
			if (MyImages.Items.Count > 0)
				MyImages.SelectedIndex = 0;
			MyNew.Text = Lang.Get("New");
			MyNew.Click += MyNew_Click;
			Controls.Add(MyImages);
			Controls.Add(MyNew);
			Controls.Add(MyViewer);
			MyViewer.Library = NewLibrary;
			MyViewer.ImageList = Copy;
			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, 320));
			CenterParent();
			Rendering = true;
		}

		public ImageList FinalList {
			get { return MyViewer.ImageList; }
			set { MyViewer.ImageList = value; }
		}

		void MyNew_Click(object Sender, EventArgs e) {
			if (MyImages.SelectedItem != null)
				MyViewer.Add((string)MyImages.SelectedItem);
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			HCRectangle Inner = InnerBounds;
			int Gap = Art.Gap;
			int ButtonWidth = Math.Max(90, MyNew.PreferredSize.Width);
			int Height = MyNew.PreferredSize.Height;
			MyNew.Bounds = new System.Drawing.Rectangle(Inner.Right - Gap - ButtonWidth, Inner.Y + Gap, ButtonWidth, Height);
			MyImages.Bounds = new System.Drawing.Rectangle(Inner.X + Gap, Inner.Y + Gap, MyNew.Left - Gap - Inner.X - Gap, Height);
			MyViewer.Bounds = new HCRectangle(Inner.X, MyNew.Bottom + Gap, Inner.Width, Inner.Bottom - MyNew.Bottom - Gap);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
