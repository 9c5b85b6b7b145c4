/*
 * The stage draws the movie's sprites as their frames place them, turned ones included; after
 * a sprite is deleted on the stage, Undo and Redo leave nothing deleted selected.
 */
using System.Drawing;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	/// <summary>
	/// Renders a one-sprite movie into a 400 by 300 bitmap and scans every pixel, then drives the
	/// shared main form found by reflection through a sprite's delete, Undo and Redo. The second
	/// test starts a new movie in that form, so it depends on the program collection running tests
	/// one at a time.
	/// </summary>
	[Collection("Program")]
	public class StageTests {
		[Fact]
		public void TurnedTextIsDrawnWhereItsFramePutsIt() {
			Movie MyMovie = new Movie();
			string Name;
			MyMovie.Library.AddText("Turned", out Name);
			Layer MyLayer = MyMovie.CurrentScene[0];
			Sprite MySprite = new Sprite(MyLayer) { ItemName = Name };
			MyLayer.AddSprite(MySprite);
			MySprite.AddFrame(new Frame(MySprite) { X = 200, Y = 150, Angle = 30 });
			using (Bitmap Picture = new Bitmap(400, 300)) {
				using (Graphics Canvas = Graphics.FromImage(Picture)) {
					MyMovie.Render(new HCGraphics(Canvas), new HCRectangle(0, 0, 400, 300), 0, null, false, false, false, true);
				}
				int Inked = 0;
				for (int X = 0; X < 400; X++) {
					for (int Y = 0; Y < 300; Y++) {
						Color C = Picture.GetPixel(X, Y);
						// Any dark pixel, meaning red below 128, outside the box from 50,40 to
						// 350,260 around the frame's point 200,150 fails the test.
						if (C.R < 128 && (X < 50 || X > 350 || Y < 40 || Y > 260)) {
							Assert.Fail("ink far from the sprite at " + X + "," + Y);
						}
						if (C.R < 128) Inked++;
					}
				}
				// More than 20 dark pixels shows that the text was drawn at all.
				Assert.True(Inked > 20);
			}
		}

		[Fact]
		public void RedoOfADeleteLeavesNothingSelected() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Tab.OnToolBarSelect(null, "AddStar");
			Layer Row = Tab.Movie.CurrentScene[0];
			Sprite Star = new Sprite(Row) { ItemName = Tab.Movie.Library[0] };
			Row.AddSprite(Star);
			Star.AddFrame(new Frame(Star) { X = 100, Y = 100 });
			// Delete acts on this selected frame.
			LocalChange.Get(Tab.Movie).SelectedFrame = Star[0];
			TheProgram.Field<MovieEditor>(Tab, "MyMovie").RunShortcut("Delete");
			ToolBar.Run("Undo");
			// Undo brings back both the sprite and its selection.
			Assert.Same(Star[0], LocalChange.Get(Tab.Movie).SelectedFrame);

			ToolBar.Run("Redo");
			Assert.Equal(0, Row.Count);
			// Redo deletes the sprite again, so the selection must not keep pointing at its frame.
			Assert.Null(LocalChange.Get(Tab.Movie).SelectedFrame);
		}
	}
}
