/*
 * Asks for a new width and height of a bitmap, in pixels, starting from its present size.
 * NewImageWidth and NewImageHeight keep the present size until OK is pressed, which takes the
 * inputs' values, so closing the dialog any other way changes nothing.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class ResizeImageForm : HCForm {
		public static ResizeImageForm Create(ISceneHolder NewMovie, HCImage NewImage) {
			return new ResizeImageForm(NewImage);
		}

		public int NewImageWidth { get; set; }
		public int NewImageHeight { get; set; }

		PropertyInteger MyWidth = new PropertyInteger();
		PropertyInteger MyHeight = new PropertyInteger();
		LayoutManager LM = new LayoutManager();

		ResizeImageForm(HCImage NewImage) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("ResizeImage");
			Text = Lang.Get("Resize");
			NewImageWidth = NewImage.Width;
			NewImageHeight = NewImage.Height;
			CenterParent();

			LM.AddInteger(this, MyWidth, "~Width", "~ResizeImageHelp", 1, 10000, NewImage.Width);

			LM.AddInteger(this, MyHeight, "~Height", "~ResizeImageHelp", 1, 10000, NewImage.Height);

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString()) {
				NewImageWidth = MyWidth.Value;
				NewImageHeight = MyHeight.Value;
			}
			base.OnDialogButton(Id);
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			LM.Arrange(InnerBounds);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
