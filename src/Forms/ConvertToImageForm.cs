/*
 * Asks for the width and height at which a shape is turned into a bitmap. Both start at 100
 * pixels; NewWidth and NewHeight take the inputs' values when OK is pressed.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace DalraNia.Forms {
	internal class ConvertToImageForm : HCForm {
		public static ConvertToImageForm Create() {
			return new ConvertToImageForm();
		}

		public int NewWidth { get; set; }
		public int NewHeight { get; set; }

		PropertyInteger MyWidth = new PropertyInteger();
		PropertyInteger MyHeight = new PropertyInteger();
		LayoutManager LM = new LayoutManager();

		ConvertToImageForm() : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Image");
			Text = Lang.Get("ConvertToImage");
			NewWidth = 100;
			NewHeight = 100;
			CenterParent();

			LM.AddInteger(this, MyWidth, "~Width", "~ConvertToImageHelp", 1, 10000, NewWidth);

			LM.AddInteger(this, MyHeight, "~Height", "~ConvertToImageHelp", 1, 10000, NewHeight);

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString()) {
				NewWidth = MyWidth.Value;
				NewHeight = MyHeight.Value;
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
