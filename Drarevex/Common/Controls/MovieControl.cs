/*
 * The player's control bar: play and pause, restart, a position slider, the scene list, the
 * address of a shown web page and the debug, cookie and cache buttons. The events report the
 * buttons pressed; the Set methods show the player's state.
 * The movie views show play or pause, restart, the slider with the position, the scene list
 * (several scenes only), the debug and cookie buttons and full screen; the page view shows
 * restart (back to the movie), the address and the cache button, which loads the page again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace Drarevex.Common.Controls {
	public class MovieControl : HCControl {
		public event VEmpty OnPause;
		public event VEmpty OnResume;
		public event VEmpty OnRestart;
		public event VEmpty OnRefresh;
		public event VEmpty OnFullscreen;
		public event VEmpty OnDebug;
		public event VEmpty OnClearCookies;
		/// <summary>
		/// A scene was picked from the list; gives its index.
		/// </summary>
		public event VInt OnScene;
		/// <summary>
		/// The position slider was moved; gives the time to go to.
		/// </summary>
		public event Action<double> OnSelectFrame;

		PlayerState State = PlayerState.Movie;
		bool Playing;
		int Position, Length;
		SceneList Scenes;
		/// <summary>
		/// The parts of the bar by name, as the last layout placed them, and the one under the mouse.
		/// </summary>
		Dictionary<string, HCRectangle> Parts = new Dictionary<string, HCRectangle>();
		string Over;
		bool Sliding;

		public MovieControl() {
			IsSolid = true;
		}

		/// <summary>
		/// The address shown while the player shows a web page.
		/// </summary>
		public string Address { get; set; }
		/// <summary>
		/// Shows the position in seconds rather than in frames.
		/// </summary>
		public bool ShowSeconds { get; set; }
		public bool ShowDebug { get; set; }
		public bool ShowCookies { get; set; }
		public bool ShowCache { get; set; }

		/// <summary>
		/// Shows the buttons that fit the player's view State.
		/// </summary>
		public void ShowControls(PlayerState State) {
			this.State = State;
			Invalidate();
		}

		public void SetPlaying(bool Playing) {
			this.Playing = Playing;
			Invalidate();
		}

		/// <summary>
		/// Shows the position Position of Length on the slider.
		/// </summary>
		public void SetPosition(int Position, int Length) {
			if (this.Position == Position && this.Length == Length)
				return;
			this.Position = Position;
			this.Length = Length;
			Invalidate();
		}

		public void SetScenes(SceneList Scenes) {
			this.Scenes = Scenes;
			Invalidate();
		}

		/// <summary>
		/// The part of the bar at X, Y: "Play", "Restart", "Slider", "Scenes", "Debug", "Cookies",
		/// "Fullscreen", "Cache", or null.
		/// </summary>
		public string PartAt(int X, int Y) {
			Layout();
			foreach (KeyValuePair<string, HCRectangle> Item in Parts)
				if (X >= Item.Value.X && Y >= Item.Value.Y && X < Item.Value.Right && Y < Item.Value.Bottom)
					return Item.Key;
			return null;
		}

		/// <summary>
		/// The place of a part of the bar, as PartAt names them.
		/// </summary>
		public HCRectangle GetPart(string Name) {
			Layout();
			return Parts[Name];
		}

		void Layout() {
			Parts.Clear();
			int H = Height, Left = 0, Right = Width;
			if (State == PlayerState.Page) {
				Parts["Restart"] = new HCRectangle(Left, 0, H, H);
				Left += H;
				if (ShowCache) {
					Right -= H;
					Parts["Cache"] = new HCRectangle(Right, 0, H, H);
				}
				Parts["Address"] = new HCRectangle(Left, 0, Math.Max(0, Right - Left), H);
				return;
			}
			Parts["Play"] = new HCRectangle(Left, 0, H, H);
			Left += H;
			Parts["Restart"] = new HCRectangle(Left, 0, H, H);
			Left += H;
			int TextWidth = 4 * H;
			Right -= H;
			Parts["Fullscreen"] = new HCRectangle(Right, 0, H, H);
			if (ShowCookies) {
				Right -= TextWidth;
				Parts["Cookies"] = new HCRectangle(Right, 0, TextWidth, H);
			}
			if (ShowDebug) {
				Right -= TextWidth;
				Parts["Debug"] = new HCRectangle(Right, 0, TextWidth, H);
			}
			if (Scenes != null && Scenes.Count > 1) {
				Right -= 2 * TextWidth;
				Parts["Scenes"] = new HCRectangle(Right, 0, 2 * TextWidth, H);
			}
			Right -= TextWidth;
			Parts["Position"] = new HCRectangle(Right, 0, TextWidth, H);
			Parts["Slider"] = new HCRectangle(Left + Art.Gap, 0, Math.Max(1, Right - Left - 2 * Art.Gap), H);
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			Layout();
			G.FillRectangle(ArtColors.CurrentGUI.GetBrush(230), new HCRectangle(0, 0, Width, Height));
			HCBrush Text = ArtColors.TextBrush;
			float TextSize = Art.TextHeight;
			foreach (KeyValuePair<string, HCRectangle> Item in Parts) {
				HCRectangle Box = Item.Value;
				if (Item.Key == Over && Item.Key != "Slider" && Item.Key != "Address" && Item.Key != "Position")
					G.FillRectangle(ArtColors.CurrentGUI.GetBrush(205), Box);
				int I = Box.Height / 4;
				HCPath Shape = new HCPath();
				switch (Item.Key) {
					case "Play":
						if (Playing) {
							Shape.AddRectangle(Box.X + I, Box.Y + I, I * 0.8, 2 * I);
							Shape.AddRectangle(Box.X + 2.2 * I, Box.Y + I, I * 0.8, 2 * I);
						} else {
							Shape.AddLine(Box.X + I, Box.Y + I, Box.X + 3 * I, Box.Y + 2 * I);
							Shape.AddLine(Box.X + 3 * I, Box.Y + 2 * I, Box.X + I, Box.Y + 3 * I);
							Shape.CloseFigure();
						}
						G.FillPath(Text, Shape);
						break;
					case "Restart":
						G.FillPath(Text, ArtSymbols.Get(State == PlayerState.Page ? Symbols.LeftArrow : Symbols.Repeat, new HCRectangle(Box.X + I, Box.Y + I, 2 * I, 2 * I)));
						break;
					case "Fullscreen":
						G.DrawRectangle(new HCPen(Text.Color), new HCRectangle(Box.X + I, Box.Y + I, 2 * I, 2 * I));
						break;
					case "Slider":
						int Y = Box.Y + Box.Height / 2;
						G.FillRectangle(ArtColors.CurrentGUI.GetBrush(170), new HCRectangle(Box.X, Y - 2, Box.Width, 4));
						int X = Box.X + (Length > 0 ? (int)((long)Box.Width * Math.Min(Position, Length) / Length) : 0);
						G.FillEllipse(Text, new HCRectangle(X - I, Y - I, 2 * I, 2 * I));
						break;
					case "Position":
						string Shown = ShowSeconds ? (Position / 12.0).ToString("0.0") + " / " + (Length / 12.0).ToString("0.0") + " s" : Position + " / " + Length;
						Art.DrawTextInCenter(G, Shown, TextSize, Text, Box);
						break;
					case "Scenes":
						int Index = Scenes.Value.FindIndex(Scene => Scene.Chosen);
						Art.DrawTextInCenter(G, Scenes[Math.Max(0, Index)].Name + " \u25BE", TextSize, Text, Box);
						break;
					case "Address":
						Art.DrawTextInCenterLeft(G, Address ?? "", TextSize, Text, new HCRectangle(Box.X + Art.Gap, Box.Y, Box.Width - Art.Gap, Box.Height));
						break;
					case "Debug":
						Art.DrawTextInCenter(G, Lang.Get("Debug"), TextSize, Text, Box);
						break;
					case "Cookies":
						Art.DrawTextInCenter(G, Lang.Get("ClearCookies"), TextSize, Text, Box);
						break;
					case "Cache":
						Art.DrawTextInCenter(G, Lang.Get("Refresh"), TextSize, Text, Box);
						break;
				}
			}
		}

		public override void OnMouseMove(HCMouseEvent e) {
			if (Sliding) {
				Slide(e.X);
				return;
			}
			string Part = PartAt(e.X, e.Y);
			if (Part != Over) {
				Over = Part;
				Invalidate();
			}
		}

		public override void OnMouseLeave() {
			Over = null;
			Invalidate();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (e.Button != Drarevex.Core.MouseButtons.Left)
				return;
			switch (PartAt(e.X, e.Y)) {
				case "Play":
					if (Playing) {
						if (OnPause != null)
							OnPause();
					} else if (OnResume != null)
						OnResume();
					break;
				case "Restart":
					if (OnRestart != null)
						OnRestart();
					break;
				case "Slider":
					Sliding = true;
					Slide(e.X);
					break;
				case "Scenes":
					ShowScenes();
					break;
				case "Debug":
					if (OnDebug != null)
						OnDebug();
					break;
				case "Cookies":
					if (OnClearCookies != null)
						OnClearCookies();
					break;
				case "Fullscreen":
					if (OnFullscreen != null)
						OnFullscreen();
					break;
				case "Cache":
					if (OnRefresh != null)
						OnRefresh();
					break;
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			Sliding = false;
		}

		/// <summary>
		/// Goes to the frame at X on the slider.
		/// </summary>
		void Slide(int X) {
			HCRectangle Box = GetPart("Slider");
			double Time = Math.Round(Math.Max(0, Math.Min(1, (double)(X - Box.X) / Box.Width)) * Length);
			if (OnSelectFrame != null)
				OnSelectFrame(Time);
		}

		/// <summary>
		/// Drops the list of scenes down below the scene part; a pick raises OnScene.
		/// </summary>
		void ShowScenes() {
			ContextMenuStrip Menu = new ContextMenuStrip();
			for (int i = 0; i < Scenes.Count; i++) {
				int Index = i;
				ToolStripMenuItem Item = new ToolStripMenuItem(Scenes[i].Name) { Checked = Scenes[i].Chosen };
				Item.Click += (Sender, Args) => {
					if (OnScene != null)
						OnScene(Index);
				};
				Menu.Items.Add(Item);
			}
			HCRectangle Box = GetPart("Scenes");
			Menu.Show(this, new System.Drawing.Point(Box.X, 0), ToolStripDropDownDirection.AboveRight);
		}
	}
}
