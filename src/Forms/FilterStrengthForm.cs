/*
 * Asks for the strength of an image filter, within a range, before the filter is applied.
 * NewStrength keeps the starting strength until OK is pressed, which takes the input's value and
 * closes the dialog with OK; closing it otherwise leaves the filter unapplied.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class FilterStrengthForm : HCForm {
		/// <summary>
		/// FilterName names the filter (it titles the dialog); the strength starts at Strength and
		/// stays within Min to Max.
		/// </summary>
		public static FilterStrengthForm Create(ISceneHolder NewMovie, String FilterName, int Strength, int Min, int Max) {
			return new FilterStrengthForm(FilterName, Strength, Min, Max);
		}

		public int NewStrength { get; set; }

		PropertyInteger MyStrength = new PropertyInteger();
		LayoutManager LM = new LayoutManager();

		FilterStrengthForm(String FilterName, int Strength, int Min, int Max) : base(true, false) {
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
			MyStrength.Value = Strength;

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Ok.ToString()) NewStrength = MyStrength.Value;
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
