/*
 * Renders one search hit as a clickable, focusable row. The row holds a type-dependent icon, a
 * bold title, a dot-separated snippet and an optional script id, with the query highlighted. The
 * owner fills the public fields after construction and calls MeasureHeight to size the row before
 * OnRender draws it. Both methods derive title and description the same way, so layout and drawing
 * must stay in step. GetSource builds the description from the property dictionary, cutting each
 * value to a window around the query, and caches it in Source. A mouse release or Enter raises
 * Click.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Core.Utilities;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Help;
using Drarevex.Core.Xml;
using Drarevex.Core.Languages;

namespace DalraNia.Controls
{
	internal class SearchResult : HCControl
	{
		/// <summary>
		/// Passed to HelpArt for highlighting; holds the query when one is given and stays empty
		/// otherwise.
		/// </summary>
		private List<string> SearchWords = new List<string>();
		public string Query;
		public SearchResultTypes Type;
		public object Value;
		public string Name, Source;
		/// <summary>
		/// Created lazily by AddProperty. It stays null for results built with the three-argument
		/// constructor, and GetSource then yields no description unless Source was set directly.
		/// </summary>
		public Dictionary<string, string> Properties;
		public string ScriptId;
		public ILibraryItem Item;
		public int Time, References;
		public SearchResult(string NewQuery, SearchResultTypes NewType, object NewValue)
		{
			if (NewQuery != null) SearchWords.Add(NewQuery);
			IsSolid = true;
			Selectable = true;
			Type = NewType;
			Value = NewValue;
			Query = NewQuery;
			Cursor = HCCursor.Hand;
		}
		/// <summary>
		/// Same as the short constructor, but seeds one property so the description comes from that
		/// name/value pair.
		/// </summary>
		public SearchResult(string NewQuery, SearchResultTypes NewType, object NewValue, string NewPropertyName, string NewPropertyValue)
		{
			if (NewQuery != null) SearchWords.Add(NewQuery);
			IsSolid = true;
			Selectable = true;

			Type = NewType;
			AddProperty(NewPropertyName, NewPropertyValue);
			Value = NewValue;
			Query = NewQuery;
			Cursor = HCCursor.Hand;
		}
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so each property name can be added only once
		/// per result.
		/// </summary>
		public void AddProperty(string Name, string Value)
		{
			if (Properties == null) Properties = new Dictionary<string,string>();
			Properties.Add(Name, Value);
		}
		/// <summary>
		/// Flattens line breaks and tabs to spaces, then looks for the query in the lowercased text
		/// and keeps a window starting up to 200 characters before the hit and spanning up to 400.
		/// For example, a hit at index 500 in a 2000-character value gives 400 characters from
		/// offset 300. Null or empty input is returned unchanged, and without a hit the whole
		/// flattened text is returned.
		/// </summary>
		private string GetValueText(string Value)
		{
			if (String.IsNullOrEmpty(Value))
				return Value;

			StringBuilder SB = new StringBuilder();
			char C;
			for (int i = 0; i < Value.Length; i++)
			{
				C = Value[i];
				if (C == '\r' || C == '\n' || C == '\t')
					SB.Append(' ');
				else
					SB.Append(C);
			}
			Value = SB.ToString();
			string ValueLower = Value.ToLower();
			int Index = ValueLower.IndexOf(Query);
			if (Index > -1)
			{
				int SubIndex = Index - 200;
				string Prefix = "", Suffix = "";
				if (SubIndex < 0)
				{
					SubIndex = 0;
				}
				else
				{
					Prefix = "...";
				}
				int SubEnd = (SubIndex + 400);
				if (SubEnd >= Value.Length)
				{
					SubEnd = Value.Length;
				}
				else
				{
					Suffix = "...";
				}
				return Prefix + Value.Substring(SubIndex, SubEnd - SubIndex) + Suffix;
			}

			return Value;
		}
		/// <summary>
		/// Runs the property loop only while Source is null, so the result is cached after the
		/// first call and a caller-set Source skips the properties entirely. Entries are joined by
		/// a bullet. For markup and script results, or for the keys HTML and Content, only the
		/// snippet is shown; otherwise the localized key name, an equals sign and the snippet are
		/// shown.
		/// </summary>
		private string GetSource()
		{
			if ((Source == null) && (Properties != null))
			{
				Dictionary<string, string>.Enumerator DE = Properties.GetEnumerator();
				bool first = true;
				while (DE.MoveNext())
				{
					if (first) 
					{
						first = false;
					} else  {
						Source += " • ";
					}
					if (
						(Type == SearchResultTypes.HTML) ||
						(Type == SearchResultTypes.CSS) ||
						(Type == SearchResultTypes.XML) ||
						(Type == SearchResultTypes.Script) ||
						(DE.Current.Key == "HTML") ||
						(DE.Current.Key == "Content")
						)
						Source += GetValueText(DE.Current.Value);
					else
						Source += Lang.Get(DE.Current.Key) + " = " + GetValueText(DE.Current.Value);
				}
			}
			return Source;
		}

		public event VObject Click;
		/// <summary>
		/// Enter mirrors a mouse click: key-down shows the pressed look, and key-up clears it and
		/// raises Click.
		/// </summary>
		public override void OnKeyDown(HCKeyEvent e)
		{
			if ((Enabled) && (e.Key.IsReturn))
			{
				Pressed = true;
				Invalidate();
			}
			base.OnKeyDown(e);
		}
		public override void OnKeyUp(HCKeyEvent e)
		{
			if ((Enabled) && (e.Key.IsReturn))
			{
				Pressed = false;
				if (Click != null) Click(this);
				Invalidate();
			}
		}
		bool MyPressed, MyOver;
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
		/// <summary>
		/// Takes focus so that later Enter presses and the focused look apply to this row.
		/// Rendering is held off while focus and the pressed state change together.
		/// </summary>
		public override void OnMouseDown(HCMouseEvent e)
		{
			Rendering = false;
			Focus();
			Pressed = true;
			Invalidate();
			Rendering = true;
		}
		private bool Pressed { get { return MyPressed; } set { MyPressed = value; } }
		/// <summary>
		/// The host form's rendering is suspended before the pressed state clears and Click runs,
		/// and it is resumed only after the handler returns.
		/// </summary>
		public override void OnMouseUp(HCMouseEvent e)
		{
			HCForm Host = Controls.HostForm;
			if (Host != null)
				Host.Rendering = false;
			
			Pressed = false;
			Invalidate();

			if (Click != null)
				Click(this);

			if (Host != null)
				Host.Rendering = true;
		}
		/// <summary>
		/// Lays out the same pieces as OnRender using the HelpArt measure calls, which advance X
		/// and Y as a text cursor. It returns the last line's Y plus one small-font line, but never
		/// less than the icon height plus 2. It returns 10 when there is neither title nor
		/// description.
		/// </summary>
		public int MeasureHeight(HCGraphics Canvas, int Width)
		{
			float Scale = 1;
			bool RTL = DrarevexSettings.LanguageRTL;
			
			string Title = Lang.Get(Type.ToString());
			string Description = GetSource();
			if (!String.IsNullOrEmpty(Name))
			{
				// These types show Name as the description under the localized type title, or under
				// the Sprite's name for Timeline; every other type replaces the title with Name.
				if ((Type == SearchResultTypes.ScriptFrame) || (Type == SearchResultTypes.Layer) || (Type == SearchResultTypes.Frames) || (Type == SearchResultTypes.Timeline) || (Type == SearchResultTypes.Frame))
				{
					Description = Name;
					if (Type == SearchResultTypes.Timeline)
						Title = ((Sprite)Value).ItemName;
				}
				else
					Title = Name;
			}
			if ((!String.IsNullOrEmpty(Title)) || (!String.IsNullOrEmpty(Description)))
			{
				int Size = (int) (Art.NestItemHeight);
				float IconSize = (Size - 2) * (float) Scale;
				HCFont SmallFont = Art.GetFont(16f * Scale);
				int Left = 1, Right = 1;
				bool HasIcon = (Value is IEditableObject) || (Item is IEditableObject) || (Type == SearchResultTypes.Layer) || (Type == SearchResultTypes.Frames) || (Type == SearchResultTypes.ScriptFrame) || (Type == SearchResultTypes.Help) || (Type == SearchResultTypes.Script);
				if (RTL)
					Right = Width - 1;
				if (HasIcon)
				{
					if (RTL)
						Right -= Tools.RoundDouble(Size * Scale);
					else
						Left += Tools.RoundDouble(Size * Scale);
					Left += Tools.RoundDouble(6 * Scale);
				}
				int X = Right, Y = 1;
				if (!String.IsNullOrEmpty(Title))
					HelpArt.MeasureText(Canvas, Title, Art.GetFontBold(16.0f * Scale), 1, Width - 2, ref X, ref Y);
				if (!String.IsNullOrEmpty(Description))
				{
					HelpArt.MeasureDot(0, Width, ref X, ref Y, (int) (8 * Scale), (int) SmallFont.Size);
					HelpArt.MeasureText(Canvas, Description, SmallFont, 1, Width - 2, ref X, ref Y);
				}
				if (!String.IsNullOrEmpty(ScriptId))
				{
					HelpArt.MeasureDot(0, Width, ref X, ref Y, (int) (8 * Scale), (int) SmallFont.Size);
					HelpArt.MeasureScriptId(Canvas, ScriptId, Art.GetFontBold(16.0f * Scale), 0, Width, ref X, ref Y);
				}

				// Example: if NestItemHeight is 24 the icon is 22 high, so a one-line result with
				// Y at 1 and a 16-point font gets 1 + 16 + 1 = 18, which is raised to 24.
				int Height = Y + (int) SmallFont.Size + 1;
				if (Height < IconSize + 2)
					Height = (int) IconSize + 2;
				return Height;
			}
			return 10;
		}
		public override void OnRender(HCEvent e)
		{
			HCRectangle Bounds = new HCRectangle(0, 0, Width, Height);
			float Scale = 1;

			if (Pressed)
				Art.DrawButton(e.Graphics, Bounds, PushButtonState.Standard | PushButtonState.Mouse_Pressed);
			else if (Focused)
				Art.DrawButton(e.Graphics, Bounds, PushButtonState.Standard | PushButtonState.Mouse_Focus);
			else if (MyOver)
				Art.DrawButton(e.Graphics, Bounds, PushButtonState.Standard | PushButtonState.Mouse_Over);
			else
				e.Graphics.FillFlatRectangle(ArtColors.InputBrush, Bounds);

			HCGraphics G = e.Graphics;
			bool RTL = DrarevexSettings.LanguageRTL;
			
			string Title = Lang.Get(Type.ToString());
			string Description = GetSource();
			if (!String.IsNullOrEmpty(Name))
			{
				// Timeline results also take the title from the Sprite held in Value, so Value
				// must be a Sprite for that type.
				if ((Type == SearchResultTypes.ScriptFrame) || (Type == SearchResultTypes.Layer) || (Type == SearchResultTypes.Frames) || (Type == SearchResultTypes.Frame))
					Description = Name;
				else if (Type == SearchResultTypes.Timeline)
				{
					Description = Name;
					Title = ((Sprite)Value).ItemName;
				}
				else
					Title = Name;
			}

			HCImage Icon = null;
			
			// Editable objects supply their own editor image, taken from Value first and then from
			// Item. Only otherwise is an icon picked by type, and unmatched types draw without an
			// icon.
			if (Value is IEditableObject)
				Icon = ImageManager.Get(((IEditableObject)Value).GetEditorImage(),true);
			else if (Item is IEditableObject)
				Icon = ImageManager.Get(((IEditableObject)Item).GetEditorImage(),true);
			else
			{
				switch (Type)
				{
					case SearchResultTypes.Layer:
						Icon = ImageManager.Get("Folder");
						break;
					case SearchResultTypes.Frames:
						Icon = ImageManager.Get("Scripts");
						break;
					case SearchResultTypes.ScriptFrame:
						Icon = ImageManager.Get("Script");
						break;
					case SearchResultTypes.Help:
						Icon = ImageManager.Get("Help");
						break;
					case SearchResultTypes.Script:
						Icon = ImageManager.Get("Script");
						break;
					default:
						Console.WriteLine("Not found!!! " + Type);
						break;
				}
			}
			
			HCBrush ForegroundBrush = ArtColors.GetHelpTextBrush(MyOver || Focused, Pressed, false);
			
			if ((Icon != null) || (!String.IsNullOrEmpty(Title)) || (!String.IsNullOrEmpty(Description)))
			{
				int Size = Art.NestItemHeight;
				
				float IconWidth = ((Size - 2) * (float) Scale);
				float IconHeight = ((Size - 2) * (float) Scale);
				HCFont SmallFont = Art.GetFont(16.0f * Scale);
				int Left = 1, Right = 1;

				// For right-to-left languages the cursor starts at the right edge and the icon is
				// drawn there, shrinking Right instead of growing Left.
				if (RTL)
				{
					Right = Width - 1;
				}
				
				if (Icon != null)
				{
					if (RTL)
					{
						Art.DrawImageInCentre(G, Icon, new HCRectangle(Right - (int) IconWidth, 1, (int) IconWidth, (int) IconHeight));
						Right -= (int) (Size * Scale);
					}
					else
					{
						Art.DrawImageInCentre(G, Icon, new HCRectangle(1, 1, (int) IconWidth, (int) IconHeight));
						Left += (int) (Size * Scale);
					}
					Left += Tools.RoundDouble(6 * Scale);
				}
				
				// HelpArt advances X and Y as each piece is drawn, so title, dot, description and
				// script id flow one after another and wrap within Width - 2.
				int X = Right, Y = 1;

				if (!String.IsNullOrEmpty(Title))
				{
					HelpArt.DrawText(G, Title, Art.GetFontBold(16.0f * Scale), ForegroundBrush, Left, 1, Width - 2, ref X, ref Y, false, SearchWords);
				}

				if (!String.IsNullOrEmpty(Description))
				{
					HelpArt.DrawDot(G, ArtColors.HighlightBrush, Left, Width, ref X, ref Y, (int) (8 * Scale), (int) SmallFont.Size);
					HelpArt.DrawText(G, Description, SmallFont, ForegroundBrush, Left, 1, Width - 2, ref X, ref Y, false, SearchWords);
				}
				
				if (!String.IsNullOrEmpty(ScriptId))
				{
					HelpArt.DrawDot(G, ArtColors.HighlightBrush, Left, Width, ref X, ref Y, (int) (8 * Scale), (int) SmallFont.Size);
					HelpArt.DrawScriptId(G, ScriptId, Art.GetFontBold(16.0f * Scale), Left, Width, ref X, ref Y, false);
				}
			}
		}
	}
}
