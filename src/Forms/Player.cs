/*
 * Plays a movie in a dialog that switches between three views: the movie, the movie with a debug
 * log, and an embedded web page. The constructor nests the MoviePlayer inside a MoviePlayerHolder
 * inside a DebugHolder, wires the MovieControl bar's events to playback actions, and wires the
 * player's events back to the bar. One shared instance is created by the static Show, loaded by
 * SetMovie (which also sizes the window) and shown modally. Playback starts in OnShown. SetState
 * is the only place that changes view, and it freezes the movie while a page is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Common;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.AudioVideo;
using Drarevex.Core.Debugging;
using System.Diagnostics;
using System.Drawing;

namespace DalraNia.Forms {
    internal class Player : HCForm {
        #region Variables

        /// <summary>
        /// Runs the movie. Its Movie is only assigned in SetMovie, which is why the cookie handler
        /// checks it for null.
        /// </summary>
        private MoviePlayer MyMovie;
        private MoviePlayerHolder MyHolder;
        /// <summary>
        /// The single shared player reused by Show. It is reset to null when the form is disposed,
        /// so the next Show builds a fresh one.
        /// </summary>
        private static Player MyPlayer;
        private MovieControl MyControls;
        /// <summary>
        /// The current view. SetState compares against it, so a request for the view already
        /// showing does nothing beyond the console log.
        /// </summary>
        private PlayerState State;
        /// <summary>
        /// The embedded web page viewer. It is created the first time the Page view is entered and
        /// is null until then, hence the null checks wherever it is hidden or resized.
        /// </summary>
        private PageViewer MyPage;
        private DebugHolder MyDebugH;
        /// <summary>
        /// The scene that SetMovie's start time landed in; Restart returns here.
        /// </summary>
        private Scene MyStartScene;

        #endregion
        #region Constructors

        public Player()
            : base(true, false) {
            this.MyHolder = new MoviePlayerHolder();
            this.MyDebugH = new DebugHolder();
            // Rendering stays off while children are added and events wired, and is switched back
            // on at the end. Every layout change in this class uses the same off/on bracket, and
            // new changes should follow it.
            this.Rendering = false;
            this.Icon = ImageManager.GetIconFromImage("Play");
            this.CenterParent();
            String Version = Tools.Version.ToString();
            this.Text = Drarevex.Core.Languages.Lang.Get("Player");
            // The nesting is DebugHolder, then MoviePlayerHolder, then MoviePlayer. The holder is
            // passed to the player's constructor and then given the player as its control, so both
            // links exist.
            this.Controls.Add(this.MyDebugH);
            this.MyDebugH.Control = this.MyHolder;

            this.MyMovie = new MoviePlayer(this.MyHolder);
            this.MyHolder.Control = this.MyMovie;

            // The same setting, with the same default of true, is read again in SetMovie and
            // OnResize. Sizing and layout only match while all three reads agree.
            bool ShowControls = Drarevex.Core.SoftwareSettings.GetBoolean("ShowMovieControls", true);
            this.MyControls = new MovieControl();
            this.MyControls.ShowSeconds = true;
            this.Controls.Add(this.MyControls);
            this.MyControls.OnPause += this.MyControls_OnPause;
            this.MyControls.OnRefresh += this.MyControls_OnRefresh;
            this.MyControls.OnResume += this.MyControls_OnResume;
            this.MyControls.OnRestart += this.MyControls_OnRestart;

            this.MyControls.Visible = ShowControls;
            this.MyControls.OnSelectFrame += this.MyControls_OnSelectFrame;
            this.MyControls.OnFullscreen += this.MyControls_OnFullscreen;
            this.MyControls.OnScene += this.MyControls_OnScene;
            this.MyControls.OnDebug += this.MyControls_OnDebug;
            this.MyControls.OnClearCookies += this.MyControls_OnClearCookies;
            this.MyMovie.OnPlayingChanged += this.MyMovie_OnPlayingChanged;
            this.MyMovie.OnPositionChanged += this.MyMovie_OnPositionChanged;
            this.MyMovie.OnAddDebug += this.MyMovie_OnAddDebug;
            this.MyMovie.OnOpenWebPage += this.MyMovie_OnOpenWebPage;
            this.MyMovie.OnScroll += this.MyMovie_OnScroll;

            this.Rendering = true;
        }

        /// <summary>
        /// When ScrollBy is true, the two values are a relative offset; otherwise they are an
        /// absolute position in the holder.
        /// </summary>
        private void MyMovie_OnScroll(Boolean ScrollBy, int Value2, int Value3) {
            if (ScrollBy) {
                this.MyHolder.ScrollBy(Value2, Value3);
            } else {
                this.MyHolder.ScrollTo(Value2, Value3);
            }
        }

        private void MyControls_OnClearCookies() {
            if (this.MyMovie.Movie != null) {
                this.MyMovie.Movie.Cookies.DeleteAll();
            }
        }

        private void MyControls_OnRefresh() {
            this.MyPage.Reload();
        }

        /// <summary>
        /// Switches to the Page view first, because SetState creates the viewer on first use. Only
        /// then is the URL and form data pushed, the target frame name stored, and the address
        /// shown in the bar.
        /// </summary>
        private void MyMovie_OnOpenWebPage(String Value1, String Value2, Dictionary<string, string> FormData) {
            this.Rendering = false;
            this.SetState(PlayerState.Page);
            this.MyPage.ForceUrl(Value1, FormData);
            this.MyPage.FrameName = Value2;
            this.MyControls.Address = Value1;
            this.Rendering = true;
        }

        private void MyMovie_OnAddDebug(String Value1) {
            this.MyDebugH.Add(Value1);
        }

        private void MyControls_OnDebug() {
            this.SetState(PlayerState.Debug);
        }

        /// <summary>
        /// The state is logged on every call, even when it is unchanged and nothing else happens.
        /// </summary>
        private void SetState(PlayerState NewState) {
            System.Console.WriteLine("New State " + NewState);
            if (this.State != NewState) {
                this.State = NewState;
                this.Rendering = false;
                switch (NewState) {
                    case PlayerState.Movie:
                        this.MyDebugH.HideDebug();
                        this.MyDebugH.Visible = true;
                        this.MyControls.ShowControls(NewState);
                        // Keeps clearing Freeze until it reads false, undoing the freeze set on
                        // entering the Page view.
                        while (MyMovie.Freeze) {
                            MyMovie.Freeze = false;
                        }
                        if (this.MyPage != null) {
                            this.MyPage.Visible = false;
                            // Points the hidden viewer at about:blank so the previous page is not
                            // left loaded behind the movie.
                            this.MyPage.ForceUrl("about:blank");
                        }
                        break;
                    case PlayerState.Debug:
                        this.MyDebugH.ShowDebug();
                        this.MyDebugH.Visible = true;
                        this.HideControls();
                        if (this.MyPage != null) {
                            this.MyPage.Visible = false;
                            this.MyPage.ForceUrl("about:blank");
                        }
                        this.MyControls.ShowControls(NewState);
                        while (MyMovie.Freeze) {
                            MyMovie.Freeze = false;
                        }
                        // Re-runs the layout and pumps pending messages so the debug panel appears
                        // at its new size right away.
                        this.OnResize(null);
                        Drarevex.Core.SystemInformation.DoEvents();
                        break;
                    // The page view hides the DebugHolder, and with it the movie. OnResize gives
                    // the new viewer the DebugHolder's bounds, so the page fills the movie area.
                    case PlayerState.Page:
                        this.MyDebugH.Visible = false;
                        if (this.MyPage == null) {
                            this.MyPage = new PageViewer(null);
                            this.MyPage.ShowScrollbars = true;
                            this.Controls.Add(this.MyPage);
                            this.OnResize(null);
                        }
                        this.MyPage.Visible = true;
                        if (!MyMovie.Freeze) {
                            MyMovie.Freeze = true;
                        }
                        this.HideControls();
                        this.MyControls.ShowControls(NewState);
                        Drarevex.Core.SystemInformation.DoEvents();
                        break;
                }
                // Requests a repaint once the view change is complete, still with rendering off.
                this.AddInvalidate();
                this.Rendering = true;

            }
        }

        private void HideControls() {
            this.MyMovie.HideControls();
        }

        /// <summary>
        /// Returns to the movie view, which also unfreezes playback, before jumping to the chosen
        /// scene.
        /// </summary>
        private void MyControls_OnScene(int Index) {
            this.SetState(PlayerState.Movie);
            this.MyMovie.SetScene(Index);
        }

        private void MyControls_OnFullscreen() {
            this.Rendering = false;
            this.Fullscreen = !this.Fullscreen;
            this.Rendering = true;

        }

        /// <summary>
        /// Escape only leaves full screen. F11 toggles it either way. Other keys go to the base
        /// handler.
        /// </summary>
        protected override bool OnBaseCmdKeyPressed(ShortcutKey keyData) {
            if (keyData.IsEscape && this.Fullscreen) {
                MyControls_OnFullscreen();
                return true;
            } else if (keyData.IsF11) {
                MyControls_OnFullscreen();
                return true;
            }
            return base.OnBaseCmdKeyPressed(keyData);
        }


        #endregion
        #region Methods

        /// <summary>
        /// Seeks to the chosen frame and keeps the current mode: a playing movie keeps playing and
        /// a paused one stays paused.
        /// </summary>
        private void MyControls_OnSelectFrame(double Value) {
            if (this.MyMovie.IsPlaying) {
                MyMovie.GotoAndPlay(Value);
            } else {
                MyMovie.GotoAndStop(Value);
            }
        }

        private void MyMovie_OnPositionChanged(int Value1, int Value2) {
            this.MyControls.SetPosition(Value1, Value2);
        }


        private void MyMovie_OnPlayingChanged(bool Value) {
            this.MyControls.SetPlaying(Value);
        }

        /// <summary>
        /// Outside the movie view, restart only returns to the movie view and does not rewind. In
        /// the movie view it goes back to the start scene and plays from position 0.
        /// </summary>
        private void MyControls_OnRestart() {
            if (this.State != PlayerState.Movie) {
                this.SetState(PlayerState.Movie);
            } else {
                this.MyMovie.Movie.MoveToScene(this.MyStartScene);
                this.MyMovie.GotoAndPlay(0);
            }
        }

        private void MyControls_OnResume() {
            MyMovie.Resume();
        }

        private void MyControls_OnPause() {
            MyMovie.Pause();
        }

        public Movie GetMovie() {
            return this.MyMovie.Movie;
        }

        /// <summary>
        /// Order matters: the log is cleared, the movie assigned, and playback moved to StartTime
        /// within the scene at SceneIndex. The resulting current scene is recorded for Restart
        /// before the view is reset and the window sized.
        /// </summary>
        public void SetMovie(Movie NewMovie, int StartTime, int SceneIndex) {
            MyDebugH.Clear();
            this.MyMovie.Movie = NewMovie;
            MyMovie.Movie.MoveToTime(StartTime, MyMovie.Movie[SceneIndex]);
            MyStartScene = MyMovie.Movie.CurrentScene;
            
            this.SetState(PlayerState.Movie);

            // Placeholder only; every branch below replaces it.
            HCSize MovieSize = new HCSize(600, 400);
            this.MyControls.ShowDebug = true;
            this.MyControls.ShowCookies = true;
            this.MyControls.ShowCache = true;
            this.MyControls.SetScenes(this.MyMovie.Movie.SceneList);
            if (!Drarevex.Core.SoftwareSettings.GetBoolean("ShowMovieControls", true)) {
                this.MyControls.Visible = false;
                // a240x180 keeps the width and derives height as width times 0.75, so 640 gives
                // 480. a320x240 keeps the height and derives width as height divided by 0.75, so
                // 300 gives 400. Other scales use the movie's own size.
                switch (this.MyMovie.Movie.Scale) {
                    case MovieScale.a240x180:
                        MovieSize = new HCSize(this.MyMovie.Movie.Width, (int)(this.MyMovie.Movie.Width * 0.75));
                        break;
                    case MovieScale.a320x240:
                        MovieSize = new HCSize((int)(this.MyMovie.Movie.Height / 0.75),this.MyMovie.Movie.Height);
                        break;
                    default:
                        MovieSize = new HCSize(this.MyMovie.Movie.Width, this.MyMovie.Movie.Height);
                        break;
                }
            } else {
                this.MyControls.Visible = true;
                switch (this.MyMovie.Movie.Scale) {
                    case MovieScale.a240x180:
                        // With the control bar shown, its height (Art.PanelTitleHeight) is added
                        // below the movie area.
                        MovieSize = new HCSize(this.MyMovie.Movie.Width, (int)(this.MyMovie.Movie.Width * 0.75) + Art.PanelTitleHeight);
                        break;
                    case MovieScale.a320x240:
                        MovieSize = new HCSize((int)(this.MyMovie.Movie.Height / 0.75), this.MyMovie.Movie.Height + Art.PanelTitleHeight);
                        break;
                    default:
                        MovieSize = new HCSize(this.MyMovie.Movie.Width, this.MyMovie.Movie.Height + Art.PanelTitleHeight);
                        break;
                }
            }
            // Shrinks the size to fit the screen, keeping proportions, with 25 pixels of width and
            // 50 of height left free. For example, 1000x700 on an 825x650 area scales by 800/1000
            // = 0.8 to 800x560, which is within 600 high, so the height step leaves it alone.
            float Scale = 1f;
            HCRectangle WorkingArea = Drarevex.Core.SystemInformation.GetWorkingArea(MyPlayer);
            if (MovieSize.Width > WorkingArea.Width - 25) {
                Scale = (float)(WorkingArea.Width - 25) / (float)MovieSize.Width;
                MovieSize = new HCSize((int)(MovieSize.Width * Scale), (int)(MovieSize.Height * Scale));
            }
            // This check runs on the already width-scaled size, so both limits hold afterwards.
            if (MovieSize.Height > WorkingArea.Height - 50) {
                Scale = (float)(WorkingArea.Height - 50) / (float)MovieSize.Height;
                MovieSize = new HCSize((int)(MovieSize.Width * Scale), (int)(MovieSize.Height * Scale));
            }
            base.SetInnerSize(new HCSize(MovieSize.Width, MovieSize.Height));
            // The holder is given the movie's scale mode, not the numeric Scale computed above.
            this.MyHolder.Scale = this.MyMovie.Movie.Scale;
        }

        /// <summary>
        /// Playback begins only when the window is actually shown, not when the movie is set.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            MyMovie.Start();
            base.OnShown(e);
        }
        #endregion
        #region Static Methods

        /// <summary>
        /// Audio is preloaded only if the movie's library contains audio. ShowDialog blocks until
        /// the player closes.
        /// </summary>
        public static void Show(HCForm Parent, Movie NewMovie, int StartTime, int SceneIndex) {
            if (NewMovie.Library.HasAudio) {
                AudioPlayer.PreloadAudio();
            }
            if (MyPlayer == null) {
                MyPlayer = new Player();
                MyPlayer.Disposed += MyPlayer_Disposed;
            }
            MyPlayer.SetMovie(NewMovie, StartTime, SceneIndex);
            MyPlayer.ShowDialog(Parent);
        }

        private static void MyPlayer_Disposed(Object sender, EventArgs e) {
            MyPlayer = null;
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Stops the play loop, clears the movie's control items, clears the library's temporary
        /// data and saves cookies before the form closes.
        /// </summary>
        public override void OnBaseClosing(HCCancelEvent e) {
            this.MyMovie.StopLoop();
            this.MyMovie.ClearControlItems();
            this.MyMovie.Movie.Library.ClearTemp();
            this.MyMovie.Movie.Cookies.Save();
            base.OnBaseClosing(e);
        }

        /// <summary>
        /// Key presses and releases are passed to the movie as the first key's integer code, then
        /// handled by the base form as usual.
        /// </summary>
        protected override void OnBaseKeyDown(HCKeyEvent e) {
            this.MyMovie.RunOnKeyPress((int)e.Key.GetFirstKey());
            base.OnBaseKeyDown(e);
        }

        protected override void OnBaseKeyUp(HCKeyEvent e) {
            this.MyMovie.RunOnKeyRelease((int)e.Key.GetFirstKey());
            base.OnBaseKeyUp(e);
        }

        /// <summary>
        /// With the control bar, the bar takes a strip of Art.PanelTitleHeight at the bottom and
        /// the DebugHolder takes the rest. Without it, the DebugHolder fills the whole inner area.
        /// The page viewer always copies the DebugHolder's bounds.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            this.Rendering = false;
            if (!Drarevex.Core.SoftwareSettings.GetBoolean("ShowMovieControls", true)) {
                this.MyDebugH.Bounds = new HCRectangle(this.InnerBounds.Left, this.InnerBounds.Top, this.InnerBounds.Width, this.InnerBounds.Height);
            } else {
                this.MyDebugH.Bounds = new HCRectangle(this.InnerBounds.Left, this.InnerBounds.Top, this.InnerBounds.Width, this.InnerBounds.Height - Art.PanelTitleHeight);
                this.MyControls.Bounds = new HCRectangle(this.InnerBounds.Left, this.InnerBounds.Bottom - Art.PanelTitleHeight, this.InnerBounds.Width, Art.PanelTitleHeight);
            }
            if (this.MyPage != null) {
                this.MyPage.Bounds = this.MyDebugH.Bounds;
            }
            base.OnResize(e);
            this.Rendering = true;
        }
        #endregion
    }
}
