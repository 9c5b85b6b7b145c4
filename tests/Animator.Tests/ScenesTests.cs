/*
 * The Scenes command (a paid-version entry: the test sets the licence state to paid) opens the scene list; a scene added, renamed, moved and deleted there
 * through the list's button, rename box and menu becomes the movie's scenes on OK.
 */
using System;
using System.Linq;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using TextBox = System.Windows.Forms.TextBox;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	[Collection("Program")]
	public class ScenesTests {
		/// <summary>
		/// Right-clicks the row of the scene named Name and picks the menu entry Id.
		/// </summary>
		static void PickMenu(SceneListViewer Viewer, string Name, string Id) {
			NestItem Row = Viewer.FindObject(Viewer.SceneList.Value.Single(Item => Viewer.SceneList.GetTempName(Item) == Name));
			Row.OnMouseUp(new HCMouseEvent { X = 5, Y = 5, Button = new MouseButtons(MouseButtons.Right) });
			ContextMenuStrip Strip = TheProgram.Field<ContextMenuStrip>(TheProgram.Field<PopupMenu>(Viewer, "MyMenu"), "MyStrip");
			int Index = Enumerable.Range(0, TheProgram.Field<PopupMenu>(Viewer, "MyMenu").Count).Single(I => TheProgram.Field<PopupMenu>(Viewer, "MyMenu")[I].Id == Id);
			Strip.Items[Index].PerformClick();
			Strip.Close();
		}

		[Fact]
		public void EditedScenesReplaceTheMovieScenesOnOk() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Scene First = Tab.Movie[0];
			bool Done = false;
			Timer Clock = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(20);
			Clock.Tick += (Sender, Args) => {
				SceneListForm Window = Application.OpenForms.OfType<SceneListForm>().FirstOrDefault(Item => Item.Visible);
				if (Window == null)
					return;
				Clock.Stop();
				if (DateTime.Now < Give) {
					SceneListViewer Viewer = TheProgram.Field<SceneListViewer>(Window, "MyViewer");
					TheProgram.Field<Button>(Window, "MyNew").PerformClick();
					TheProgram.Field<Button>(Window, "MyNew").PerformClick();
					// Scene 1, Scene 2, Scene 3: rename the third, put it first, delete the second.
					Viewer.FindObject(Viewer.SceneList[2]).StartRename();
					TheProgram.Type(Viewer.FindObject(Viewer.SceneList[2]).Controls.OfType<TextBox>().Single(), "Ending");
					PickMenu(Viewer, "Ending", "MoveToStart");
					PickMenu(Viewer, "Scene 2", "Delete");
					Done = true;
				}
				Window.OnDialogButton("Ok");
			};
			Clock.Start();
			// Scenes is a paid-version entry: the licence state is set to paid here, in the test alone.
			typeof(Keyboard).GetProperty("F5").SetValue(null, true, null);
			try {
				ToolBar.Run("Scenes");
			} finally {
				Keyboard.F24();
			}
			Clock.Dispose();

			Assert.True(Done);
			Assert.Equal(new[] { "Ending", "Scene 1" }, Tab.Movie.SceneList.Value.Select(Item => Item.Name));
			Assert.Same(First, Tab.Movie[1]);
			Assert.Equal(1, Tab.Movie[0].LayerCount);
		}
	}
}
