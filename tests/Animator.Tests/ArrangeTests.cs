/*
 * The Align entries line up, size and space the selected items with one undo step; the
 * grid dialog turns the grid on and a dragged item snaps to it; the transform dialog moves and
 * turns the selection to typed values; behind the licence check, the guide dialog adds a guide
 * that Clear guides takes away, and Show rulers shows the rulers, hidden at the start, from which a
 * guide is dragged.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Application = System.Windows.Forms.Application;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	/// <summary>
	/// These tests share the xUnit collection named Program, so they don't run in parallel with the
	/// other tests in it; they all drive the one program form.
	/// </summary>
	[Collection("Program")]
	public class ArrangeTests {
		/// <summary>
		/// A new movie in the movie tab with a text sprite for each of the given frames.
		/// </summary>
		static Frame[] NewMovie(out AnimatorTab Tab, params Frame[] Places) {
			// The movie tab is read from the main form's private field; the sprites go into
			// whatever movie it holds after New.
			Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			return AddSprites(Tab.Movie, Places);
		}

		static Frame[] AddSprites(Movie Holder, params Frame[] Places) {
			// Every sprite goes on the first layer of the current scene with its own text item.
			// Frames are selected in the given order, so the last one ends up as the main selected
			// frame, which the transform test relies on.
			Layer MyLayer = Holder.CurrentScene[0];
			foreach (Frame Place in Places) {
				string Name;
				Holder.Library.AddText("Item", out Name);
				Sprite MySprite = new Sprite(MyLayer) { ItemName = Name };
				MyLayer.AddSprite(MySprite);
				Place.Parent = MySprite;
				MySprite.AddFrame(Place);
				LocalChange.Get(Holder).SelectFrame(Place);
			}
			return Places;
		}

		/// <summary>
		/// Runs Command, whose modal dialog of type T Drive fills in before it is closed with OK.
		/// </summary>
		static void WithDialog<T>(string Command, Action<T> Drive) where T : HCForm {
			// The modal dialog blocks ToolBar.Run, so a timer, whose ticks still run in the
			// dialog's message loop, polls every 100 ms for a visible T. Ok is pressed in any case
			// so Run returns; a window found after 20 seconds skips Drive, leaving Done false and
			// failing the test.
			bool Done = false;
			Timer Clock = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(20);
			Clock.Tick += (Sender, Args) => {
				T Window = Application.OpenForms.OfType<T>().FirstOrDefault(Item => Item.Visible);
				if (Window == null)
					return;
				Clock.Stop();
				if (DateTime.Now < Give) {
					Drive(Window);
					Done = true;
				}
				Window.OnDialogButton("Ok");
			};
			Clock.Start();
			ToolBar.Run(Command);
			Clock.Dispose();
			Assert.True(Done);
		}

		static void Click(HCControl Input) {
			// This sends a left press and release 4 pixels in from the top right corner straight
			// to the control's handlers, with no mouse move.
			HCMouseEvent Press = new HCMouseEvent { X = Input.Width - 4, Y = 4, Button = new MouseButtons(MouseButtons.Left) };
			Input.OnMouseDown(Press);
			Input.OnMouseUp(Press);
		}

		static void Type(HCControl Input, string Text) {
			// The input's text box is its one TextBox child; Single throws if there are none or
			// several.
			TheProgram.Type(Input.Controls.OfType<TextBox>().Single(), Text);
		}

		[Fact]
		public void TwoItemsAlignedLeftThenToOneWidthUndoInOneStepEach() {
			AnimatorTab Tab;
			// The text item is 100 pixels wide at zoom 1 and centred on X, so the second frame, at
			// zoom 2, spans 200 to 400; lining its left edge up with the first's at 50 puts its X
			// at 150. The first Undo brings back ZoomX 1 and leaves X, and the second brings back
			// X 300.
			Frame[] Frames = NewMovie(out Tab, new Frame(null) { X = 100, Y = 100 }, new Frame(null) { X = 300, Y = 300, ZoomX = 2 });
			ToolBar.Run("AlignLefts");
			Assert.Equal(new[] { 100.0, 150 }, Frames.Select(F => F.X));
			ToolBar.Run("AlignWidths");
			Assert.Equal(new[] { 2.0, 2 }, Frames.Select(F => F.ZoomX));
			Assert.False(LocalChange.Saved);
			ToolBar.Run("Undo");
			Assert.Equal(new[] { 1.0, 2 }, Frames.Select(F => F.ZoomX));
			Assert.Equal(new[] { 100.0, 150 }, Frames.Select(F => F.X));
			ToolBar.Run("Undo");
			Assert.Equal(new[] { 100.0, 300 }, Frames.Select(F => F.X));
		}

		/// <summary>
		/// Three frames: A spans 70 to 130 across and 50 to 150 down; B (flipped) 200 to 400 and
		/// 225 to 275; C, turned a quarter, 650 to 750 and 300 to 500. The stage is 800 by 600.
		/// </summary>
		[Theory]
		[InlineData("AlignLefts", "X", 100, 170, 120)]
		[InlineData("AlignRights", "X", 720, 650, 700)]
		[InlineData("AlignHCenters", "X", 410, 410, 410)]
		[InlineData("AlignTops", "Y", 100, 75, 150)]
		[InlineData("AlignBottoms", "Y", 450, 475, 400)]
		[InlineData("AlignVCenters", "Y", 275, 275, 275)]
		[InlineData("AlignWidths", "ZoomX", 2, -2, 2)]
		[InlineData("AlignHeights", "ZoomY", 1, 1, 1)]
		[InlineData("AlignSizes", "ZoomX", 2, -2, 2)]
		[InlineData("AlignSizes", "ZoomY", 1, 1, 1)]
		[InlineData("AlignSpaceH", "X", 100, 390, 700)]
		[InlineData("AlignSpaceV", "Y", 100, 225, 400)]
		[InlineData("AlignSpaceCentersH", "X", 100, 400, 700)]
		[InlineData("AlignSpaceCentersV", "Y", 100, 250, 400)]
		[InlineData("AlignCenterH", "X", 90, 290, 690)]
		[InlineData("AlignCenterV", "Y", 125, 275, 425)]
		public void EachAlignRule(string Rule, string Value, double A, double B, double C) {
			Movie Holder = new Movie();
			// With these boxes, AlignLefts moves each left edge to A's 70: B, 200 wide, gets X
			// 170, and C, 100 across once turned, gets X 120. AlignSpaceH keeps A and C and splits
			// the 320 free pixels into two gaps of 160, so B spans 290 to 490 with X 390.
			// AlignCenterH moves the group (70 to 750, centre 410) by -10 onto the stage centre
			// 400.
			Frame[] Frames = AddSprites(Holder,
				new Frame(null) { X = 100, Y = 100, ZoomX = 0.6 },
				new Frame(null) { X = 300, Y = 250, ZoomX = -2, ZoomY = 0.5 },
				new Frame(null) { X = 700, Y = 400, ZoomX = 2, Angle = 90 });
			// The rule is called by name, and values are rounded to 6 places so the turned box
			// compares exactly.
			typeof(AlignItems).GetMethod(Rule).Invoke(null, new object[] { Holder });
			PropertyInfo Read = typeof(Frame).GetProperty(Value);
			Assert.Equal(new[] { A, B, C }, Frames.Select(F => Math.Round((double)Read.GetValue(F, null), 6)));
		}

		[Fact]
		public void LockedItemsStayAndOneItemLeftIsNotAligned() {
			Movie Holder = new Movie();
			Frame[] Frames = AddSprites(Holder, new Frame(null) { X = 100 }, new Frame(null) { X = 300 });
			// With the first sprite locked only one item is left to move, so nothing is aligned
			// and RunUndo is expected to find no step.
			Frames[0].Parent.Lock = true;
			AlignItems.AlignLefts(Holder);
			Assert.Equal(new[] { 100.0, 300 }, Frames.Select(F => F.X));
			Assert.Null(LocalChange.Get(Holder).Undo.RunUndo());
		}

		[Fact]
		public void GridDialogTurnsTheGridOnAndADraggedItemSnapsToIt() {
			AnimatorTab Tab;
			Frame Item = NewMovie(out Tab, new Frame(null) { X = 203, Y = 147 })[0];
			WithDialog<MovieGridForm>("Grid", Window => {
				Click(TheProgram.Field<PropertyBoolean>(Window, "MyShowGrid"));
				Click(TheProgram.Field<PropertyBoolean>(Window, "MySnapToGrid"));
				Type(TheProgram.Field<PropertyInteger>(Window, "MyGridSize"), "25");
			});
			Assert.True(Tab.Movie.ShowGrid);
			Assert.True(Tab.Movie.SnapToGrid);
			Assert.Equal(25, Tab.Movie.GridSize);

			// The item's box runs from 153, 97: a drag of 30, 40 pixels puts its corner on 175, 125.
			MovieEditor Stage = TheProgram.Field<MovieEditor>(Tab, "MyMovie");
			Stage.Refresh();
			HCMouseEvent Press = new HCMouseEvent { X = 400 + 203, Y = 400 + 147, Button = new MouseButtons(MouseButtons.Left) };
			Stage.OnMouseMove(new HCMouseEvent { X = Press.X, Y = Press.Y });
			Stage.OnMouseDown(Press);
			Thread.Sleep(300);
			HCMouseEvent Drop = new HCMouseEvent { X = Press.X + 30, Y = Press.Y + 40, Button = Press.Button };
			Stage.OnMouseMove(Drop);
			Stage.OnMouseUp(Drop);
			// The snapped corner 175, 125 plus the half size of 50 gives the centre 225, 175.
			Assert.Equal(new[] { 225.0, 175 }, new[] { Item.X, Item.Y });
		}

		[Fact]
		public void TransformDialogMovesAndTurnsTheSelectionToTypedValues() {
			AnimatorTab Tab;
			Frame[] Frames = NewMovie(out Tab, new Frame(null) { X = 100, Y = 100, Angle = 10 }, new Frame(null) { X = 300, Y = 200 });
			WithDialog<TransformForm>("Transform", Window => {
				// The inputs come in the order they were added: X, Y, Width, Height, Angle. The
				// main frame is the second one: typing 250 over its X of 300 moves both frames by
				// -50, Width 150 gives both ZoomX 1.5, and Angle 45 adds 45, so the first frame
				// goes from 10 to 55.
				PropertyInteger[] Inputs = Window.Controls.OfType<PropertyInteger>().ToArray();
				Type(Inputs[0], "250");
				Type(Inputs[2], "150");
				Type(Inputs[4], "45");
			});
			// The main (last selected) frame gets the typed values; the other moves with it.
			Assert.Equal(new[] { 50.0, 250 }, Frames.Select(F => F.X));
			Assert.Equal(new[] { 1.5, 1.5 }, Frames.Select(F => F.ZoomX));
			Assert.Equal(new[] { 55.0, 45 }, Frames.Select(F => F.Angle));
			Assert.Equal(new[] { 100.0, 200 }, Frames.Select(F => F.Y));
		}

		[Fact]
		public void PaidGuideDialogAddsGuidesThatClearGuidesRemoves() {
			AnimatorTab Tab;
			NewMovie(out Tab);
			PropertyInfo Licensed = typeof(Keyboard).GetProperty("F5");
			Licensed.SetValue(null, true, null);
			try {
				WithDialog<GuideForm>("Guides", Window => {
					Type(TheProgram.Field<PropertyInteger>(Window, "MyPosition"), "400");
					Click(TheProgram.Field<PropertyButton>(Window, "MyAdd"));
					Click(TheProgram.Field<PropertyBoolean>(Window, "MyVertical"));
					Type(TheProgram.Field<PropertyInteger>(Window, "MyPosition"), "300");
					Click(TheProgram.Field<PropertyButton>(Window, "MyAdd"));
				});
				Scene Current = Tab.Movie.CurrentScene;
				// Each guide reads as its Vertical flag and value: the first keeps the dialog's
				// starting orientation, and the second follows the click on MyVertical.
				Assert.Equal(new[] { "True 400", "False 300" }, Enumerable.Range(0, Current.GuideCount).Select(I => Current.GetGuide(I).Vertical + " " + Current.GetGuide(I).Value));
				ToolBar.Run("ClearGuides");
				Assert.Equal(0, Current.GuideCount);
			} finally {
				Keyboard.F24();
			}
		}

		[Fact]
		public void PaidShowRulersShowsTheRulersHiddenAtTheStart() {
			AnimatorTab Tab;
			NewMovie(out Tab);
			RulerControl Rulers = TheProgram.Field<RulerControl>(Tab, "MyScrollMovie");
			// This presses the top strip at 100, 2 and reads the control's private Pressed field,
			// which is 0 while the rulers are hidden and 1 once they show.
			Func<int> PressedRuler = () => {
				Rulers.OnMouseDown(new HCMouseEvent { X = 100, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
				return TheProgram.Field<int>(Rulers, "Pressed");
			};
			Assert.Equal(0, TheProgram.Field<ScrollControl>(Rulers, "MyScroll").Top);
			Assert.Equal(0, PressedRuler());
			typeof(Keyboard).GetProperty("F5").SetValue(null, true, null);
			try {
				ToolBar.Run("ShowRulers");
				// Shown rulers push the scroll area down by a scroll bar's height; a second
				// ShowRulers hides them again.
				Assert.Equal(SystemInformation.HorizontalScrollBarHeight, TheProgram.Field<ScrollControl>(Rulers, "MyScroll").Top);
				Assert.Equal(1, PressedRuler());
				ToolBar.Run("ShowRulers");
				Assert.Equal(0, TheProgram.Field<ScrollControl>(Rulers, "MyScroll").Top);
			} finally {
				Keyboard.F24();
			}
		}
	}
}
