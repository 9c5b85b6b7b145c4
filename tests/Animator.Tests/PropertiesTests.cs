/*
 * The property panel shows the movie; a width typed into it changes the movie and the stage,
 * a width the panel refuses changes nothing, and Undo brings the old width back into the movie
 * and the panel. A font is edited in its own rows, and undo gives the old font back.
 */
using System.Linq;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class PropertiesTests {
		static System.Windows.Forms.TextBox BoxOf(PropertyEditor Panel, string Name) {
			PropertyInteger Row = Panel.Controls.OfType<PropertyInteger>().Single(R => R.Visible && R.Name.Text == Name);
			return Row.Controls.OfType<System.Windows.Forms.TextBox>().Single();
		}

		[Fact]
		public void WidthTypedInThePanelChangesTheMovieAndUndoRestoresIt() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			Assert.Same(Tab.Movie, Panel.GetObject());
			Assert.Equal("800", BoxOf(Panel, "Width").Text);

			TheProgram.Type(BoxOf(Panel, "Width"), "300");
			Assert.Equal(300, Tab.Movie.Width);
			// Below the attribute's Min of 1: refused, the box shows the width again.
			TheProgram.Type(BoxOf(Panel, "Width"), "0");
			Assert.Equal(300, Tab.Movie.Width);
			Assert.Equal("300", BoxOf(Panel, "Width").Text);

			ToolBar.Run("Undo");
			Assert.Equal(800, Tab.Movie.Width);
			Assert.Equal("800", BoxOf(Panel, "Width").Text);
		}

		[Fact]
		public void FontRowsChangeACopyOfTheFontSoUndoGetsTheOldOneBack() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Loader Loader = Tab.Movie.Loader;
			Loader.LoaderType = LoaderTypes.Custom;
			WebFont Old = Loader.LoaderPercentageFont;
			Tab.SetPropertyObject(Loader, null);
			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");

			// The text font's rows stay hidden while ShowLoaderText is off: one Font size row.
			TheProgram.Type(BoxOf(Panel, "Font size"), "30");
			Assert.Equal(30, Loader.LoaderPercentageFont.FontSize);
			Assert.Equal(12, Old.FontSize);

			ToolBar.Run("Undo");
			Assert.Same(Old, Loader.LoaderPercentageFont);
			Assert.Equal("12", BoxOf(Panel, "Font size").Text);
		}
	}
}
