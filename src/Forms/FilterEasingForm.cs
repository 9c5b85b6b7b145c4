/*
 * Asks for the amount of an image filter that runs from a negative to a positive value, such as a
 * tilt angle, before the filter is applied. The amount is set on a slider; NewStrength keeps the
 * starting amount until OK is pressed, which takes the slider's value and closes with OK.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace DalraNia.Forms {
	internal class FilterEasingForm : HCForm {
		/// <summary>
		/// FilterName names the filter; the amount starts at Strength and stays within Min to Max.
		/// </summary>
		public static FilterEasingForm Create(ISceneHolder NewMovie, String FilterName, int Strength, int Min, int Max) {
			return new FilterEasingForm(FilterName, Strength, Min, Max);
		}

		public int NewStrength { get; set; }

		PropertyPercent MyStrength = new PropertyPercent();
		LayoutManager LM = new LayoutManager();

		FilterEasingForm(String FilterName, int Strength, int Min, int Max) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage(FilterName);
			Text = Lang.Get(FilterName);
			NewStrength = Strength;
			CenterParent();

			Controls.Add(MyStrength);
			LM.AddInput(MyStrength);
			MyStrength.Name = new LangText("~" + FilterName);
			MyStrength.Help = new LangText("~" + FilterName + "Help");
			MyStrength.Min = Min;
			MyStrength.Max = Max;
			MyStrength.Value = new Percent(Strength);

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString()) NewStrength = (int)MyStrength.Value;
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
