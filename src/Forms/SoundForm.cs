/*
 * Shows an embedded sound of the library and lets the user play it: the wave of the sound (its
 * peak levels from start to end) with its length, and a Play button that hands the sound to the
 * AudioPlayer and runs a line across the wave for the length of the sound.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.AudioVideo;

namespace DalraNia.Forms {
	internal class SoundForm : HCForm {
		public static SoundForm Create(SoundItem NewSound) {
			return new SoundForm(NewSound);
		}

		SoundItem MySound;
		WaveView MyWave = new WaveView();
		PropertyButton MyPlay = new PropertyButton();
		System.Windows.Forms.Timer MyClock = new System.Windows.Forms.Timer { Interval = 50 };
		DateTime MyStart;

		SoundForm(SoundItem NewSound) : base(true, false) {
			Rendering = false;
			MySound = NewSound;
			Icon = ImageManager.GetIconFromImage("Sound");
			Text = Lang.Get("Sound");
			CenterParent();

			double Seconds = 0;
			MyWave.Levels = NewSound.GetWaveFile().GetDrawData(ref Seconds);
			MyWave.Seconds = Seconds;
			Controls.Add(MyWave);

			Controls.Add(MyPlay);
			MyPlay.Name = new LangText("~Sound");
			MyPlay.Text = new LangText("~Play");
			MyPlay.OnClick += new VObject(MyPlay_OnClick);
			MyClock.Tick += MyClock_Tick;

			AddDefaultDialogButton(DialogButtonTypes.Ok);
			SetInnerSize(new HCSize(500, 160));
			Rendering = true;
		}

		void MyPlay_OnClick(object Value) {
			AudioPlayer.Play(MySound);
			MyStart = DateTime.Now;
			MyClock.Start();
		}

		/// <summary>
		/// Moves the line to the time played so far; at the end of the sound the line goes.
		/// </summary>
		void MyClock_Tick(object Sender, EventArgs e) {
			MyWave.Position = (DateTime.Now - MyStart).TotalSeconds;
			if (MyWave.Position >= MyWave.Seconds) {
				MyClock.Stop();
				MyWave.Position = -1;
			}
			MyWave.Invalidate();
		}

		protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e) {
			MyClock.Dispose();
			base.OnFormClosed(e);
		}

		protected override void OnResize(EventArgs e) {
			Rendering = false;
			HCRectangle Inner = InnerBounds;
			int Gap = Art.Gap;
			MyPlay.Bounds = new HCRectangle(Inner.X + Gap, Inner.Bottom - Gap - Art.PropertyMediumHeight, Inner.Width - 2 * Gap, Art.PropertyMediumHeight);
			MyWave.Bounds = new HCRectangle(Inner.X + Gap, Inner.Y + Gap, Inner.Width - 2 * Gap, Math.Max(0, MyPlay.Bounds.Y - Inner.Y - 2 * Gap));
			base.OnResize(e);
			Rendering = true;
		}

		/// <summary>
		/// Draws the levels across its width, mirrored about the middle, with the length in the
		/// corner and the play line at Position seconds (none while Position is negative).
		/// </summary>
		class WaveView : HCControl {
			public List<int> Levels;
			public double Seconds;
			public double Position = -1;

			public override void OnRender(HCEvent e) {
				e.Graphics.FillFlatRectangle(ArtColors.InputBrush, 0, 0, Width, Height);
				HCPen Pen = new HCPen(new HCColor(0, 150, 80));
				for (int X = 0; X < Width && Levels.Count > 0; X++) {
					int Level = Levels[X * Levels.Count / Width];
					int Half = Level * Height / 200;
					e.Graphics.DrawLine(Pen, X, Height / 2 - Half, X, Height / 2 + Half);
				}
				if (Position >= 0) {
					int X = (int)(Position / Seconds * Width);
					e.Graphics.DrawLine(ArtColors.BorderPen, X, 0, X, Height);
				}
				Art.DrawTextInCenterLeft(e.Graphics, Seconds.ToString("0.00") + " s", Art.TextHeight, ArtColors.InputTextBrush, new HCRectangle(Art.Gap, 0, Width, Art.PropertyMediumHeight));
				e.Graphics.DrawRectangle(ArtColors.BorderPen, new HCRectangle(0, 0, Width - 1, Height - 1));
			}
		}
	}
}
