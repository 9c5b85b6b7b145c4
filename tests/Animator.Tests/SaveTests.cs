/*
 * A movie saved from the File menu opens again from its file with its settings and library.
 */
using System.IO;
using System.Linq;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class SaveTests {
		[Fact]
		public void SavedMovieOpensAgainWithItsItems() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Tab.OnToolBarSelect(null, "AddText");
			Tab.Movie.Width = 640;
			string Filename = Path.Combine(Path.GetTempPath(), "SaveTest" + System.Guid.NewGuid().ToString("N") + ".hani");
			Tab.Movie.Filename = Filename;
			ToolBar.Run("Save");
			Assert.True(LocalChange.Saved);

			ToolBar.Run("New");
			Assert.Equal(0, Tab.Movie.Library.Count);
			// A new movie counts as unsaved; the user answers No to saving it.
			LocalChange.Saved = true;
			TheProgram.Form.OpenFiles(new[] { Filename });
			Assert.Equal(Filename, Tab.Movie.Filename);
			Assert.Equal(640, Tab.Movie.Width);
			Assert.IsType<Text>(Tab.Movie.Library[Tab.Movie.Library[0]]);
		}
	}
}
