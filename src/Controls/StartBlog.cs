/*
 * Shows one news feed item as a clickable card. The card has a thumbnail on the leading side, a
 * bold title with its date, a clipped plain-text description, and a purple update badge when the
 * item targets a newer program version. The constructor reads the item's child elements once into
 * private fields, which rendering and click handling only read. A click or Enter raises
 * OnClickReference when a reference was kept and a handler is attached; otherwise it opens the
 * item's link in the web browser. In both cases it reports the click through Tools.Track.
 * ParseHTMLText turns the HTML description into plain text.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Core.Xml;

namespace DalraNia.Controls
{
	public class StartBlog:HCControl
	{
		public string Id;
		public event VObjectString OnClickReference;
		
		/// <summary>
		/// Unknown child elements are ignored, and a later duplicate of an element overwrites the
		/// earlier one. A pubDate that fails to parse leaves the default date.
		/// </summary>
		public StartBlog(XmlNode Item)
		{
			Selectable = true;
			Cursor = HCCursor.Hand;
			
			IsSolid = true;
			
			for (XmlNode Node = Item.FirstChild;Node!=null; Node = Node.NextSibling)
			{
				switch (Node.Name)
				{
					case "pubDate":
						try
						{
							MyDate = DateTime.Parse(Node.InnerText);
						}
						catch
						{
						}
						break;
					case "link":
						// The appended text starts with an ampersand, so it extends the query
						// string the link already carries.
						MyLink = Node.InnerText+"&Ref=Start";
						break;
					case "reference":
						// A reference takes three forms. "version:X" only sets the required
						// version and keeps no reference, so a click falls back to the link.
						// "help:ref,X" keeps "help:ref" only when X is not newer than the running
						// version; when X is newer, the reference is dropped and the badge
						// appears. Anything else is kept whole after trimming.
						if (Node.InnerText.StartsWith("version:"))
						{
							MyVersion = new Version(Node.InnerText.Substring(8));
						}
						else if (Node.InnerText.StartsWith("help:"))
						{
							int Comma = Node.InnerText.IndexOf(',');
							if (Comma > -1)
							{
								MyVersion = new Version(Node.InnerText.Substring(Comma + 1));
								if (MyVersion <= Tools.Version)
									MyReference = Node.InnerText.Substring(0, Comma).Trim();
							}
							else
							{
								MyReference = Node.InnerText.Trim();
							}
						}
						else
						{
							MyReference = Node.InnerText.Trim();
						}
						break;
					case "title":
						MyTitle = Node.InnerText;
						break;
					case "description":
						// The markup is flattened by ParseHTMLText first, and only then is the
						// quote entity turned back into a double quote.
						MyDescription = ParseHTMLText(Node.InnerText).Trim().Replace("&quot;","\"");
						break;
					case "media:thumbnail":
						if (Node["url"] != null)
							MyImage = Node["url"].Value;
						break;
				}
			}
		}
		
		public string Reference
		{
			get
			{
				return MyReference;
			}
		}
		
		public string Image
		{
			get
			{
				return MyImage;
			}
		}
		
		public string Title
		{
			get
			{
				return MyTitle;
			}
		}
		
		private DateTime MyDate = new DateTime();
		/// <summary>
		/// Compared against Tools.Version in OnRender to decide the update badge; items without a
		/// version reference keep 1.0.
		/// </summary>
		private Version MyVersion = new Version(1,0);
		string MyImage, MyLink, MyTitle, MyDescription, MyReference;
		bool MyOver, MyPressed;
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
		/// <summary>
		/// Acts only when the release lands inside the card, so moving the pointer off before
		/// releasing cancels the click.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e)
		{
			Pressed = false;
			Invalidate();
			if (new HCRectangle(0,0,Width,Height).Contains(e.Location))
			{
				if ((!String.IsNullOrEmpty(MyReference)) && (OnClickReference != null))
				{
					OnClickReference(this,MyReference);
				}
				else
				{
					Tools.OpenWebBrowser(new Uri(MyLink));
				}
				// Tracking is sent for both outcomes; a null MyReference concatenates as empty
				// text.
				Tools.Track(Tools.PlatformCode+"StartBlog,"+MyReference);
			}
		}
		private bool Pressed { get { return MyPressed; } set { MyPressed = value; } }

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
				if ((!String.IsNullOrEmpty(MyReference)) && (OnClickReference != null))
				{
					OnClickReference(this,MyReference);
				}
				else
				{
					Tools.OpenWebBrowser(new Uri(MyLink));
				}
				Tools.Track(Tools.PlatformCode+"StartBlog,"+MyReference);
				Invalidate();
			}
		}
		
		/// <summary>
		/// Layout: the thumbnail slot is 1.5 times the card height wide, and title, date and
		/// description stack beside it. For example, a 100-high card gives a 150-wide slot with a
		/// 146 by 96 thumbnail rectangle inset by 2.
		/// </summary>
		public override void OnRender(HCEvent e)
		{
			HCRectangle Bounds = new HCRectangle(0, 0, Width, Height);
			int ImageWidth = (int) (Height * 1.5f);
			HCRectangle ImageRect = new HCRectangle(2, 2, ImageWidth - 4, Height - 4);
			HCRectangle TitleRect = new HCRectangle(2 + ImageWidth, 2, Width - ImageWidth - 4, Art.NestItemHeight - 4);
			HCRectangle DateRect = new HCRectangle(2 + ImageWidth, Art.NestItemHeight + 2, Width - ImageWidth - 4, Art.NestItemHeight - 4);
			HCRectangle DescRect = new HCRectangle(2 + ImageWidth, Art.NestItemHeight + Art.NestItemHeight + 2, Width - ImageWidth - 4, Height - Art.NestItemHeight - Art.NestItemHeight - 4);

			if (Enabled)
			{
				if (Pressed)
					Art.DrawButton(e.Graphics, Bounds, PushButtonState.Standard | PushButtonState.Mouse_Pressed);
				else if (Focused)
					Art.DrawButton(e.Graphics, Bounds, PushButtonState.Standard | PushButtonState.Mouse_Focus);
				else if (MyOver)
					Art.DrawButton(e.Graphics, Bounds, PushButtonState.Standard | PushButtonState.Mouse_Over);
				else
					e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, Bounds);
			}
			else
				// A disabled card (as behind a dialog) looks as an idle one.
				e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, Bounds);
			// The measured height of the wrapped title places the date half a text line below it,
			// and the description takes the rest of the card height.
			HCSizeD Old = e.Graphics.MeasureString(Title.ToString(), Art.GetFontBold(Art.TextHeight), TitleRect.Width, Art.SFormat);
			DateRect.Y = TitleRect.Top + (int)(Old.Height + (Art.TextHeight*0.5));
			DescRect.Y = DateRect.Bottom;
			DescRect.Height = Height - DescRect.Y - 2;
			
			string ReadableDate = ToReadableDate(MyDate);
			// A date that never parsed stays at the DateTime default, whose year is below this
			// cutoff, so no date is shown.
			if (MyDate.Year < 2000) ReadableDate = "";
			HCSizeD NewDate = e.Graphics.MeasureString(ReadableDate, Art.GetFont(Art.TextHeight), TitleRect.Width, Art.SFormat);
			
			// The date uses the current text colour at alpha 180, drawing it fainter than the
			// title. The brush is created on every render and disposed after the text is drawn.
			HCBrush DateBrush = new HCBrush(new HCColor(180, ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled).Color));
			
			HAligns Alignment = HAligns.Left;
			bool RTL = DrarevexSettings.LanguageRTL;
			
			// Right-to-left moves the thumbnail to the right edge and starts the text rectangles
			// at the left.
			if (RTL)
			{
				Alignment = HAligns.Right;
				ImageRect.X = Width - ImageRect.Width - 2;
				TitleRect.X = 2;
				DescRect.X = 2;
				DateRect.X = 2;
			}
			// When title and date fit on one line with a 10-pixel gap, the date sits beside the
			// title. The description then moves up one row into the freed date space, and its clip
			// grows to match. Otherwise title, date and description are stacked.
			if (Old.Width + 10d + NewDate.Width < TitleRect.Width)
			{
				Art.RenderText(e.Graphics, Title, Art.GetFontBold(Art.TextHeight), ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), TitleRect.Left, TitleRect.Top, TitleRect.Width, Alignment, true, RTL);
				if (RTL)
					Art.RenderText(e.Graphics, ReadableDate, Art.GetFont(Art.TextHeight), DateBrush, TitleRect.Right - (int)Old.Width - 10 - (int)NewDate.Width, TitleRect.Top, (int)NewDate.Width + 2, Alignment, true, RTL);
				else
					Art.RenderText(e.Graphics, ReadableDate, Art.GetFont(Art.TextHeight), DateBrush, TitleRect.Left + (int)Old.Width + 10, TitleRect.Top, TitleRect.Width, Alignment, true, RTL);
				
				e.Graphics.SaveState();
				e.Graphics.ClipRectangle(new HCRectangle(DescRect.Left, DescRect.Top - Art.NestItemHeight, DescRect.Width, DescRect.Height + Art.NestItemHeight), GraphicsClipTypes.Render);
				Art.RenderText(e.Graphics, MyDescription, Art.GetFont(Art.TextHeight), ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), DescRect.Left, DescRect.Top - Art.NestItemHeight, DescRect.Width, Alignment, true, RTL);
				e.Graphics.RestoreState();
			}
			else
			{
				Art.RenderText(e.Graphics, Title, Art.GetFontBold(Art.TextHeight), ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), TitleRect.Left, TitleRect.Top, TitleRect.Width, Alignment, true, RTL);
				Art.RenderText(e.Graphics, ReadableDate, Art.GetFont(Art.TextHeight), DateBrush, DateRect.Left, DateRect.Top, DateRect.Width, Alignment, true, RTL);
				
				e.Graphics.SaveState();
				e.Graphics.ClipRectangle(DescRect, GraphicsClipTypes.Render);
				Art.RenderText(e.Graphics, MyDescription, Art.GetFont(Art.TextHeight), ArtColors.GetTextBrush(MyOver || Focused, Pressed, !Enabled), DescRect.Left, DescRect.Top, DescRect.Width, Alignment, true, RTL);
				e.Graphics.RestoreState();
			}
			DateBrush.Dispose();
			
			// The thumbnail is fetched only when its area needs repainting. A missing URL or a
			// null image from the cache draws an empty frame instead.
			if (e.Graphics.ClipBounds.IntersectsWith(ImageRect))
			{
				if (!String.IsNullOrEmpty(Image))
				{
					HCImage RSSImage;

					RSSImage = GetRSSImage(Image);
					if (RSSImage != null) {
						Art.DrawImageInCentre(e.Graphics, RSSImage, ImageRect);
					}
					else
					{
						e.Graphics.DrawRectangle(ArtColors.ControlPen, ImageRect);
					}
				}
				else
				{
					e.Graphics.DrawRectangle(ArtColors.ControlPen, ImageRect);
				}
			}
			// The badge is a purple strip along the bottom of the thumbnail. It holds a repeat
			// symbol in a square at its start and the localized UpdateRequired text centred in the
			// rest.
			if (MyVersion > Tools.Version)
			{
				HCRectangle UpdateRect = new HCRectangle(ImageRect.Left, ImageRect.Bottom - Art.NestItemHeight, ImageRect.Width, Art.NestItemHeight);
				e.Graphics.FillRectangle(IconColors.PurpleBrush, UpdateRect);
				Art.DrawBoldTextInCenter(e.Graphics, Lang.Get("UpdateRequired"), Art.NestItemHeight * 0.75f, HCBrush.White, new HCRectangle(UpdateRect.Left + UpdateRect.Height, UpdateRect.Top, UpdateRect.Width - UpdateRect.Height, UpdateRect.Height));
				e.Graphics.FillPath(HCBrush.White, ArtSymbols.Get(Symbols.Repeat, new HCRectangle(UpdateRect.Left, UpdateRect.Top, UpdateRect.Height, UpdateRect.Height)));
			}
		}
		
		/// <summary>
		/// Removes the Track=true&amp; parameter so the download cache looks up the address without
		/// it.
		/// </summary>
		private static HCImage GetRSSImage(string DemoImage)
		{
			DemoImage = DemoImage.Replace("Track=true&","");
			return ImageCache.GetImage(DemoImage, CacheTypes.Download);
		}
		/// <summary>
		/// Converts to local time first, then formats as the day number followed by the localized
		/// month name and year.
		/// </summary>
		private string ToReadableDate(DateTime DT)
		{
			DT = DT.ToLocalTime();
			
			return DT.Day+" "+ToReadableMonth(DT);
		}
		public static string ToReadableMonth(DateTime DT)
		{
			string Result = "";
			switch (DT.Month)
			{
				case 1:Result += Lang.Get("January");break;
				case 2:Result += Lang.Get("February");break;
				case 3:Result += Lang.Get("March");break;
				case 4:Result += Lang.Get("April");break;
				case 5:Result += Lang.Get("May");break;
				case 6:Result += Lang.Get("June");break;
				case 7:Result += Lang.Get("July");break;
				case 8:Result += Lang.Get("August");break;
				case 9:Result += Lang.Get("September");break;
				case 10:Result += Lang.Get("October");break;
				case 11:Result += Lang.Get("November");break;
				case 12:Result += Lang.Get("December");break;
			}
			Result += " "+DT.Year;
			return Result;
		}
		/// <summary>
		/// A single-pass state machine. Text outside tags and quotes is copied, and tabs and line
		/// breaks are dropped. A br tag becomes a line break. An a tag contributes its href,
		/// without scheme or trailing slash, in place of its link text, and hrefs containing one
		/// fixed host name are left out. Double-quoted text is dropped even outside tags, and
		/// single quotes toggle quoting only after a script tag. Null input yields an empty string.
		/// </summary>
		public static string ParseHTMLText(string HTML)
		{
			HCStringBuilder Result = new HCStringBuilder();
			HCStringBuilder Attributes = new HCStringBuilder();
			HCStringBuilder Element = new HCStringBuilder();

			if (HTML != null)
			{
				bool inTag = false, inDoubleQuote = false, inSingleQuote = false, inTagElement = false;
				char C = '\0';
				string TagName = null;
				int start, end;
				for (int i = 0; i < HTML.Length; i++)
				{
					C = HTML[i];
					switch (C)
					{
						case '\t':
						case '\n':
						case '\r':
							continue;
						case '<':
							if ((inTag) || (inDoubleQuote || inSingleQuote))
								continue;
							inTag = true;
							inTagElement = true;
							continue;
						case '\'':
							if (TagName == "script")
							{
								if (inDoubleQuote) continue;
								inSingleQuote = !inSingleQuote;
							}
							else
							{
								if ((inTag) || (inDoubleQuote || inSingleQuote))
									continue;
								Result.Append(C);
							}
							continue;

						case '"':
							if (inSingleQuote)
								continue;
							inDoubleQuote = !inDoubleQuote;
							continue;

						
						case '>':
							if ((!inTag) || (inDoubleQuote) || (inSingleQuote))
								continue;
							inTag = false;
							inTagElement = false;
							
							TagName = Element.ToString().ToLower();
							if (TagName == "br")
							{
								Result.Append("\r\n");
							}
							else if (TagName == "a")
							{
								start = Attributes.ToString().IndexOf("href=");
								if (start > -1)
								{
									end = Attributes.ToString().IndexOf(" ",start+5);
									if (end == -1)
										end = Attributes.ToString().Length;
									string Link = Attributes.ToString().Substring(start + 5, end - start - 5).Replace("&amp;", "&").Replace("http://","").Replace("https://","");
									if (Link.EndsWith("/"))
										Link = Link.Substring(0, Link.Length - 1);
									if (Link.IndexOf("vendor-home.example")==-1)
										Result.Append(Link);
								}
							}
							// Both buffers are cleared at every tag end, so names and attributes
							// never carry over into the next tag.
							Attributes.Length = 0;
							Element.Length = 0;
							continue;
						default:
							if (!inTag && !inDoubleQuote && !inSingleQuote)
							{
								if (TagName != "a")
									Result.Append(C);
							}
							else
							{
								if ((inTag) && (inTagElement))
								{
									// Letters, digits and slashes right after the opening bracket
									// form the element name, so a closing tag reads as /a. The
									// first other character ends the name and is itself discarded,
									// and later characters go to Attributes.
									if ((char.IsLetterOrDigit(C)) || (C == '/'))
									{
										Element.Append(C);
										continue;
									}
								}
								if ((inTagElement) && (inTag == true))
									inTagElement = false;
								else if (inTag)
									Attributes.Append(C);
							}
							continue;
					}
				}
			}
			return Result.ToString();
		}
	}
}
