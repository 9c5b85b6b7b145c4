/*
 * Draws a clickable start-page entry: an icon square at one end and wrapped, translated text
 * beside it, swapped to the opposite sides for right-to-left languages. Mouse enter/leave, press
 * and focus changes set flags and repaint, and the background shows pressed, focused or hovered
 * state in that order of priority. Click fires on mouse-up inside the bounds or on Return key-up
 * and passes the button itself, so listeners read Id to tell entries apart. GetHeight lets the
 * parent size each entry before any rendering.
 */
using System;
using Drarevex.Common.Controls;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Core.Languages;
using Drarevex.Core.Xml;


namespace DalraNia.Controls
{
    public class StartButton : HCControl
    {
		/// <summary>
		/// Set by the owner after construction; handlers read it from the Click sender to learn
		/// which entry was chosen.
		/// </summary>
		public string Id;

		bool MyPressed = false;
		bool Pressed {
			get { return MyPressed; }
			set { MyPressed = value; }
		}

		bool MyOver = false;
		bool MyBold = false;
		public bool Bold { get { return MyBold; } set { MyBold = value; } }
	
		public event VObject Click;

		string MyImage;
		public string Image {
			get { return MyImage; }
		}

		LangText MyTitle = default(LangText);
		public LangText Title {
			get { return MyTitle; }
		}

		public StartButton(string NewImage, LangText NewTitle) {
			Selectable = true;
			Cursor = HCCursor.Hand;

			MyImage = NewImage;
			MyTitle = NewTitle;

			IsSolid = true;
		}



		protected override void OnGotFocus() {
			Invalidate();
		}

		protected override void OnLostFocus() {
			Invalidate();
		}

		public override void OnMouseEnter() {
			MyOver = true;
			Invalidate();
		}

		public override void OnMouseLeave() {
			MyOver = false;
			Invalidate();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			Pressed = true;
			Invalidate();
		}

		/// <summary>
		/// Click fires only when the pointer is released inside the button, so dragging off before
		/// release cancels it.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e) {
			Pressed = false;
			Invalidate();

            HCRectangle Area = new HCRectangle(0, 0, Width, Height);
            if (Area.Contains(e.Location) && Click != null) {
                Click(this);
            }
        }

        /// <summary>
        /// Return shows the pushed look on key-down but raises Click only on key-up; other keys go
        /// to the base handler.
        /// </summary>
        public override void OnKeyDown(HCKeyEvent e) {
            if (e.Key.IsReturn) {
                Pressed = true;
                Invalidate();

            }

            base.OnKeyDown(e);
        }

        public override void OnKeyUp(HCKeyEvent e) {
            if (e.Key.IsReturn) {
                Pressed = false;
                if (Click != null) {
                    Click(this);
                }
                Invalidate();
            }
        }

		/// <summary>
		/// The text is measured at the width left after the icon column and a 4-pixel margin, then
		/// 4 is added, and the result is never below one icon row. For example, text measuring 14
		/// with NestItemHeight 24 gives 18, which is raised to 24.
		/// </summary>
		public int GetHeight(HCGraphics Canvas, int NewWidth) {
			int NeededHeight = (int) Art.MeasureRenderText(Canvas, (string)Title, Art.GetFont(Art.TextHeight), NewWidth - Art.NestItemHeight - 4).Height + 4;
			if (NeededHeight < Art.NestItemHeight) {
				NeededHeight = Art.NestItemHeight;
			}
			return NeededHeight;
		}

        public override void OnRender(HCEvent e) {
            HCRectangle All = new HCRectangle(0, 0, Width, Height);
            HCRectangle ButtonRect = new HCRectangle(2, 2, Art.NestItemHeight - 4, Art.NestItemHeight - 4);
            HCRectangle TextRect = new HCRectangle(2 + Art.NestItemHeight, (int)Math.Round(Art.NestItemHeight * 0.2), Width - Art.NestItemHeight - 4, Height - 4);
            if (Enabled) {
                if (Pressed) {
                    Art.DrawButton(e.Graphics, All, PushButtonState.Pushed);
                } else if (Focused) {
                    Art.DrawButton(e.Graphics, All, PushButtonState.Default);
                } else if (MyOver) {
                    Art.DrawButton(e.Graphics, All, PushButtonState.Normal);
                } else {
                    e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, All);
                }
            } else {
                // A disabled button (as behind a dialog) looks as an idle one.
                e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, All);
            }
            bool RTL = DrarevexSettings.LanguageRTL;
            HAligns Aligns = HAligns.Left;
            // For right-to-left languages the text moves to the left edge and the icon square to
            // the right edge, keeping the same sizes.
            if (RTL) {
                TextRect.X = 2;
                ButtonRect.X = Width - 2 - ButtonRect.Width;
                Aligns = HAligns.Right;
            }

            if (!string.IsNullOrEmpty(MyImage)) {
                // The second argument is true only when the button is idle (not hovered, focused
                // or pressed) and the light interface is active.
                HCImage IconImage = ImageManager.Get(Image, !MyOver && !Focused && !Pressed && ArtColors.Interface == Interfaces.Light);
                if (IconImage != null) {
                    Art.DrawImageInCentre(e.Graphics, IconImage, ButtonRect);
                }
            }
            Art.RenderText(e.Graphics, (string)Title, Art.GetFont(Art.TextHeight), ArtColors.GetTextBrush(MyOver || Focused, Pressed, false), TextRect.Left, TextRect.Top, TextRect.Width, Aligns, true, RTL);
		}




	}
}
