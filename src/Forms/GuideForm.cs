/*
 * Edits the guide settings of a movie (show, lock and snap to guides) and writes each change
 * straight back into the movie (a nested timeline's movie for a timeline), and adds a guide line
 * to the holder's current scene at a typed place: a vertical one at that place across the stage,
 * else a horizontal one at that place down it. Each change marks the movie unsaved and is
 * announced, so the stage draws the guides again.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Forms {
	internal class GuideForm : HCForm {
		public static GuideForm Create(ISceneHolder NewMovie) {
			return new GuideForm(NewMovie);
		}

		ISceneHolder MyHolder;
		Movie MyMovie;
		PropertyBoolean MyShowGuide = new PropertyBoolean();
		PropertyBoolean MySnapToGuide = new PropertyBoolean();
		PropertyBoolean MyLockGuide = new PropertyBoolean();
		PropertyBoolean MyVertical = new PropertyBoolean();
		PropertyInteger MyPosition = new PropertyInteger();
		PropertyButton MyAdd = new PropertyButton();
		LayoutManager LM = new LayoutManager();

		GuideForm(ISceneHolder NewMovie) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Guides");
			Text = Lang.Get("Guides");
			MyHolder = NewMovie;
			MyMovie = NewMovie as Movie ?? ((TimelineData)NewMovie).ParentMovie;
			CenterParent();

			Controls.Add(MyShowGuide);
			LM.AddInput(MyShowGuide);
			MyShowGuide.Name = new LangText("~ShowGuide");
			MyShowGuide.Help = new LangText("~ShowGuideHelp");
			MyShowGuide.Value = MyMovie.ShowGuide;
			MyShowGuide.OnChanged += Value => { MyMovie.ShowGuide = MyShowGuide.Value; Changed(MyHolder); };

			Controls.Add(MySnapToGuide);
			LM.AddInput(MySnapToGuide);
			MySnapToGuide.Name = new LangText("~SnapToGuide");
			MySnapToGuide.Help = new LangText("~SnapToGuideHelp");
			MySnapToGuide.Value = MyMovie.SnapToGuide;
			MySnapToGuide.OnChanged += Value => { MyMovie.SnapToGuide = MySnapToGuide.Value; Changed(MyHolder); };

			Controls.Add(MyLockGuide);
			LM.AddInput(MyLockGuide);
			MyLockGuide.Name = new LangText("~LockGuide");
			MyLockGuide.Help = new LangText("~LockGuideHelp");
			MyLockGuide.Value = MyMovie.LockGuide;
			MyLockGuide.OnChanged += Value => { MyMovie.LockGuide = MyLockGuide.Value; Changed(MyHolder); };

			Controls.Add(LM.CreateGap());

			Controls.Add(MyVertical);
			LM.AddInput(MyVertical);
			MyVertical.Name = new LangText("~GuideVertical");
			MyVertical.Help = new LangText("~GuideVerticalHelp");
			MyVertical.Value = true;

			Controls.Add(MyPosition);
			LM.AddInput(MyPosition);
			MyPosition.Name = new LangText("~GuidePosition");
			MyPosition.Help = new LangText("~GuidePositionHelp");
			MyPosition.Min = int.MinValue;

			Controls.Add(MyAdd);
			LM.AddInput(MyAdd);
			MyAdd.Name = new LangText("~AddGuide");
			MyAdd.Text = new LangText("~AddGuide");
			MyAdd.Help = new LangText("~AddGuideHelp");
			MyAdd.OnClick += Value => {
				MyHolder.CurrentScene.AddGuide(MyVertical.Value, MyPosition.Value);
				Changed(MyHolder.CurrentScene);
			};

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
			Rendering = true;
		}

		void Changed(object Item) {
			LocalChange.Saved = false;
			GlobalChange.ChangeValue(Item, "Guides");
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			LM.Arrange(InnerBounds);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
