/*
 * Asks for the size and colour of a new blank image. OK means make it; Help means import an
 * image file instead: the Import button closes the dialog with DialogResult.Help. The size starts
 * at the scene's size and the colour at white; the New* values are taken from the
 * inputs when OK is pressed.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class NewImageForm : HCForm {
		public static NewImageForm Create(ISceneHolder NewMovie) {
			return new NewImageForm(NewMovie);
		}

		public int NewWidth { get; set; }
		public int NewHeight { get; set; }
		public HCColor NewColor { get; set; }

		PropertyInteger MyWidth = new PropertyInteger();
		PropertyInteger MyHeight = new PropertyInteger();
		PropertyColor MyColor = new PropertyColor();
		PropertyButton MyImport = new PropertyButton();
		LayoutManager LM = new LayoutManager();

		NewImageForm(ISceneHolder NewMovie) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Image");
			Text = Lang.Get("Image");
			CenterParent();

			LM.AddInteger(this, MyWidth, "~Width", "~ImageHelp", 1, 10000, NewMovie.Width);

			LM.AddInteger(this, MyHeight, "~Height", "~ImageHelp", 1, 10000, NewMovie.Height);

			Controls.Add(MyColor);
			LM.AddInput(MyColor);
			MyColor.Name = new LangText("~Color");
			MyColor.Help = new LangText("~ImageHelp");
			MyColor.Value = HCColors.White;

			Controls.Add(MyImport);
			LM.AddInput(MyImport);
			MyImport.Name = new LangText("~Import");
			MyImport.Text = new LangText("~Import");
			MyImport.Help = new LangText("~ImportHelp");
			MyImport.OnClick += new VObject(MyImport_OnClick);

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		void MyImport_OnClick(object Value) {
			DialogResult = DialogResult.Help;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString()) {
				NewWidth = MyWidth.Value;
				NewHeight = MyHeight.Value;
				NewColor = MyColor.Value;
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
