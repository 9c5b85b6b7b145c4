/*
 * The Edit button of the movie's loader in the property panel opens the Loader tab, a
 * setting changed there reaches the movie's loader, and Undo takes it back.
 */
using System.Linq;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class LoaderTests {
		[Fact]
		public void LoaderEditOpensTheLoaderTabAndAChangeReachesTheMovie() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			// After New, the panel shows the new movie.
			Assert.Same(Tab.Movie, Panel.GetObject());
			// Single throws unless exactly one button row is named "Loader".
			PropertyButton Edit = Panel.Controls.OfType<PropertyButton>().Single(B => B.Name.Text == "Loader");
			// The same event is used for the press and the release, so together they make a click
			// near the button's right edge.
			HCMouseEvent Click = new HCMouseEvent { X = Edit.Width - 4, Y = 2, Button = new MouseButtons(MouseButtons.Left) };
			Edit.OnMouseDown(Click);
			Edit.OnMouseUp(Click);
			Assert.Equal("Loader", TheProgram.Tabs.SelectedId);
			LoaderTab Page = (LoaderTab)TheProgram.Tabs.CurrentControl;

			PropertyEditor Settings = TheProgram.Field<PropertyEditor>(Page, "MyProperties");
			Assert.Same(Tab.Movie.Loader, Settings.GetObject());
			PropertyInteger Timeout = Settings.Controls.OfType<PropertyInteger>().Single(R => R.Visible && R.Name.Text == "Sound wait");
			// Typing 25 in the Sound wait box changes the loader's AudioTimeout at once, without
			// another step.
			TheProgram.Type(Timeout.Controls.OfType<System.Windows.Forms.TextBox>().Single(), "25");
			Assert.Equal(25, Tab.Movie.Loader.AudioTimeout);

			ToolBar.Run("Undo");
			// Undo gives back 10, the value the new movie's loader started with.
			Assert.Equal(10, Tab.Movie.Loader.AudioTimeout);
		}
	}
}
