/*
 * The main window opens on the start page, in English, as the free version, and a
 * start-page button runs its command.
 */
using System.Linq;
using DalraNia;
using DalraNia.Controls;
using Drarevex.Core.Languages;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class StartTests {
		[Fact]
		public void OpensOnTheStartPageInEnglishAsTheFreeVersion() {
			AnimatorForm Form = TheProgram.Form;
			Assert.Equal("Start", TheProgram.FirstTab);
			Assert.EndsWith("[" + Lang.Get("FreeVersion") + "]", Form.Text);
			StartTab Start = (StartTab)TheProgram.Tabs[TheProgram.Tabs.FindIndex("Start")].Control;
			string[] Titles = Start.Controls.OfType<StartButton>().Select(B => B.Title.Text).ToArray();
			Assert.Contains("Start a new movie", Titles);
			Assert.DoesNotContain(Titles, T => T.StartsWith("~"));
			// The free version offers the trial, not the purchase of a key.
			Assert.Contains(Start.Controls.OfType<StartButton>(), B => B.Id == "TryPro");
		}

		[Fact]
		public void StartButtonRunsItsCommand() {
			TheProgram.Form.ToString();
			Drarevex.Core.LocalChange.Saved = true;
			StartTab Start = (StartTab)TheProgram.Tabs[TheProgram.Tabs.FindIndex("Start")].Control;
			StartButton New = Start.Controls.OfType<StartButton>().First(B => B.Id == "New");
			New.OnMouseDown(new Drarevex.Core.HCMouseEvent { X = 2, Y = 2 });
			New.OnMouseUp(new Drarevex.Core.HCMouseEvent { X = 2, Y = 2 });
			Assert.Equal("Movie", TheProgram.Tabs.SelectedId);
		}
	}

	[CollectionDefinition("Program", DisableParallelization = true)]
	public class ProgramCollection {
	}
}
