/*
 * Plays a movie in a control: runs its timer, draws the current frame, feeds mouse and keys to
 * the movie's scripts and reports its position, debug output and the web pages it opens.
 * Time counts timeline frames within the current scene, 12 a second times the movie's speed, as
 * the exporters count it; the end of a scene goes on to the next, and the end of the last loops
 * or stops as the movie's Loop says, the way the exported page does. AutoPlay off starts paused.
 * As on the page, each shown sprite has its own clock from when it first shows, by which its
 * image sequence or nested timeline plays, also in a one-frame movie. Playing moves the movie
 * through its scenes; when the player stops, the movie is back on the scene it was given on.
 * The scripts are the page's JavaScript; the player runs their plain top-level calls of the play
 * controls (Play, Stop, Pause, Resume, GotoAndPlay, GotoAndStop, SetTime, SetFrame, PlayClip,
 * PlayLoop, PlayThenLoop, the Scene and GotoScene calls, SetCookie, Debug) with literal arguments,
 * and skips every other statement. The scripts of a frame run when playback reaches the frame;
 * OnStart on start, OnEnd at the end, OnClick, OnRelease, OnKeyPress and OnKeyRelease on input.
 */
using Drarevex.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Drarevex.Common.Animation {

	public class MoviePlayer : HCControl {
		static readonly Regex Call = new Regex(@"^([A-Za-z_]\w*)\s*\((.*)\)$", RegexOptions.Singleline);
		static readonly Regex Argument = new Regex(@"^\s*(""(?<s>[^""]*)""|'(?<s>[^']*)'|(?<n>-?\d+(\.\d+)?))\s*$");

		MoviePlayerHolder Holder;
		System.Windows.Forms.Timer Clock = new System.Windows.Forms.Timer { Interval = 20 };
		Stopwatch Watch = new Stopwatch();
		bool Playing;
		/// <summary>
		/// The frame within the current scene, and the whole frame whose scripts ran last.
		/// </summary>
		double Time;
		int LastIntTime = -1;
		double Speed = 1;
		/// <summary>
		/// PlayClip stops at EndTime; PlayLoop goes back to StartTime at EndTime.
		/// </summary>
		bool InClip, InLoop;
		double StartTime, EndTime;
		/// <summary>
		/// The own clock of each sprite shown: timeline frames since it first showed, at the
		/// movie's speed.
		/// </summary>
		Dictionary<Sprite, double> Clocks = new Dictionary<Sprite, double>();
		Movie MyMovie;
		/// <summary>
		/// The scene the movie was on when it was given; StopLoop puts it back.
		/// </summary>
		Scene GivenScene;

		public MoviePlayer(MoviePlayerHolder Holder) {
			this.Holder = Holder;
			IsSolid = true;
			Clock.Tick += Clock_Tick;
		}

		public Movie Movie {
			get { return MyMovie; }
			set {
				MyMovie = value;
				GivenScene = value.CurrentScene;
			}
		}
		/// <summary>
		/// Pauses the timer without changing IsPlaying, while another view covers the movie.
		/// </summary>
		public bool Freeze { get; set; }

		public bool IsPlaying {
			get { return Playing; }
		}

		/// <summary>
		/// The frame shown, within the current scene.
		/// </summary>
		public double Position {
			get { return Time; }
		}

		/// <summary>
		/// Raised with the current frame and the length of the scene.
		/// </summary>
		public event VIntInt OnPositionChanged;
		public event Action<bool> OnPlayingChanged;
		/// <summary>
		/// Raised with a line that the movie's scripts write to the debug log.
		/// </summary>
		public event VString OnAddDebug;
		/// <summary>
		/// Raised with the address, the target frame name and the form values to post.
		/// </summary>
		public event Action<string, string, Dictionary<string, string>> OnOpenWebPage;
		/// <summary>
		/// Raised when a script scrolls the page: by an offset (true) or to a position.
		/// </summary>
		public event Action<bool, int, int> OnScroll;

		/// <summary>
		/// Starts playing from the movie's shown scene and time: runs OnStart and the scripts of
		/// the first frame, and starts paused when the movie does not play by itself.
		/// </summary>
		public void Start() {
			Time = Movie.ShownTime;
			LastIntTime = -1;
			Speed = Movie.Speed;
			InClip = InLoop = false;
			Clocks.Clear();
			SetPlaying(Movie.AutoPlay);
			RunScript(Movie.OnStart);
			Watch.Restart();
			Clock.Start();
			Tick(0);
		}

		public void Pause() {
			SetPlaying(false);
		}

		public void Resume() {
			SetPlaying(true);
		}

		public void StopLoop() {
			Clock.Stop();
			Watch.Stop();
			SetPlaying(false);
			Movie.MoveToScene(GivenScene);
		}

		public void GotoAndPlay(double Time) {
			InClip = InLoop = false;
			MoveTo(Time);
			SetPlaying(true);
		}

		public void GotoAndStop(double Time) {
			InClip = InLoop = false;
			MoveTo(Time);
			SetPlaying(false);
		}

		/// <summary>
		/// Shows the scene at Index from its first frame, playing or not as before.
		/// </summary>
		public void SetScene(int Index) {
			ShowScene(Movie[Index]);
			MoveTo(0);
		}

		public void RunOnKeyPress(int Key) {
			RunScript(Movie.OnKeyPress);
		}

		public void RunOnKeyRelease(int Key) {
			RunScript(Movie.OnKeyRelease);
		}

		/// <summary>
		/// Hides the form controls (inputs, web pages, videos) the movie shows over the stage.
		/// </summary>
		public void HideControls() {
			foreach (System.Windows.Forms.Control Item in Controls)
				Item.Visible = false;
		}

		/// <summary>
		/// Removes those controls altogether.
		/// </summary>
		public void ClearControlItems() {
			while (Controls.Count > 0)
				Controls[0].Dispose();
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.Clear(Movie == null ? new HCColor(0, 0, 0) : Movie.BackColor);
			if (Movie != null && Movie.CurrentScene != null)
				SceneRenderer.Render(Movie, e.Graphics, new HCRectangle(0, 0, Width, Height), Time, null, false, false, false, true, null, Clocks);
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (Movie != null && !Movie.UseRelease)
				RunScript(Movie.OnClick);
		}

		public override void OnMouseUp(HCMouseEvent e) {
			if (Movie != null && Movie.UseRelease)
				RunScript(Movie.OnRelease);
		}

		void Clock_Tick(object Sender, EventArgs e) {
			double Seconds = Watch.Elapsed.TotalSeconds;
			Watch.Restart();
			if (Freeze || Movie == null)
				return;
			// 12 frames a second; a late tick moves on one frame at most, as the page does.
			Tick(Math.Max(-1, Math.Min(1, Seconds * 12)));
		}

		/// <summary>
		/// Moves on by Span frames times the speed while playing, passes scene ends, runs the
		/// scripts of a newly reached frame, moves the clocks of the sprites shown on by Span
		/// frames times the speed (playing or not, as the page does) and shows the result.
		/// </summary>
		void Tick(double Span) {
			if (Playing)
				Time += Span * Speed;
			if (InClip && ((Speed > 0 && Time >= EndTime) || (Speed < 0 && Time <= EndTime))) {
				Time = EndTime;
				SetPlaying(false);
			}
			if (InLoop && ((Speed > 0 && Time >= EndTime) || (Speed < 0 && Time <= EndTime)))
				Time = StartTime;
			if (Playing && !InClip && !InLoop)
				PassEnd();
			int IntTime = (int)Time;
			if (IntTime != LastIntTime) {
				LastIntTime = IntTime;
				Scene Current = Movie.CurrentScene;
				for (int i = 0; i < Current.Scripts.Count; i++)
					if (Current.Scripts[i].Time == IntTime)
						RunScript(Current.Scripts[i].Script);
			}
			double Shown;
			for (int i = 0; i < Movie.CurrentScene.LayerCount; i++)
				for (int j = 0; j < Movie.CurrentScene[i].Count; j++) {
					Sprite Item = Movie.CurrentScene[i][j];
					if (Item.StateAt(Time) != null)
						Clocks[Item] = Clocks.TryGetValue(Item, out Shown) ? Shown + Span * Speed : 0;
				}
			Invalidate();
			if (OnPositionChanged != null)
				OnPositionChanged((int)Time, Movie.CurrentScene.LastTime);
		}

		/// <summary>
		/// Past the end of the scene (or before its start when playing backwards): the next scene,
		/// or at the movie's end back to the first scene when it loops, else stop there.
		/// </summary>
		void PassEnd() {
			int Length = Movie.CurrentScene.LastTime;
			int Index = Movie.SceneList.Value.IndexOf(Movie.CurrentScene);
			if (Speed > 0 && Time > Length) {
				if (Index < Movie.SceneCount - 1 || Movie.Loop) {
					ShowScene(Movie[(Index + 1) % Movie.SceneCount]);
					LastIntTime = -1;
					MoveTo(0);
				} else {
					SetPlaying(false);
					Time = Length;
					RunScript(Movie.OnEnd);
				}
			} else if (Speed < 0 && Time < 0) {
				if (Index > 0 || Movie.Loop) {
					ShowScene(Movie[(Index + Movie.SceneCount - 1) % Movie.SceneCount]);
					LastIntTime = -1;
					MoveTo(Movie.Loop && Movie.SceneCount == 1 ? 0 : Movie.CurrentScene.LastTime);
				} else {
					SetPlaying(false);
					Time = 0;
				}
			}
		}

		void MoveTo(double NewTime) {
			Time = NewTime;
			Invalidate();
		}

		/// <summary>
		/// Makes NewScene the shown one; the scripts of its frame run on the next tick.
		/// </summary>
		void ShowScene(Scene NewScene) {
			if (NewScene != Movie.CurrentScene)
				LastIntTime = -1;
			Movie.MoveToScene(NewScene);
		}

		void SetPlaying(bool Value) {
			if (Playing == Value)
				return;
			Playing = Value;
			if (OnPlayingChanged != null)
				OnPlayingChanged(Value);
		}

		/// <summary>
		/// Runs the plain top-level calls of the script whose arguments are literals.
		/// </summary>
		void RunScript(string Script) {
			if (string.IsNullOrEmpty(Script))
				return;
			Script = Regex.Replace(Script, @"//[^\n]*|/\*.*?\*/", "", RegexOptions.Singleline);
			foreach (string Statement in Script.Split(';', '\n')) {
				Match Found = Call.Match(Statement.Trim());
				if (!Found.Success)
					continue;
				List<object> Values = new List<object>();
				bool Literal = true;
				if (Found.Groups[2].Value.Trim().Length > 0)
					foreach (string Item in Found.Groups[2].Value.Split(',')) {
						Match Value = Argument.Match(Item);
						if (!Value.Success) {
							Literal = false;
							break;
						}
						Values.Add(Value.Groups["s"].Success ? (object)Value.Groups["s"].Value : double.Parse(Value.Groups["n"].Value, CultureInfo.InvariantCulture));
					}
				if (Literal)
					RunCall(Found.Groups[1].Value, Values);
			}
		}

		void RunCall(string Name, List<object> Values) {
			double A = Values.Count > 0 && Values[0] is double ? (double)Values[0] : 0;
			double B = Values.Count > 1 && Values[1] is double ? (double)Values[1] : 0;
			double C = Values.Count > 2 && Values[2] is double ? (double)Values[2] : 0;
			int Index = Movie.SceneList.Value.IndexOf(Movie.CurrentScene);
			switch (Name) {
				case "Play":
					InClip = InLoop = false;
					SetPlaying(true);
					break;
				case "Stop":
					InClip = InLoop = false;
					SetPlaying(false);
					break;
				case "Pause":
					SetPlaying(false);
					break;
				case "Resume":
					SetPlaying(true);
					break;
				case "GotoAndPlay":
					GotoAndPlay(A);
					break;
				case "GotoAndStop":
					GotoAndStop(A);
					break;
				case "SetTime":
					Time = A;
					break;
				case "SetFrame":
					Time = (int)A;
					break;
				case "PlayClip":
					InClip = true;
					InLoop = false;
					Time = A;
					EndTime = B;
					SetPlaying(true);
					break;
				case "PlayLoop":
				case "PlayThenLoop":
					InClip = false;
					InLoop = true;
					Time = A;
					StartTime = Name == "PlayLoop" ? A : B;
					EndTime = Name == "PlayLoop" ? B : C;
					SetPlaying(true);
					break;
				case "SceneNext":
					LoadScene((Index + 1) % Movie.SceneCount, 0, Playing);
					break;
				case "ScenePrevious":
					LoadScene((Index + Movie.SceneCount - 1) % Movie.SceneCount, 0, Playing);
					break;
				case "SceneFirst":
					LoadScene(0, 0, Playing);
					break;
				case "SceneLast":
					LoadScene(Movie.SceneCount - 1, 0, Playing);
					break;
				case "GotoSceneIndex":
					LoadScene((int)A - 1, 0, Playing);
					break;
				case "GotoSceneIndexAndPlay":
				case "GotoSceneIndexAndStop":
					LoadScene((int)A - 1, B, Name.EndsWith("Play"));
					break;
				case "GotoSceneName":
				case "GotoSceneNameAndPlay":
				case "GotoSceneNameAndStop":
					Index = Movie.SceneList.Value.FindIndex(Item => Item.Name == Values[0] as string);
					LoadScene(Index, Name == "GotoSceneName" ? 0 : B, Name == "GotoSceneName" ? Playing : Name.EndsWith("Play"));
					break;
				case "SetCookie":
					Movie.Cookies[Values[0] as string] = Convert.ToString(Values[1], CultureInfo.InvariantCulture);
					break;
				case "Debug":
					if (OnAddDebug != null)
						OnAddDebug(Convert.ToString(Values.Count > 0 ? Values[0] : "", CultureInfo.InvariantCulture));
					break;
			}
		}

		/// <summary>
		/// Shows the scene at Index (none when it is out of range) from NewTime, playing or not.
		/// </summary>
		void LoadScene(int Index, double NewTime, bool Play) {
			if (Index < 0 || Index >= Movie.SceneCount)
				return;
			ShowScene(Movie[Index]);
			InClip = InLoop = false;
			MoveTo(NewTime);
			SetPlaying(Play);
		}
	}
}
