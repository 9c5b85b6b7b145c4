/*
 * Edits the scenes of a movie: add, remove, rename and order them, on a copy of the list. On OK,
 * SceneList holds the edited copy, which the caller puts in place of the movie's list. The New
 * button adds an empty scene with one layer; the viewer's menu, keys and drag and drop do the rest.
 */
using System;
using Button = System.Windows.Forms.Button;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using DalraNia.Controls;

namespace DalraNia.Forms {
	internal class SceneListForm : HCForm {
		ISceneHolder MyMovie;
		Button MyNew = new Button();
		SceneListViewer MyViewer = new SceneListViewer();

		public static SceneListForm Create(ISceneHolder NewMovie, SceneList NewList) {
			SceneList Copy = new SceneList();
			Copy.Value.AddRange(NewList.Value);
			return new SceneListForm(NewMovie, Copy);
		}

		SceneListForm(ISceneHolder NewMovie, SceneList Copy) : base(true, false) {
			Rendering = false;
			Icon = ImageManager.GetIconFromImage("Scene");
			Text = Lang.Get("Scenes");
			MyMovie = NewMovie;
			MyNew.Text = Lang.Get("New");
			MyNew.Click += MyNew_Click;
			Controls.Add(MyNew);
			Controls.Add(MyViewer);
			MyViewer.SceneList = Copy;
			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(300, 320));
			CenterParent();
			Rendering = true;
		}

		public SceneList SceneList {
			get { return MyViewer.SceneList; }
			set { MyViewer.SceneList = value; }
		}

		/// <summary>
		/// Adds an empty scene named "Scene N", with the lowest N from 1 that no scene has.
		/// </summary>
		void MyNew_Click(object Sender, EventArgs e) {
			SceneList List = MyViewer.SceneList;
			string Name = null;
			for (int Number = 1; Name == null; Number++) {
				string Try = Lang.Get("Scene") + " " + Number;
				if (!List.Value.Exists(Item => List.GetTempName(Item) == Try))
					Name = Try;
			}
			Scene NewScene = new Scene { Name = Name, Parent = MyMovie };
			NewScene.AddLayer();
			LocalChange.Saved = false;
			MyViewer.Add(NewScene);
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			HCRectangle Inner = InnerBounds;
			int Gap = Art.Gap;
			MyNew.Bounds = new System.Drawing.Rectangle(Inner.X + Gap, Inner.Y + Gap, Math.Max(90, MyNew.PreferredSize.Width), MyNew.PreferredSize.Height);
			MyViewer.Bounds = new HCRectangle(Inner.X, MyNew.Bottom + Gap, Inner.Width, Inner.Bottom - MyNew.Bottom - Gap);
			base.OnResize(e);
			Rendering = true;
		}
	}
}
