/*
 * The time part of the timeline. A double click there gives a sprite a key frame at a
 * later time (the stage shows the sprite between its key frames) or adds a frame script, which
 * is saved with the movie and deleted with Delete; frames copied on one sprite's row paste on
 * another's at the current time; a curved path runs along an arc.
 */
using System.IO;
using System.Linq;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class TimelineTests {
		/// <summary>
		/// A new movie whose first layer holds a sprite for each X, with one key frame at 0 there;
		/// the timeline's rows are built for it.
		/// </summary>
		static TimeLineLabels NewMovie(out AnimatorTab Tab, params double[] Xs) {
			Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Layer MyLayer = Tab.Movie.CurrentScene[0];
			foreach (double X in Xs) {
				Sprite Item = new Sprite(MyLayer) { ItemName = "Item" + X };
				Item.AddFrame(new Frame(Item) { X = X, Y = 50 });
				MyLayer.AddSprite(Item);
			}
			TimeLineLabels Labels = TheProgram.Field<TimelineScroll>(Tab, "MyScrollTimeLine").TimeLine;
			Labels.Width = 1000;
			Labels.Refresh();
			return Labels;
		}

		/// <summary>
		/// Double clicks the time part of Row at frame Time (8 pixels a frame after the 225 of the labels).
		/// </summary>
		static void DoubleClick(TimeLineLabels Labels, HCControl Row, int Time) {
			HCMouseEvent Press = new HCMouseEvent { X = 225 + Time * 8 + 4, Y = Row.Top + 2, Button = new MouseButtons(MouseButtons.Left) };
			Labels.OnMouseDown(Press);
			Labels.OnMouseUp(Press);
			Labels.OnMouseDown(Press);
			Labels.OnDoubleClick();
			Labels.OnMouseUp(Press);
		}

		[Fact]
		public void DoubleClickMakesAKeyFrameTheSpriteMovesTo() {
			AnimatorTab Tab;
			TimeLineLabels Labels = NewMovie(out Tab, 100);
			Sprite Item = Tab.Movie.CurrentScene[0][0];
			DoubleClick(Labels, Labels.Controls.OfType<TimelineSprite>().Single(), 20);

			Assert.Equal(new[] { 0, 20 }, Enumerable.Range(0, Item.Count).Select(I => Item[I].Time));
			Assert.Same(Item[1], LocalChange.Get(Tab.Movie).SelectedFrame);
			Item[1].X = 300;
			Assert.Equal(200, Item.StateAt(10).X, 6);

			Tab.OnToolBarSelect(null, "Undo");
			Assert.Equal(1, Item.Count);
		}

		[Fact]
		public void FrameScriptFromTheScriptRowIsSavedAndDeleted() {
			AnimatorTab Tab;
			TimeLineLabels Labels = NewMovie(out Tab);
			DoubleClick(Labels, Labels.Controls.OfType<TimelineScript>().Single(), 5);
			ScriptFrame Added = (ScriptFrame)LocalChange.Get(Tab.Movie).SelectedFrame;
			Assert.Equal(5, Added.Time);
			// What the script editor writes.
			Added.Script.Value = "Stop();";
			string Filename = Path.Combine(Path.GetTempPath(), "TimelineTest" + System.Guid.NewGuid().ToString("N") + ".hani");
			Tab.Movie.Filename = Filename;
			ToolBar.Run("Save");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			LocalChange.Saved = true;
			TheProgram.Form.OpenFiles(new[] { Filename });

			FrameScripts Scripts = Tab.Movie.CurrentScene.Scripts;
			Assert.Equal(1, Scripts.Count);
			Assert.Equal(5, Scripts[0].Time);
			Assert.Equal("Stop();", Scripts[0].Script.Value);
			LocalChange.Get(Tab.Movie).SelectedFrame = Scripts[0];
			Labels.RunShortcut("Delete");
			Assert.Equal(0, Scripts.Count);
		}

		[Fact]
		public void FramesCopiedOnOneRowPasteOnAnotherAtTheCurrentTime() {
			AnimatorTab Tab;
			TimeLineLabels Labels = NewMovie(out Tab, 100, 400);
			Layer MyLayer = Tab.Movie.CurrentScene[0];
			Sprite From = Enumerable.Range(0, 2).Select(I => MyLayer[I]).Single(Item => Item.ItemName == "Item100");
			Sprite To = Enumerable.Range(0, 2).Select(I => MyLayer[I]).Single(Item => Item.ItemName == "Item400");
			From.AddFrame(new Frame(From) { Time = 20, X = 300 });
			LocalState State = LocalChange.Get(Tab.Movie);
			State.SelectedFrame = From[0];
			State.SelectFrame(From[1]);
			TimelineSprite[] Rows = Labels.Controls.OfType<TimelineSprite>().ToArray();
			Rows.Single(Row => Row.Sprite == From).RunShortcut("Copy");
			State.Time = 30;
			Rows.Single(Row => Row.Sprite == To).RunShortcut("Paste");

			Assert.Equal(new[] { 0, 30, 50 }, Enumerable.Range(0, To.Count).Select(I => To[I].Time));
			Assert.Equal(new[] { 400.0, 100, 300 }, Enumerable.Range(0, To.Count).Select(I => To[I].X));
			Assert.Equal(2, From.Count);
		}

		[Fact]
		public void PasteOnALayerMakesASpriteForEachItemAndReplacesScriptsOfTheSameTime() {
			AnimatorTab Tab;
			NewMovie(out Tab, 100);
			Scene Current = Tab.Movie.CurrentScene;
			Sprite Copied = Current[0][0];
			Current.Scripts.Add(new ScriptFrame { Time = 3, Script = new Script { Value = "Old();" }, ParentScene = Current });
			string Xml = MovieXml.FramesToXml(new ITimelineFrame[] { Copied[0], new ScriptFrame { Time = 2, Script = new Script { Value = "New();" } } });
			LocalState State = LocalChange.Get(Tab.Movie);
			State.Time = 1;
			State.PasteXml(Xml, Current[0], null);

			Assert.Equal(2, Current[0].Count);
			Sprite Made = Current[0][0];
			Assert.Equal("Item100", Made.ItemName);
			Assert.Equal(1, Made[0].Time);
			Assert.Equal(new[] { "New();" }, Enumerable.Range(0, Current.Scripts.Count).Select(I => Current.Scripts[I].Script.Value));
			Assert.Equal(2, State.SelectedFrameCount);
		}

		[Fact]
		public void CurvedPathRunsAlongAnArcThatBulgesByItsCurve() {
			foreach (double Curve in new[] { 100.0, -50 }) {
				CurveDetails Arc = CurveDetails.GetCurve(0, 0, 200, 0, Curve);
				double Start = Arc.StartAngle * System.Math.PI / 180;
				double Middle = (Arc.StartAngle + Arc.SweepAngle / 2) * System.Math.PI / 180;
				double End = (Arc.StartAngle + Arc.SweepAngle) * System.Math.PI / 180;
				Assert.Equal(0, Arc.Center.X + Arc.Radius * System.Math.Cos(Start), 6);
				Assert.Equal(200, Arc.Center.X + Arc.Radius * System.Math.Cos(End), 6);
				Assert.Equal(0, Arc.Center.Y + Arc.Radius * System.Math.Sin(End), 6);
				// Moving right, a positive curve bulges up (y down), by Curve % of half the way.
				Assert.Equal(100, Arc.Center.X + Arc.Radius * System.Math.Cos(Middle), 6);
				Assert.Equal(-Curve, Arc.Center.Y + Arc.Radius * System.Math.Sin(Middle), 6);
			}
		}
	}
}
