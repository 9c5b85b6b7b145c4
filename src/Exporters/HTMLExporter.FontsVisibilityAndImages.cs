/*
 * Builds fragments of page script for the HTML export. FontBorderParams turns a stage item's text
 * scaling and border settings into a comma-led argument list. IsSpriteVisible wraps script content
 * in a condition on a time variable, built from the changes in a sprite's visibility. SetImages
 * emits lines that append a function to the script buffer B; that function sets the background
 * image and then hands the holder images to SetHolderImages. The methods are static and share no
 * state except the HasKeys flag read by SetImages.
 */
using System;
using System.Collections.Generic;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Utilities;
namespace DalraNia.Exporters
{
	partial class HTMLExporter
	{
		/// <summary>
		/// The result starts with a comma so it can follow other arguments, and most kinds give two
		/// values: font size, then border width. Percent scaling gives the positive size, None
		/// gives 0, and any other scaling gives the negated size. A ClosedCaption appends nothing,
		/// so its result is an empty string.
		/// </summary>
		private static string FontBorderParams(ILibraryItem Item, string ItemId) 
		{
			HCStringBuilder S = new HCStringBuilder();
			if(Item.Type == LibraryItemTypes.ClosedCaption)
			{
				//Nothing special here
			}
			else if(Item.Type == LibraryItemTypes.Text)
			{
				Text T = (Text)Item;
				// An item converted to an image carries no live font, so both values are 0.
				if(T.ConvertToImage == true)
				{
					S.Append(",0,0");
				}
				else if(T.TextScale == TextScaleTypes.Percent)
				{
					S.Append("," + ToDoubleString(T.Font.FontSize) + ",0");
				}
				else if(T.TextScale == TextScaleTypes.None)
				{
					S.Append(",0,0");
				}
				else
				{
					S.Append("," + ToDoubleString(-(T.Font.FontSize)) + ",0");
				}
			}
			else if(Item.Type == LibraryItemTypes.TextBox)
			{
				TextBox T = (TextBox)Item;
				// With an ItemId, the size becomes a reference to the script variable ItemId +
				// "FontSize" instead of a literal, so the page reads the value when it runs. For
				// example, ItemId "t1" under Percent gives ",t1FontSize,0".
				if(!String.IsNullOrEmpty(ItemId))
				{
					if(T.TextScale == TextScaleTypes.Percent)
					{
						S.Append("," + ItemId + "FontSize,0");
					}
					else if(T.TextScale == TextScaleTypes.None)
					{
						S.Append(",0,0");
					}
					else
					{
						S.Append(",-" + ItemId + "FontSize,0");
					}
				}
				else if(T.TextScale == TextScaleTypes.Percent)
				{
					S.Append("," + ToDoubleString(T.Font.FontSize) + ",0");
				}
				else if(T.TextScale == TextScaleTypes.None)
				{
					S.Append(",0,0");
				}
				else
				{
					S.Append(",-" + ToDoubleString(T.Font.FontSize) + ",0");
				}
			}
			else if(Item.Type == LibraryItemTypes.InputText || Item.Type == LibraryItemTypes.InputNumber 
				|| Item.Type == LibraryItemTypes.InputPassword)
			{
				InputText IT = (InputText)Item;
				if(IT.TextScale == TextScaleTypes.Percent)
				{
					S.Append("," + ToDoubleString(IT.Font.FontSize));
				}
				else if(IT.TextScale == TextScaleTypes.None)
				{
					S.Append(",0");
				}
				else
				{
					S.Append(",-" + ToDoubleString(IT.Font.FontSize));
				}
				// Input fields put the border width in the second slot only when a border is
				// drawn, and 0 otherwise.
				if(IT.BorderType != BorderTypes.None)
				{
					S.Append("," + IT.BorderWidth);
				}
				else
				{
					S.Append(",0");
				}
			}
			else if(Item.Type == LibraryItemTypes.InputSelect)
			{
				InputSelect IS = (InputSelect)Item;
				if(IS.TextScale == TextScaleTypes.Percent)
				{
					S.Append("," + ToDoubleString(IS.Font.FontSize));
				}
				else if(IS.TextScale == TextScaleTypes.None)
				{
					S.Append(",0");
				}
				else
				{
					S.Append(",-" + ToDoubleString(IS.Font.FontSize));
				}
				if(IS.BorderType != BorderTypes.None)
				{
					S.Append("," + IS.BorderWidth);
				}
				else
				{
					S.Append(",0");
				}
			}
			else if(Item.Type == LibraryItemTypes.Link)
			{
				Link L = (Link)Item;
				if(!String.IsNullOrEmpty(ItemId))
				{
					if(L.TextScale == TextScaleTypes.Percent)
					{
						S.Append("," + ItemId + "FontSize,0");
					}
					else if(L.TextScale == TextScaleTypes.None)
					{
						S.Append(",0,0");
					}
					else
					{
						S.Append(",-" + ItemId + "FontSize,0");
					}
				}
				else if(L.TextScale == TextScaleTypes.Percent)
				{
					S.Append("," + ToDoubleString(L.Font.FontSize) + ",0");
				}
				else if(L.TextScale == TextScaleTypes.None)
				{
					S.Append(",0,0");
				}
				else
				{
					S.Append(",-" + ToDoubleString(L.Font.FontSize) + ",0");
				}
			}
			else if(Item.Type == LibraryItemTypes.ImageViewer)
			{
				// Image viewer, grid, HTML and line items have no font, so the first slot is
				// always 0.
				if(((ImageViewer)Item).BorderType != BorderTypes.None)
				{
					S.Append(",0," + ((ImageViewer)Item).BorderWidth);
				}
				else
				{
					S.Append(",0,0");
				}
			}
			else if(Item.Type == LibraryItemTypes.ImageGrid)
			{
				//No font
				if(((ImageGrid)Item).BorderType != BorderTypes.None)
				{
					S.Append(",0," + ((ImageGrid)Item).BorderWidth);
				}
				else
				{
					S.Append(",0,0");
				}
			}
			else if(Item.Type == LibraryItemTypes.HTML)
			{
				if(((HTMLItem)Item).BorderType != BorderTypes.None)
				{
					S.Append(",0," + ((HTMLItem)Item).BorderWidth);
				}
				else
				{
					S.Append(",0,0");
				}
			}
			else if(Item.Type == LibraryItemTypes.Line)
			{
				if(((Line)Item).BorderType != BorderTypes.None)
				{
					S.Append(",0," + ((Line)Item).BorderWidth);
				}
				else
				{
					S.Append(",0,0");
				}
			}
			else if(Item.Type == LibraryItemTypes.Button || Item.Type == LibraryItemTypes.PlayPauseButton)
			{
				Button B = (Button)Item;
				// Only text-filled buttons pass the font size, and their border width is taken
				// whatever the BorderType. Any other fill gives ",0,0".
				if(B.FillType == ButtonFillTypes.Text)
				{
					int Size = B.Font.FontSize;
					S.Append("," + ToDoubleString(Size) + "," + ((Button)Item).BorderWidth);
				}
				else
				{
					S.Append(",0,0");
				}
			}
			else
			{
				S.Append(",0,0");
			}
			return S.ToString();
		}
		/// <summary>
		/// Returns Content wrapped in an if whose condition holds during the time ranges in which S
		/// is visible. The ranges are found by walking the frames in index order and noting each
		/// change of Visible. Trace with TimeName T and frames at 0 visible, 10 hidden, 20 visible:
		/// the result is "if(T&lt;10||(T&gt;=20)){Content}". When no change is found, Content is
		/// returned bare.
		/// </summary>
		private static string IsSpriteVisible(Sprite S, string TimeName, string Content)
		{
			HCStringBuilder RV = new HCStringBuilder();
			// Last is the visibility in effect before the current frame, and Parens records a
			// range that was opened but whose parenthesis is not yet closed.
			bool Last = false;
			bool Parens = false;
			Frame F;
			for(int A = 0; A < S.Count; ++A)
			{
				F = S[A];
				// A visible frame at time 0 starts a range with no lower bound, so only Last is
				// set.
				if(F.Time == 0 && F.Visible == true)
				{
					Last = true;
				}
				else if(F.Visible != Last)
				{
					if(Last == true)
					{
						// A range ending with nothing written before it is the one begun at time
						// 0, so it needs only an upper bound and no parenthesis.
						if(RV.Length == 0)
						{
							RV.Append(TimeName + "<" + F.Time);
						}
						else
						{
							// Adds the upper bound to the range opened by the last "(" and closes
							// it.
							RV.Append("&&");
							RV.Append(TimeName + "<" + F.Time + ")");
							Parens = false;
						}
					}
					else
					{
						if(RV.Length > 0)
						{
							RV.Append("||");
						}
						RV.Append("(" + TimeName + ">=" + F.Time);
						Parens = true;
					}
					Last = F.Visible;
				}
			}
			// A range still open after the last frame lasts to the end, so only its parenthesis is
			// closed.
			if(Parens == true)
			{
				RV.Append(")");
			}
			if(RV.Length > 0)
			{
				return "if(" + RV.ToString() + "){" + Content + "}";
			}
			else
			{
				return Content;
			}
		}
		/// <summary>
		/// Each appended line is script that adds text to the buffer B, so quotes meant for the
		/// generated function are escaped twice: \\\" in C# becomes \" in the emitted line and a
		/// plain quote inside B. The function body is built in order: header, a StackTrace marker
		/// when HED.ShowErrors is set, background image, holder images, an optional focus(), and
		/// the closing brace.
		/// </summary>
		private static string SetImages(Movie MyMovie, Dictionary<string, string> RepeatButtons, Dictionary<string, string> RepeatCheckboxes, Dictionary<string, ExporterImageDetails> ImageDetails, HTMLExporterDetails HED)
		{
			HCStringBuilder S = new HCStringBuilder();
			S.Append("B+=\"function " + GetFunctionName("SetImages") + "(){" + HED.ER + "\";" + HED.E);
			if (HED.ShowErrors)
			{
				S.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"SetImages\\\";" + HED.ER + "\";" + HED.E);
			}
			// The background is set here only when the loader does not show it and a background
			// image is named.
			if(MyMovie.Loader.ShowBackgroundImage == false && !String.IsNullOrEmpty(MyMovie.BackgroundImage))
			{
				// An embeddable image is referenced through its base64 variable. Otherwise the URL
				// is MF followed by the exported file name.
				if(CanEmbedImage(MyMovie, MyMovie.BackgroundImage))
				{
					// Fit and the two repeat modes set a CSS background-image, with RepeatX and
					// RepeatY adding background-repeat. Any other scale assigns the element's src
					// directly.
					switch(MyMovie.BackgroundImageScale)
					{
						case BackImageScale.Fit:
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+" + GetBase64VariableName(MyMovie.BackgroundImage) + "+\\\"');\\\";" + HED.ER + "\";" + HED.E);
							break;
						case BackImageScale.RepeatX:
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+" + GetBase64VariableName(MyMovie.BackgroundImage) + "+\\\"');background-repeat:repeat-x;\\\";" + HED.ER + "\";" + HED.E);
							break;
						case BackImageScale.RepeatY:
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+" + GetBase64VariableName(MyMovie.BackgroundImage) + "+\\\"');background-repeat:repeat-y;\\\";" + HED.ER + "\";" + HED.E);
							break;
						default: //Neither
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".src=" + GetBase64VariableName(MyMovie.BackgroundImage) + ";" + HED.ER + "\";" + HED.E);
							break;
					}
				}
				else
				{
					switch(MyMovie.BackgroundImageScale)
					{
						case BackImageScale.Fit:
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "');\\\";" + HED.ER + "\";" + HED.E);
							break;
						case BackImageScale.RepeatX:
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "');background-repeat:repeat-x;\\\";" + HED.ER + "\";" + HED.E);
							break;
						case BackImageScale.RepeatY:
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "');background-repeat:repeat-y;\\\";" + HED.ER + "\";" + HED.E);
							break;
						default: //Neither
							S.Append("B+=\"" + GetVariableName("BackgroundImage") + ".src=MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "\\\";" + HED.ER + "\";" + HED.E);
							break;
					}
				}
			}
			// The button and checkbox maps are passed on unchanged, so holder images are emitted
			// inside the same function body.
			S.Append(SetHolderImages(MyMovie, null, RepeatButtons, RepeatCheckboxes, HED));
			if(HTMLExporter.HasKeys)//We have keys, if a player is interactive, then this should be interactive as well.
			{
				// Moves focus to the page when HasKeys is set, so key input reaches it.
				S.Append("B+=\"focus();" + HED.ER + "\";" + HED.E);
			}
			// Closes the function body opened by the header line.
			S.Append("B+=\"}" + HED.ER + "\";" + HED.E);
			return S.ToString();
		}
	}
}
