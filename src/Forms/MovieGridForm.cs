/*
 * Edits the grid settings of a movie (show, snap, size and colour) and writes each change
 * straight back into the movie. A nested timeline has its movie's grid, so there the movie's
 * settings are edited. Each change marks the movie unsaved and is announced for the holder, so
 * its stage draws the grid again.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class MovieGridForm : HCForm {
		public static MovieGridForm Create(ISceneHolder NewMovie) {
			return new MovieGridForm(NewMovie);
		}

		ISceneHolder MyHolder;
		Movie MyMovie;
		PropertyBoolean MyShowGrid = new PropertyBoolean();
		PropertyBoolean MySnapToGrid = new PropertyBoolean();
		PropertyInteger MyGridSize = new PropertyInteger();
		PropertyColor MyGridColor = new PropertyColor();
		LayoutManager LM = new LayoutManager();

		MovieGridForm(ISceneHolder NewMovie) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Grid");
			Text = Lang.Get("Grid");
			MyHolder = NewMovie;
			MyMovie = NewMovie as Movie ?? ((TimelineData)NewMovie).ParentMovie;
			CenterParent();

			Controls.Add(MyShowGrid);
			LM.AddInput(MyShowGrid);
			MyShowGrid.Name = new LangText("~ShowGrid");
			MyShowGrid.Help = new LangText("~ShowGridHelp");
			MyShowGrid.Value = MyMovie.ShowGrid;
			MyShowGrid.OnChanged += Value => { MyMovie.ShowGrid = MyShowGrid.Value; Changed(); };

			Controls.Add(MySnapToGrid);
			LM.AddInput(MySnapToGrid);
			MySnapToGrid.Name = new LangText("~SnapToGrid");
			MySnapToGrid.Help = new LangText("~SnapToGridHelp");
			MySnapToGrid.Value = MyMovie.SnapToGrid;
			MySnapToGrid.OnChanged += Value => { MyMovie.SnapToGrid = MySnapToGrid.Value; Changed(); };

			LM.AddInteger(this, MyGridSize, "~GridSize", "~GridSizeHelp", 1, 1000, MyMovie.GridSize);
			MyGridSize.OnChanged += Value => { MyMovie.GridSize = MyGridSize.Value; Changed(); };

			Controls.Add(MyGridColor);
			LM.AddInput(MyGridColor);
			MyGridColor.Name = new LangText("~GridColor");
			MyGridColor.Help = new LangText("~GridColorHelp");
			MyGridColor.Value = MyMovie.GridColor;
			MyGridColor.OnChanged += Value => { MyMovie.GridColor = MyGridColor.Value; Changed(); };

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		void Changed() {
			LocalChange.Saved = false;
			GlobalChange.ChangeValue(MyHolder, "Grid");
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			LM.Arrange(InnerBounds);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
