/*
 * The Edit button of an image sequence's property panel opens the image list; images picked
 * from the library there, then reordered through the list's menu, become the sequence's images
 * on OK, while the list it had is left alone.
 */
using System;
using System.Linq;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Xunit;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	/// <summary>
	/// Tests in the xUnit collection "Program" run one at a time, so each can reset the shared
	/// program form, its movie and the static LocalChange.Saved flag without another test changing
	/// them in between.
	/// </summary>
	[Collection("Program")]
	public class ListsTests {
		[Fact]
		public void ImagesPickedInTheListBecomeTheSequenceImagesOnOk() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			// Marks the current movie as saved so New replaces it without a question about unsaved
			// changes.
			LocalChange.Saved = true;
			ToolBar.Run("New");
			// AddItem returns the name the drawing is stored under; the combo box is set by that
			// name and the final assertion compares those names.
			string Sun = Tab.Movie.Library.AddItem(new Drawing());
			string Moon = Tab.Movie.Library.AddItem(new Drawing());
			ImageSequence Sequence = new ImageSequence();
			// Before keeps the sequence's own list object, so the last assertion can check that OK
			// stored a new list rather than filling this one.
			ImageList Before = Sequence.ImageList;
			Tab.SetPropertyObject(Sequence, Tab.Movie.Library.AddItem(Sequence));
			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			PropertyButton Edit = Panel.Controls.OfType<PropertyButton>().First(Row => Row.Visible);

			bool Done = false;
			Timer Clock = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(20);
			// The Edit click does not return while the modal list window is open, so this timer
			// tick does the steps inside that window and ends it with OK.
			Clock.Tick += (Sender, Args) => {
				ImageListForm Window = Application.OpenForms.OfType<ImageListForm>().FirstOrDefault(Item => Item.Visible);
				if (Window == null)
					return;
				// Stops first so no later tick acts again on the same window.
				Clock.Stop();
				// Past the 20-second deadline the steps are skipped and the window is only closed,
				// so Done stays false and the test fails instead of hanging.
				if (DateTime.Now < Give) {
					ComboBox Images = TheProgram.Field<ComboBox>(Window, "MyImages");
					// Each selection followed by New appends the selected image, giving Sun then
					// Moon.
					Images.SelectedItem = Sun;
					TheProgram.Field<Button>(Window, "MyNew").PerformClick();
					Images.SelectedItem = Moon;
					TheProgram.Field<Button>(Window, "MyNew").PerformClick();
					// Sun, Moon: reversed through the menu of the first row.
					ImageListViewer Viewer = TheProgram.Field<ImageListViewer>(Window, "MyViewer");
					PopupMenu Menu = TheProgram.Field<PopupMenu>(Viewer, "MyMenu");
					// A right-button release on Sun's row opens the viewer's popup menu.
					Viewer.FindObject(Tab.Movie.Library[Sun]).OnMouseUp(new HCMouseEvent { X = 5, Y = 5, Button = new MouseButtons(MouseButtons.Right) });
					ContextMenuStrip Strip = TheProgram.Field<ContextMenuStrip>(Menu, "MyStrip");
					// Single throws unless exactly one menu entry has the Id "Reverse"; its index
					// is then used for the strip's item.
					Strip.Items[Enumerable.Range(0, Menu.Count).Single(I => Menu[I].Id == "Reverse")].PerformClick();
					Strip.Close();
					Done = true;
				}
				Window.OnDialogButton("Ok");
			};
			Clock.Start();
			Edit.OnMouseDown(new HCMouseEvent { X = Edit.Width - 4, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
			Edit.OnMouseUp(new HCMouseEvent { X = Edit.Width - 4, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
			Clock.Dispose();

			Assert.True(Done);
			// After Reverse, the sequence holds Moon then Sun.
			Assert.Equal(new[] { Moon, Sun }, Sequence.ImageList.Value.Select(Item => Item.Name));
			Assert.Equal(0, Before.Count);
		}
	}
}
