/*
 * Asks for the quality, from 1 to 100, at which a vector drawing is imported or simplified;
 * lower quality keeps fewer points. The quality starts at 100 (every point kept); NewQuality
 * takes the input's value when OK is pressed.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class ImportQualityForm : HCForm {
		public static ImportQualityForm Create(ISceneHolder NewMovie) {
			return new ImportQualityForm();
		}

		public int NewQuality { get; set; }

		PropertyInteger MyQuality = new PropertyInteger();
		LayoutManager LM = new LayoutManager();

		ImportQualityForm() : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Import");
			Text = Lang.Get("Quality");
			NewQuality = 100;
			CenterParent();

			LM.AddInteger(this, MyQuality, "~Quality", "~QualityHelp", 1, 100, NewQuality);

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString())
				NewQuality = MyQuality.Value;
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
