/*
 * Play opens the player window, which plays a movie with a moving star over time and
 * pauses and resumes from its control bar; a movie's start script controls playback, and a
 * movie that does not loop stops at its last frame. The editor stays on its scene when the
 * player has gone on to another.
 */
using System;
using System.Linq;
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;
using Timer = System.Windows.Forms.Timer;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class PlayerTests {
		/// <summary>
		/// A new movie with a star that moves right over 120 frames (10 seconds).
		/// </summary>
		static Movie NewMovingStar() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Tab.OnToolBarSelect(null, "AddStar");
			// Placed as the library's Add to timeline places it, then given a later key frame.
			Layer Row = Tab.Movie.CurrentScene[0];
			Sprite Star = new Sprite(Row) { ItemName = Tab.Movie.Library[0] };
			Row.AddSprite(Star);
			Star.AddFrame(new Frame(Star) { Time = 0, X = 100, Y = 300 });
			Star.AddFrame(new Frame(Star) { Time = 120, X = 700, Y = 300 });
			return Tab.Movie;
		}

		/// <summary>
		/// Runs the command Id, which opens the modal player, and calls Step every 100 ms inside
		/// it with the player's movie and bar until Step returns true; then closes the player.
		/// </summary>
		static void PlayWhile(string Id, Func<MoviePlayer, MovieControl, bool> Step) {
			Timer Clock = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(20);
			Clock.Tick += (Sender, Args) => {
				Form Window = Application.OpenForms.Cast<Form>().FirstOrDefault(Item => Item.GetType().Name == "Player" && Item.Visible);
				if (Window == null)
					return;
				if (Step(TheProgram.Field<MoviePlayer>(Window, "MyMovie"), TheProgram.Field<MovieControl>(Window, "MyControls")) || DateTime.Now > Give) {
					Clock.Stop();
					Window.Close();
				}
			};
			Clock.Start();
			ToolBar.Run(Id);
			Clock.Dispose();
		}

		static void Click(MovieControl Bar, string Part) {
			HCRectangle Box = Bar.GetPart(Part);
			Bar.OnMouseDown(new HCMouseEvent { X = Box.X + Box.Width / 2, Y = Box.Y + Box.Height / 2, Button = new MouseButtons(MouseButtons.Left) });
			Bar.OnMouseUp(new HCMouseEvent { X = Box.X + Box.Width / 2, Y = Box.Y + Box.Height / 2, Button = new MouseButtons(MouseButtons.Left) });
		}

		[Fact]
		public void PlaysOverTimeAndPausesAndResumes() {
			NewMovingStar();
			DateTime Began = DateTime.MinValue;
			double Played = -1, Paused = -1, StillPaused = -1, Resumed = -1;
			bool PlayingWhenPaused = true;
			PlayWhile("Play", (Player, Bar) => {
				if (Began == DateTime.MinValue)
					Began = DateTime.Now;
				double Seconds = (DateTime.Now - Began).TotalSeconds;
				if (Played < 0 && Seconds > 1) {
					Played = Player.Position;
					Click(Bar, "Play");
					Paused = Player.Position;
					PlayingWhenPaused = Player.IsPlaying;
				} else if (StillPaused < 0 && Seconds > 2) {
					StillPaused = Player.Position;
					Click(Bar, "Play");
				} else if (Seconds > 3) {
					Resumed = Player.Position;
					return true;
				}
				return false;
			});
			// About 12 frames a second: a second of play moves on several frames, not the whole movie.
			Assert.InRange(Played, 3, 60);
			Assert.False(PlayingWhenPaused);
			Assert.Equal(Paused, StillPaused);
			Assert.True(Resumed > StillPaused);
		}

		[Fact]
		public void StartScriptGoesToAFrameAndStops() {
			Movie Shown = NewMovingStar();
			Shown.OnStart.Value = "// start at the middle\nGotoAndStop(60);";
			double First = -1, Later = -1;
			bool Playing = true;
			DateTime Began = DateTime.MinValue;
			PlayWhile("Play", (Player, Bar) => {
				if (Began == DateTime.MinValue) {
					Began = DateTime.Now;
					First = Player.Position;
				}
				Later = Player.Position;
				Playing = Player.IsPlaying;
				return (DateTime.Now - Began).TotalSeconds > 1;
			});
			Assert.Equal(60, First);
			Assert.Equal(60, Later);
			Assert.False(Playing);
		}

		[Fact]
		public void PlayFromFrameStartsAtTheCurrentTime() {
			Movie Shown = NewMovingStar();
			LocalChange.Get(Shown).Time = 60;
			double First = -1;
			// Play from frame is a paid-version entry: the licence state is set to paid here, in the test alone.
			typeof(Keyboard).GetProperty("F5").SetValue(null, true, null);
			try {
				PlayWhile("PlayFromFrame", (Player, Bar) => {
					First = Player.Position;
					return true;
				});
			} finally {
				Keyboard.F24();
			}
			Assert.InRange(First, 60, 65);
		}

		[Fact]
		public void PlaySceneLeavesTheEditorOnItsScene() {
			Movie Shown = NewMovingStar();
			Shown.SceneList.Value.Add(new Scene { Name = "Scene 2", Parent = Shown });
			Scene First = Shown.CurrentScene;
			Scene Played = null;
			// Play scene is a paid-version entry: the licence state is set to paid here, in the test alone.
			typeof(Keyboard).GetProperty("F5").SetValue(null, true, null);
			try {
				PlayWhile("PlayScene", (Player, Bar) => {
					Player.SetScene(1);
					Played = Player.Movie.CurrentScene;
					return true;
				});
			} finally {
				Keyboard.F24();
			}
			Assert.Same(Shown[1], Played);
			Assert.Same(First, Shown.CurrentScene);
		}

		[Fact]
		public void MovieThatDoesNotLoopStopsAtItsLastFrame() {
			Movie Shown = NewMovingStar();
			Shown.Loop = false;
			Shown.Speed = 50;
			double Last = -1;
			bool Playing = true;
			PlayWhile("Play", (Player, Bar) => {
				Last = Player.Position;
				Playing = Player.IsPlaying;
				return !Playing;
			});
			Assert.False(Playing);
			Assert.Equal(120, Last);
		}
	}
}
