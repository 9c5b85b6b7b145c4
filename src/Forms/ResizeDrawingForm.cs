/*
 * Asks how much to scale a drawing, as a width and a height percentage; 100 by 100 is no change.
 * Closing without Ok leaves both at 100.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common.VectorDrawing;

namespace DalraNia.Forms {
	internal class ResizeDrawingForm : HCForm {
		/// <summary>
		/// Both inputs start at 100 percent, whatever the drawing holds.
		/// </summary>
		public static ResizeDrawingForm Create(ISceneHolder NewMovie, DrawingData NewData) {
			return new ResizeDrawingForm(NewData);
		}

		PropertyInteger MyWidth = new PropertyInteger();
		PropertyInteger MyHeight = new PropertyInteger();
		LayoutManager LM = new LayoutManager();

		ResizeDrawingForm(DrawingData NewData) : base(true, false) {
			Rendering = false;
			Text = Lang.Get("Resize");
			CenterParent();
			NewImageWidth = 100;
			NewImageHeight = 100;

			Controls.Add(MyWidth);
			LM.AddInput(MyWidth);
			MyWidth.Name = new LangText("~PercentWidth");
			// Each percentage is kept from 1 to 1000, so a side can shrink to a hundredth or grow
			// tenfold but never reach zero or flip. For example, 50 by 200 halves the width and
			// doubles the height.
			MyWidth.Min = 1;
			MyWidth.Max = 1000;
			MyWidth.Value = 100;

			Controls.Add(MyHeight);
			LM.AddInput(MyHeight);
			MyHeight.Name = new LangText("~PercentHeight");
			MyHeight.Min = 1;
			MyHeight.Max = 1000;
			MyHeight.Value = 100;

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public int NewImageWidth { get; set; }
		public int NewImageHeight { get; set; }

		public override void OnDialogButton(string Id) {
			// Only Ok copies the inputs; any other button Id reaches the base handler with the 100
			// by 100 starting values intact.
			if (Id == DialogButtonTypes.Ok.ToString()) {
				NewImageWidth = MyWidth.Value;
				NewImageHeight = MyHeight.Value;
			}
			base.OnDialogButton(Id);
		}

		protected override void OnResize(EventArgs e) {
			// Drawing is held off while LM lays the inputs out in the new inner bounds.
			Rendering = false;
			LM.Arrange(InnerBounds);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
