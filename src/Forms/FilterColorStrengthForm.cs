/*
 * Asks for the colour and strength of an image filter, such as a tint, before it is applied.
 * NewColor and NewStrength keep their starting values until OK is pressed, which takes the
 * inputs' values and closes the dialog with OK.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class FilterColorStrengthForm : HCForm {
		/// <summary>
		/// FilterName names the filter; the colour starts at Color and the strength at Strength,
		/// within Min to Max.
		/// </summary>
		public static FilterColorStrengthForm Create(ISceneHolder NewMovie, String FilterName, HCColor Color, int Strength, int Min, int Max) {
			return new FilterColorStrengthForm(FilterName, Color, Strength, Min, Max);
		}

		public HCColor NewColor { get; set; }
		public int NewStrength { get; set; }

		PropertyColor MyColor = new PropertyColor();
		PropertyInteger MyStrength = new PropertyInteger();
		LayoutManager LM = new LayoutManager();

		FilterColorStrengthForm(String FilterName, HCColor Color, int Strength, int Min, int Max) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage(FilterName);
			Text = Lang.Get(FilterName);
			NewColor = Color;
			NewStrength = Strength;
			CenterParent();

			Controls.Add(MyColor);
			LM.AddInput(MyColor);
			MyColor.Name = new LangText("~Color");
			MyColor.Help = new LangText("~" + FilterName + "Help");
			MyColor.Value = Color;

			Controls.Add(MyStrength);
			LM.AddInput(MyStrength);
			MyStrength.Name = new LangText("~" + FilterName);
			MyStrength.Help = new LangText("~" + FilterName + "Help");
			MyStrength.Min = Min;
			MyStrength.Max = Max;
			MyStrength.Value = Strength;

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString()) {
				NewColor = MyColor.Value;
				NewStrength = MyStrength.Value;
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
