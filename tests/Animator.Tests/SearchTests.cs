/*
 * The toolbar search labels the movie's results with their scene (and finds scene names),
 * a click on the movie's own result shows the movie's properties, and a click on a frame's result
 * moves the movie to that frame's time.
 */
using System.Collections.Generic;
using System.Linq;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class SearchTests {
		[Fact]
		public void ResultsNameTheirSceneAndAClickReachesTheMovieOrTheFrameTime() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Scene First = Tab.Movie[0];
			Tab.Movie.Title = "Apple movie";
			First.Name = "Apple scene";
			First.Scripts.Add(new ScriptFrame { Time = 11, Script = new Script { Value = "apple();" }, ParentScene = First });
			string Name;
			Tab.Movie.Library.AddBox(out Name);
			Sprite Box = new Sprite(First[0]) { ItemName = Name };
			Box.AddFrame(new Frame(Box) { Time = 0 });
			Box.AddFrame(new Frame(Box) { Time = 21, Label = "Apple drop" });
			First[0].AddSprite(Box);
			Tab.SetPropertyObject(Tab.Movie.Library[Name]);

			ToolBar.Search("apple");
			SearchTab Found = TheProgram.Field<SearchTab>(TheProgram.Form, "MySearchTab");
			SearchResult[] Results = TheProgram.Field<List<SearchResult>>(TheProgram.Field<SearchViewer>(Found, "MyViewer"), "MyItems").ToArray();
			Assert.Equal(new[] { Lang.Get("Movie"), "Apple scene", "Apple scene (11)", "Apple scene • Layer 1 • Apple drop (21)", Lang.Get("HelpTrySearch") }, Results.Select(Result => Result.Name));

			Results[0].OnMouseUp(new HCMouseEvent());
			Assert.Equal("Movie", TheProgram.Tabs.SelectedId);
			Assert.Same(Tab.Movie, TheProgram.Field<PropertyEditor>(Tab, "MyProperties").GetObject());
			Results[3].OnMouseUp(new HCMouseEvent());
			Assert.Equal(21, LocalChange.Get(Tab.Movie).Time);
		}
	}
}
