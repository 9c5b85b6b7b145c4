/*
 * Edits the position, size and angle of the selected key frame as numbers, and writes each
 * change back at once: the main selected frame gets the typed value and the other selected
 * frames that are not locked change by as much (moved, grown or turned with it), as one undo step.
 */
using System;
using System.Reflection;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class TransformForm : HCForm {
		public static TransformForm Create(ISceneHolder NewMovie) {
			return new TransformForm(NewMovie);
		}

		LocalState MyState;
		LayoutManager LM = new LayoutManager();

		TransformForm(ISceneHolder NewMovie) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Transform");
			Text = Lang.Get("Transform");
			MyState = LocalChange.Get(NewMovie);
			CenterParent();

			ITimelineFrame Main = MyState.SelectedFrame;
			AddInput("~X", "~XHelp", Main.X, "X", 1);
			AddInput("~Y", "~YHelp", Main.Y, "Y", 1);
			AddInput("~Width", "~ItemWidthHelp", Main.ZoomX * 100, "ZoomX", 100);
			AddInput("~Height", "~ItemHeightHelp", Main.ZoomY * 100, "ZoomY", 100);
			AddInput("~Angle", "~AngleHelp", Main.Angle, "Angle", 1);

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		/// <summary>
		/// Adds a whole-number input showing Value; a typed number, divided by Scale, becomes the
		/// frame property Property.
		/// </summary>
		void AddInput(string Name, string Help, double Value, string Property, double Scale) {
			PropertyInteger Input = new PropertyInteger();
			Controls.Add(Input);
			LM.AddInput(Input);
			Input.Name = new LangText(Name);
			Input.Help = new LangText(Help);
			Input.Min = int.MinValue;
			Input.Value = Tools.RoundDouble(Value);
			Input.OnChanged += Typed => Change(Property, Input.Value / Scale);
		}

		/// <summary>
		/// Gives the main selected frame Typed as Property and changes the other selected frames by
		/// as much.
		/// </summary>
		void Change(string Property, double Typed) {
			PropertyInfo Info = typeof(ITimelineFrame).GetProperty(Property);
			double Difference = Typed - (double)Info.GetValue(MyState.SelectedFrame, null);
			ITimelineFrame[] Frames = MyState.GetSelectedFrames(true);
			MyState.Undo.ChangeProperty(Frames, Property);
			foreach (ITimelineFrame Frame in Frames) {
				Info.SetValue(Frame, (double)Info.GetValue(Frame, null) + Difference, null);
				GlobalChange.ChangeValue(Frame, Property);
			}
			LocalChange.Saved = false;
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			LM.Arrange(InnerBounds);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
