/*
 * Shows one clip art result as a button that keeps an image address, a title, a target URL and an
 * optional tooltip. It can be built from a JSON search result or from an XML feed item. Both
 * constructors only fill these fields. OnRender draws the cached thumbnail in the upper 17/20 of
 * the face, and in the bottom strip a type icon chosen from the URL's extension, followed by the
 * title. Mouse and Return key handling works as on a push button: the flags are set and the
 * control invalidated, and Click fires on release inside the bounds or on Return release.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Xml;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Common.Utilities;
using Drarevex.Common.CustomValues;

namespace DalraNia.Controls
{
	// Simple button for showing a clip art item.  Shows the ClipArt image if it's available from the cache.
	public class ClipArtButton : HCControl
	{

		/// <summary>
		/// Backing delegate for Click. It stays null until a handler is added, so both invoking
		/// sites test it first.
		/// </summary>
		private VObject MyClick;
		public event VObject Click { add { MyClick = (VObject)Delegate.Combine(MyClick, value); } remove { MyClick = (VObject)Delegate.Remove(MyClick, value); } }
		
		/// <summary>
		/// Reads url, titleNoFormatting and tbUrl from the element. Any exception in the block is
		/// swallowed, so a malformed element leaves every field after the failing step unset. A
		/// missing tbUrl fails at LastIndexOf, which leaves the button with no tooltip.
		/// </summary>
		public ClipArtButton(JElement N)
		{
			IsSolid = true;
			try
			{
				MyUrl = N.GetString("url");
				MyTitle = N.GetString("titleNoFormatting");
				MyImage = N.GetString("tbUrl");
			
				// A colon past index 6 lies beyond the one that ends a scheme such as https. In
				// that case only the text after the last colon is kept and appended to a fixed
				// thumbnail prefix. An address whose only colon belongs to the scheme is left as
				// it is.
				var Idx = MyImage.LastIndexOf(':');
				if (Idx > 6)
				{
					MyImage = @"https://encrypted-tbn0.gstatic.com/images?q=tbn:" + MyImage.Substring(Idx + 1);
				}
			
				// The tooltip's first text is the size, written as width x height; its second text
				// is the original page address.
				Tip = new HCTooltip(new LangText(N.GetString("width") + " x " + N.GetString("height")), new LangText(N.GetString("originalContextUrl")));
			}
			catch
			{ }
		}
		
		/// <summary>
		/// Walks only the direct children of the feed item. Thumbnail and enclosure supply their
		/// url entry, while title, creator and description supply their inner text. A later child
		/// with the same name overwrites an earlier one, and unknown children are ignored.
		/// </summary>
		public ClipArtButton(XmlNode N)
		{
			IsSolid = true;
			Selectable = true;
			Cursor = HCCursor.Hand;

			XmlNode CN = N.FirstChild;
			string Creator = null;
			string Description = null;
			while (CN != null)
			{
				switch (CN.Name)
				{
				case "media:thumbnail":
					if (CN["url"] != null) MyImage = CN["url"].Value;
					break;
				case "title":
					MyTitle = CN.InnerText;
					break;
				case "enclosure":
					if (CN["url"] != null) MyUrl = CN["url"].Value;
					break;
				case "dc:creator":
					Creator = CN.InnerText;
					break;
				case "description":
					Description = CN.InnerText;
					break;
				}
				CN = CN.NextSibling;
			}
			// A tooltip is attached only if creator or description is non-empty. With both
			// missing, the button has none.
			if (!string.IsNullOrEmpty(Creator) || !string.IsNullOrEmpty(Description))
			{
				Tip = new HCTooltip(new LangText(Creator), new LangText(Description));
			}
		}

		private string MyImage;
		public string Image { get { return MyImage; } }
		private string MyTitle;
		public string Title { get { return MyTitle; } }
		private string MyUrl;
		public string Url { get { return MyUrl; } }
	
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
			// The face is split 17/20 for the image and 3/20 for the bottom strip. A content
			// height of 100 at top 2 gives an image area 85 high and a strip 15 high starting at
			// 87.
			HCRectangle inTxt = new HCRectangle((int)rect.Left, (int)(rect.Top + rect.Height * 17 / 20), (int)(rect.Width), (int)(rect.Height * 3 / 20));
			HCRectangle inImg = new HCRectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)(rect.Height * 17 / 20));
			if (!String.IsNullOrEmpty(MyImage))
			{
				// If the cache returns null, the image area is left empty.
				var I = GetClipArtImage(Image);
				if (I != null)
				{
					Art.DrawImageInCentre(e.Graphics, I, inImg);
				}
			}
			if (!String.IsNullOrEmpty(Url))
			{
				// The text after the last dot, in lower case, picks the icon: svg gets the drawing
				// icon and anything else gets the generic image icon. When the path itself has no
				// dot, the last dot in the host name is used, which also falls to the default. A
				// URL with no dot at all gets no icon.
				var i = Url.LastIndexOf('.');
				if (i > -1)
				{
					var Extend = Tools.StringToLower(Url.Substring(i + 1));
					switch (Extend)
					{
					case "svg":
						// The icon is a square as high as the strip, at its left edge. That is why
						// the title is shifted right by the strip height and narrowed by the same
						// amount.
						Art.DrawImageInCentre(e.Graphics, ImageManager.Get("Drawing"), new HCRectangle(inTxt.Left, inTxt.Top, inTxt.Height, inTxt.Height));
						break;
					default:
						Art.DrawImageInCentre(e.Graphics, ImageManager.Get("Image"), new HCRectangle(inTxt.Left, inTxt.Top, inTxt.Height, inTxt.Height));
						break;
					}
				}

			}
			if (!String.IsNullOrEmpty(Title))
			{
				Art.DrawTextInCenter(e.Graphics, Title, Art.TextHeight, ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), new HCRectangle(inTxt.Left + inTxt.Height, inTxt.Top, inTxt.Width - inTxt.Height, inTxt.Height));
			}
		}
		
		/// <summary>
		/// Looks the address up in the shared image cache as a picture entry. The result may be
		/// null, which OnRender checks.
		/// </summary>
		static HCImage GetClipArtImage(string ClipArtImage)
		{
			return ImageCache.GetImage(ClipArtImage, CacheTypes.Picture);
		}
	}
}
