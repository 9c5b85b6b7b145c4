/*
 * Draws a button that shows a left or right arrow above a localized page label, and raises Click
 * when the user activates it. The mouse and Return key handlers only set the hover and pressed
 * flags and call Invalidate. OnRender reads those flags to pick the button face, so a state change
 * shows only after Invalidate. Click fires on mouse release only if the pointer is still inside
 * the bounds, and on every Return key release.
 */
using System;
using System.Collections.Generic;

using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Xml;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Common.Utilities;
using Drarevex.Common.CustomValues;

namespace DalraNia.Controls
{
	// Simple button for use when we are listing lots of pages.
	public class NextListButton : HCControl
	{
		/// <summary>
		/// Backing delegate for Click. The explicit add and remove accessors combine handlers into
		/// it and strip them out, so it stays null until a handler is attached, which is why it is
		/// tested before each call.
		/// </summary>
		private VObject MyClick;
		public event VObject Click { add { MyClick = (VObject)Delegate.Combine(MyClick, value); } remove { MyClick = (VObject)Delegate.Remove(MyClick, value); } }
		
		private bool MyForwards = true;
		private int MyPage = 1;

		/// <summary>
		/// NewPage is used only as the number in the label. NewForwards set to true draws the right
		/// arrow, and false draws the left one.
		/// </summary>
		public NextListButton(int NewPage, bool NewForwards)
		{
			MyForwards = NewForwards;
			MyPage = NewPage;
			Selectable = true;
			Cursor = HCCursor.Hand;
			IsSolid = true;
		}
		protected override void OnGotFocus()
		{
			Invalidate();
		}
		protected override void OnLostFocus()
		{
			Invalidate();
		}
		public override void OnMouseEnter() 
		{
			MyOver = true;
			Invalidate();
		}
		public override void OnMouseLeave() 
		{
			MyOver = false;
			Invalidate();
		}
		public override void OnMouseDown(HCMouseEvent e)
		{
			Pressed = true;
			Invalidate();
		}
		public override void OnMouseUp(HCMouseEvent e)
		{
			Pressed = false;
			Invalidate();
			// A press that is dragged off the button and released outside resets the pressed face
			// but raises no Click.
			if (new HCRectangle(0, 0, Width, Height).Contains(e.Location))
			{
				if (MyClick != null)
				{
					MyClick(this);
				}
			}
		}
		private bool MyPressed = false;
		private bool Pressed { get { return MyPressed; } set { MyPressed = value; } }
		private bool MyOver = false;
	
		public override void OnKeyDown(HCKeyEvent e)
		{
			if (e.Key.IsReturn)
			{
				Pressed = true;
				Invalidate();
			}
			base.OnKeyDown(e);
		}
		public override void OnKeyUp(HCKeyEvent e)
		{
			if (e.Key.IsReturn)
			{
				Pressed = false;
				if (MyClick != null) MyClick(this);
				Invalidate();
			}
		}
		public override void OnRender(HCEvent e)
		{
			HCRectangle Rect = new HCRectangle(0, 0, Width, Height);
			// The content area is inset by 2 on each side and shrunk further by the shadow offset,
			// so the arrow and label stay clear of the shadow.
			HCRectangleD rect = new HCRectangleD(2, 2, Width - 4 - Art.ShadowOffset, Height - 4 - Art.ShadowOffset);
			if (Enabled)
			{
				if (Pressed)
				{
					Art.DrawButton(e.Graphics, Rect, PushButtonState.Pressed);
				}
				else if (Focused)
				{
					Art.DrawButton(e.Graphics, Rect, PushButtonState.Focused);
				}
				else if (MyOver)
				{
					Art.DrawButton(e.Graphics, Rect, PushButtonState.Over);
				}
				else
				{
					e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, Rect);
				}
			}
			else
			{
				// A disabled button (as behind a dialog) gets the idle background; its arrow and
				// label are drawn with the disabled text brush.
				e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, Rect);
			}
			// The lower quarter of the content area holds the label and the upper three quarters
			// hold the arrow. For a content height of 40 at top 2, the label starts at 32 with
			// height 10, and the arrow area is 30 high.
			HCRectangle inTxt = new HCRectangle((int)rect.Left, (int)(rect.Top + rect.Height * 3 / 4), (int)(rect.Width), (int)(rect.Height / 4));
			HCRectangle inImg = new HCRectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)(rect.Height * 3 / 4));

			// Shrinks the arrow area to half size and centres it. A 40 by 30 area becomes 20 by
			// 15, offset by 10 and 7 after integer division.
			inImg = new HCRectangle(inImg.Left + inImg.Width / 4, inImg.Top + inImg.Height / 4, inImg.Width / 2, inImg.Height / 2);
			if (MyForwards)
			{
				e.Graphics.FillPath(ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), ArtSymbols.Get(Symbols.RightArrow, inImg));
			}
			else
			{
				e.Graphics.FillPath(ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), ArtSymbols.Get(Symbols.LeftArrow, inImg));
			}
			Art.DrawTextInCenter(e.Graphics, Drarevex.Core.Languages.Lang.Get("PageNumber", MyPage), Art.TextHeight, ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), inTxt);
		}
	}
}
