/*
 * Generates script text that builds CSS class rules for an animation's web export by appending
 * quoted rule strings to a script variable named B. At the same time it fills a comma-separated
 * list of object identifiers. GetStyles walks each scene's layers and sprites, looks up each
 * sprite's library item, and recurses into nested timelines so that their sprites are also listed
 * and styled. Two dictionaries shared by every call in the recursion record which item names are
 * already handled and which style keys reuse an earlier rule. Per-call dictionaries, one per item
 * type, hold the rules this call has already written.
 */
using Drarevex.Common.Animation;
using Drarevex.Core;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DalraNia.Exporters
{
	#region HTMLExporter

	/// <summary>
	/// Implements an exporter for exporting an animation as HTML.
	/// </summary>
	internal partial class HTMLExporter
	{
		#region Private Methods

		/// <summary>
		/// Gets the JavaScript and CSS styles for the specified movie.
		/// </summary>
		private static string GetStyles(ISceneHolder MyMovie, string ParentId, Dictionary<string, bool> StylesAdded, Dictionary<string, string> RepeatStyle, ref string ObjectList, HTMLExporterDetails HED)
		{
			// Buffer collects every emitted script statement from this call, with the recursive
			// calls' results spliced in at their sprite's position; its text is the return value.
			var Buffer = new HCStringBuilder();
			// Each of these dictionaries maps a style key to the library item that first produced
			// that rule. The key is the item name plus a suffix such as Style, OverStyle or
			// TableStyle. The dictionaries are local to this call, so a nested timeline's
			// recursive call starts with empty ones and compares only against rules written in its
			// own walk. StylesAdded and RepeatStyle carry over across the whole recursion.
			var TextStyles = new Dictionary<string, Text>();
			var TextBoxStyles = new Dictionary<string, TextBox>();
			var InputTextStyles = new Dictionary<string, InputText>();
			var InputSelectStyles = new Dictionary<string, InputSelect>();
			var LinkStyles = new Dictionary<string, Link>();
			var ButtonStyles = new Dictionary<string, Button>();
			var HotSpotStyles = new Dictionary<string, HotSpot>();
			var ImageViewerStyles = new Dictionary<string, ImageViewer>();
			var ImageGridStyles = new Dictionary<string, ImageGrid>();
			var HTMLItemStyles = new Dictionary<string, HTMLItem>();
			var BitmapItemStyles = new Dictionary<string, BitmapItem>();
			var GIFItemStyles = new Dictionary<string, GIFItem>();
			var LineStyles = new Dictionary<string, Line>();
			// These are reassigned on every iteration and are only read within that iteration.
			Scene MyScene;
			Sprite MySprite;
			ILibraryItem MyLibraryItem;

			/* Add the scene and layer and sprite numbers to the object list along with their letter designations */
			for (int c = 0; c < MyMovie.SceneCount; c++)
			{
				MyScene = MyMovie[c];
				// Scene entries are added to ObjectList only when the holder's ChangeName is
				// Scene.
				if (MyMovie.ChangeName == ISceneNames.Scene)
				{					
					// ObjectList is null before its first entry, so no comma is written in front
					// of it, and every later entry is preceded by a comma. For example, starting
					// from null, scene 0 and then sprite C0L1S0 give "C0,C0L1S0". If a caller
					// passes an empty string instead of null, the list begins with a comma.
					if (ObjectList != null)
						ObjectList += ",";
					// The scene identifier carries no ParentId, so each level of the recursion
					// lists its scenes as bare "C0", "C1" and so on.
					ObjectList += "C" + c;
				}
				// Layers and sprites are walked from the highest index down to zero. Both the
				// order of ObjectList entries and which sprite first defines a shared style follow
				// this reverse order.
				for (int l = MyScene.LayerCount - 1; l >= 0; l--)
				{
					for (int s = MyScene[l].Count - 1; s >= 0; s--) // Always check the bottom sprite last
					{
						// A sprite is addressed by layer first, then by its index within that
						// layer.
						MySprite = MyScene[l][s];
						// A sprite whose Count is zero is skipped entirely: it is not listed, not
						// styled, and a timeline behind it is not recursed into.
						if (MySprite.Count > 0)
						{
							/* If this sprite is valid */
							if (!string.IsNullOrEmpty(MySprite.ItemName) && MyMovie.Library.Contains(MySprite.ItemName))
							{
								// This is reached only when the sprite's name is non-empty and the
								// library contains it, so the indexer never sees an empty or
								// missing name.
								MyLibraryItem = MyMovie.Library[MySprite.ItemName];
								/* If the sprite is not another timeline, add the scene and layer numbers to the object list along with their letter designations */
								if (MyLibraryItem.Type != LibraryItemTypes.Timeline && MyLibraryItem.Type != LibraryItemTypes.TextBoxButton && MyLibraryItem.Type != LibraryItemTypes.ToolTip)
								{
									// Timeline, TextBoxButton and ToolTip items get no identifier
									// of their own here; every other item type is listed, even if
									// it receives no style rule below.
									if (ObjectList != null)
										ObjectList += ",";
									// The identifier is ParentId followed by the scene, layer and
									// sprite indexes. For example, with ParentId "C0L2S1", scene
									// 0, layer 3 and sprite 4 it becomes "C0L2S1C0L3S4".
									ObjectList += ParentId + "C" + c + "L" + l + "S" + s;
								}
								// A timeline is recursed into with the same StylesAdded,
								// RepeatStyle, ObjectList and HED, and its returned rules are
								// appended in place. The prefix passed down is only this level's
								// "C{c}L{l}S{s}", without the current ParentId in front of it. No
								// StylesAdded check guards this branch, so a timeline shown by
								// several sprites is walked once per sprite. Each walk adds its
								// identifiers to ObjectList again, while StylesAdded stops its
								// items from being styled twice.
								if (MyLibraryItem.Type == LibraryItemTypes.Timeline)
									Buffer.Append(GetStyles(((Timeline)MyLibraryItem).TimelineData, "C" + c + "L" + l + "S" + s, StylesAdded, RepeatStyle, ref ObjectList, HED));
								else if (MyLibraryItem.Type == LibraryItemTypes.Text)
								{
									// Text that is converted to an image gets no CSS class and is
									// not recorded in StylesAdded.
									var MyText = (Text)MyLibraryItem;
									// StylesAdded is keyed by item name, so several sprites
									// showing the same library item produce one rule. The later
									// sprites add neither a rule nor a RepeatStyle entry.
									if (!MyText.ConvertToImage && !StylesAdded.ContainsKey(MySprite.ItemName))
									{
										// The name is recorded before the scan, so an item that
										// only reuses an earlier rule still counts as handled.
										StylesAdded.Add(MySprite.ItemName, true);
										var TextStyleEnumerator = TextStyles.GetEnumerator();
										bool TextStyleFound = false;
										// Earlier text rules from this call are scanned in turn.
										// On the first one whose MatchesStyle accepts this item,
										// RepeatStyle maps this item's key to that rule's key and
										// no new rule is written. For example, if "Title" already
										// produced "TitleStyle" and "Caption" matches it,
										// RepeatStyle gets "CaptionStyle" mapped to "TitleStyle".
										while (TextStyleEnumerator.MoveNext())
										{
											if (TextStyleEnumerator.Current.Value.MatchesStyle(MyText))
											{
												RepeatStyle.Add(MySprite.ItemName + "Style", TextStyleEnumerator.Current.Key);
												TextStyleFound = true;
												// Breaking at the first match keeps this item to a
												// single RepeatStyle entry for its Style key.
												break;
											}
										}
										if (!TextStyleFound)
										{
											// The key is stored before the rule text is written,
											// so later text items in this call can match against
											// it. The rule is emitted as a statement appending a
											// quoted ".class{...}" string to B, with the class
											// name taken from GetVariableName of the key.
											TextStyles.Add(MySprite.ItemName + "Style", MyText);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append(MyText.Font.ToCSS());
											// An explicit pixel font-size is written only for Full
											// text scaling; otherwise the size comes only from
											// whatever Font.ToCSS writes.
											if (MyText.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyText.Font.FontSize) + "px;");
											Buffer.Append("color:" + Tools.FromColor(MyText.Color) + ";");
											// Every rule ends with the closing brace, then HED.ER,
											// then the closing quote and semicolon of the
											// statement, then HED.E.
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.TextBox)
								{
									// Text boxes follow the same reuse scheme as text, except that
									// every text box is styled; there is no convert-to-image skip.
									var MyTextBox = (TextBox)MyLibraryItem;
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var TextBoxStyleEnumerator = TextBoxStyles.GetEnumerator();
										bool TextBoxStyleFound = false;
										while (TextBoxStyleEnumerator.MoveNext())
										{
											if (TextBoxStyleEnumerator.Current.Value.MatchesStyle(MyTextBox))
											{
												RepeatStyle.Add(MySprite.ItemName + "Style", TextBoxStyleEnumerator.Current.Key);
												TextBoxStyleFound = true;
												break;
											}
										}
										if (!TextBoxStyleFound)
										{
											// A text box rule holds the font and color, an
											// optional scrolling layout and, under Full scaling, a
											// pixel font size.
											TextBoxStyles.Add(MySprite.ItemName + "Style", MyTextBox);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append(MyTextBox.Font.ToCSS());
											Buffer.Append("color:" + Tools.FromColor(MyTextBox.Color) + ";");
											// A scrolling text box is made a relatively positioned
											// block that fills its container and scrolls whatever
											// overflows it.
											if (MyTextBox.Scroll)
												Buffer.Append("display:block;position:relative;overflow:auto;width:100%;height:100%;");
											if (MyTextBox.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyTextBox.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.TextInput || MyLibraryItem.Type == LibraryItemTypes.TextAreaInput || MyLibraryItem.Type == LibraryItemTypes.TextPasswordInput)
								{
									// The three text input kinds share one InputText rule set of
									// up to three rules. These are the normal Style, an OverStyle
									// when UseMouseOver is set, and a FocusStyle when UseFocus is
									// set.
									var MyInputText = (InputText)MyLibraryItem;
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var InputTextStyleEnumerator = InputTextStyles.GetEnumerator();
										bool FirstStyleFound = false;
										bool OverStyleFound = false;
										bool FocusStyleFound = false;
										// One pass looks for all three matches and does not break
										// early, because each flag is set on its own. An over or
										// focus candidate must carry that suffix in its key, have
										// the same option turned on in its stored item, and pass
										// MatchesOverStyle or MatchesFocusStyle.
										while (InputTextStyleEnumerator.MoveNext())
										{
											if (!FirstStyleFound)
											{
												if (InputTextStyleEnumerator.Current.Value.MatchesStyle(MyInputText))
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", InputTextStyleEnumerator.Current.Key);
													FirstStyleFound = true;
												}
											}
											if (!OverStyleFound)
											{
												if (InputTextStyleEnumerator.Current.Value.UseMouseOver && InputTextStyleEnumerator.Current.Key.EndsWith("OverStyle") && InputTextStyleEnumerator.Current.Value.MatchesOverStyle(MyInputText))
												{
													RepeatStyle.Add(MySprite.ItemName + "OverStyle", InputTextStyleEnumerator.Current.Key);
													OverStyleFound = true;
												}
											}
											if (!FocusStyleFound)
											{
												if (InputTextStyleEnumerator.Current.Value.UseFocus && InputTextStyleEnumerator.Current.Key.EndsWith("FocusStyle") && InputTextStyleEnumerator.Current.Value.MatchesFocusStyle(MyInputText))
												{
													RepeatStyle.Add(MySprite.ItemName + "FocusStyle", InputTextStyleEnumerator.Current.Key);
													FocusStyleFound = true;
												}
											}
										}
										// A new normal rule is written only if no earlier entry
										// matched. The over and focus rules below are decided
										// separately, so one item can reuse an earlier rule for
										// one state and add its own for another.
										if (!FirstStyleFound)
										{
											InputTextStyles.Add(MySprite.ItemName + "Style", MyInputText);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append(MyInputText.Font.ToCSS());
											// With UseNativeStyle set, the rule keeps only the
											// font and, under Full scaling, the pixel size; no
											// colors or border properties are written.
											if (!MyInputText.UseNativeStyle)
											{
												Buffer.Append("color:" + Tools.FromColor(MyInputText.FontColor) + ";");
												Buffer.Append("background-color:" + Tools.FromColor(MyInputText.BackColor) + ";");
												// Border color and style are written only when the
												// type is not None and the width is positive;
												// otherwise the rule writes border-style:none.
												if (MyInputText.BorderType != BorderTypes.None && MyInputText.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyInputText.BorderColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyInputText.BorderType.ToString()) + ";");
												}
												else
												{
													Buffer.Append("border-style:none;");
												}
											}
											if (MyInputText.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyInputText.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										// The over rule repeats the normal rule's layout with the
										// Over colors. It is written only when this item uses
										// mouse-over and no earlier over rule matched.
										if (MyInputText.UseMouseOver && !OverStyleFound)
										{
											// Registering the OverStyle key lets later inputs in
											// this call find this rule through the suffix test in
											// the scan.
											InputTextStyles.Add(MySprite.ItemName + "OverStyle", MyInputText);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "OverStyle") + "{");
											Buffer.Append(MyInputText.Font.ToCSS());
											if (!MyInputText.UseNativeStyle)
											{
												Buffer.Append("color:" + Tools.FromColor(MyInputText.FontOverColor) + ";");
												Buffer.Append("background-color:" + Tools.FromColor(MyInputText.BackOverColor) + ";");
												if (MyInputText.BorderType != BorderTypes.None && MyInputText.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyInputText.BorderOverColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyInputText.BorderType.ToString()) + ";");
												}
												else
												{
													Buffer.Append("border-style:none;");
												}
											}
											if (MyInputText.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyInputText.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										// The focus rule follows the same pattern with the Focus
										// colors, gated on UseFocus.
										if (MyInputText.UseFocus && !FocusStyleFound)
										{
											InputTextStyles.Add(MySprite.ItemName + "FocusStyle", MyInputText);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "FocusStyle") + "{");
											Buffer.Append(MyInputText.Font.ToCSS());
											if (!MyInputText.UseNativeStyle)
											{
												Buffer.Append("color:" + Tools.FromColor(MyInputText.FontFocusColor) + ";");
												Buffer.Append("background-color:" + Tools.FromColor(MyInputText.BackFocusColor) + ";");
												if (MyInputText.BorderType != BorderTypes.None && MyInputText.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyInputText.BorderFocusColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyInputText.BorderType.ToString()) + ";");
												}
												else
												{
													Buffer.Append("border-style:none;");
												}
											}
											if (MyInputText.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyInputText.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.SelectInput)
								{
									// Select inputs follow the InputText scheme but keep their own
									// dictionary, so a select never reuses a text input's rule.
									var MyInputSelect = (InputSelect)MyLibraryItem;
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var InputSelectStyleEnumerator = InputSelectStyles.GetEnumerator();
										bool FirstStyleFound = false;
										bool OverStyleFound = false;
										bool FocusStyleFound = false;
										while (InputSelectStyleEnumerator.MoveNext())
										{
											if (!FirstStyleFound)
											{
												if (InputSelectStyleEnumerator.Current.Value.MatchesStyle(MyInputSelect))
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", InputSelectStyleEnumerator.Current.Key);
													FirstStyleFound = true;
												}
											}
											if (!OverStyleFound)
											{
												if (InputSelectStyleEnumerator.Current.Value.UseMouseOver && InputSelectStyleEnumerator.Current.Key.EndsWith("OverStyle") && InputSelectStyleEnumerator.Current.Value.MatchesOverStyle(MyInputSelect))
												{
													RepeatStyle.Add(MySprite.ItemName + "OverStyle", InputSelectStyleEnumerator.Current.Key);
													OverStyleFound = true;
												}
											}
											if (!FocusStyleFound)
											{
												if (InputSelectStyleEnumerator.Current.Value.UseFocus && InputSelectStyleEnumerator.Current.Key.EndsWith("FocusStyle") && InputSelectStyleEnumerator.Current.Value.MatchesFocusStyle(MyInputSelect))
												{
													RepeatStyle.Add(MySprite.ItemName + "FocusStyle", InputSelectStyleEnumerator.Current.Key);
													FocusStyleFound = true;
												}
											}
										}
										if (!FirstStyleFound)
										{
											InputSelectStyles.Add(MySprite.ItemName + "Style", MyInputSelect);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append(MyInputSelect.Font.ToCSS());
											if (!MyInputSelect.UseNativeStyle)
											{
												Buffer.Append("color:" + Tools.FromColor(MyInputSelect.FontColor) + ";");
												Buffer.Append("background-color:" + Tools.FromColor(MyInputSelect.BackColor) + ";");
												if (MyInputSelect.BorderType != BorderTypes.None && MyInputSelect.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyInputSelect.BorderColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyInputSelect.BorderType.ToString()) + ";");
												}
												else
												{
													Buffer.Append("border-style:none;");
												}
											}
											if (MyInputSelect.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyInputSelect.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										// The over rule for a select uses the Over colors and is
										// gated exactly as for text inputs.
										if (MyInputSelect.UseMouseOver && !OverStyleFound)
										{
											InputSelectStyles.Add(MySprite.ItemName + "OverStyle", MyInputSelect);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "OverStyle") + "{");
											Buffer.Append(MyInputSelect.Font.ToCSS());
											if (!MyInputSelect.UseNativeStyle)
											{
												Buffer.Append("color:" + Tools.FromColor(MyInputSelect.FontOverColor) + ";");
												Buffer.Append("background-color:" + Tools.FromColor(MyInputSelect.BackOverColor) + ";");
												if (MyInputSelect.BorderType != BorderTypes.None && MyInputSelect.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyInputSelect.BorderOverColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyInputSelect.BorderType.ToString()) + ";");
												}
												else
												{
													Buffer.Append("border-style:none;");
												}
											}
											if (MyInputSelect.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyInputSelect.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										// The focus rule for a select uses the Focus colors.
										if (MyInputSelect.UseFocus && !FocusStyleFound)
										{
											InputSelectStyles.Add(MySprite.ItemName + "FocusStyle", MyInputSelect);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "FocusStyle") + "{");
											Buffer.Append(MyInputSelect.Font.ToCSS());
											if (!MyInputSelect.UseNativeStyle)
											{
												Buffer.Append("color:" + Tools.FromColor(MyInputSelect.FontFocusColor) + ";");
												Buffer.Append("background-color:" + Tools.FromColor(MyInputSelect.BackFocusColor) + ";");
												if (MyInputSelect.BorderType != BorderTypes.None && MyInputSelect.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyInputSelect.BorderFocusColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyInputSelect.BorderType.ToString()) + ";");
												}
												else
												{
													Buffer.Append("border-style:none;");
												}
											}
											if (MyInputSelect.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyInputSelect.Font.FontSize) + "px;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}

								// This test opens a second chain of type checks. An item has one
								// Type, so at most one branch across both chains runs for it.
								if (MyLibraryItem.Type == LibraryItemTypes.Link)
								{
									// A link gets two rules. A TableStyle rule carries the
									// alignment from Font.ToAlignCSS, and a Style rule covers the
									// link text with :visited, :hover and :active variants.
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var MyLink = (Link)MyLibraryItem;
										var LinkStyleEnumerator = LinkStyles.GetEnumerator();
										bool LinkStyleFound = false;
										bool TableStyleFound = false;
										// Entries keyed with TableStyle are compared with
										// MatchesTableStyle and all others with MatchesStyle, so
										// the two kinds never cross-match. The loop stops once
										// both are found. For example, if "NavA" added "NavAStyle"
										// and "NavATableStyle" and "NavB" matches both,
										// RepeatStyle gets "NavBStyle" mapped to "NavAStyle" and
										// "NavBTableStyle" mapped to "NavATableStyle".
										while (LinkStyleEnumerator.MoveNext())
										{
											if (!LinkStyleEnumerator.Current.Key.EndsWith("TableStyle"))
											{
												if (LinkStyleEnumerator.Current.Value.MatchesStyle(MyLink))
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", LinkStyleEnumerator.Current.Key);
													LinkStyleFound = true;
													if (TableStyleFound)
														break;
												}
											}
											if (LinkStyleEnumerator.Current.Key.EndsWith("TableStyle"))
											{
												if (LinkStyleEnumerator.Current.Value.MatchesTableStyle(MyLink))
												{
													RepeatStyle.Add(MySprite.ItemName + "TableStyle", LinkStyleEnumerator.Current.Key);
													TableStyleFound = true;
													if (LinkStyleFound)
														break;
												}
											}
										}
										// The table rule is written before the text rule; it turns
										// pointer events on and carries nothing but alignment.
										if (!TableStyleFound)
										{
											LinkStyles.Add(MySprite.ItemName + "TableStyle", MyLink);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "TableStyle") + "{pointer-events:auto;");
											Buffer.Append(MyLink.Font.ToAlignCSS());
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										if (!LinkStyleFound)
										{
											LinkStyles.Add(MySprite.ItemName + "Style", MyLink);
											// The selector lists the class both plain and with
											// :visited, so visited links keep the configured color
											// and cursor.
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + ",." + GetVariableName(MySprite.ItemName + "Style") + ":visited{cursor:pointer;");
											Buffer.Append("color:" + Tools.FromColor(MyLink.Color) + ";");
											Buffer.Append(MyLink.Font.ToFontCSS());
											if (MyLink.TextScale == TextScaleTypes.Full)
												Buffer.Append("font-size:" + ToDoubleString(MyLink.Font.FontSize) + "px;");
											// text-decoration:none is written unless the font has
											// underline or strikeout set, in which case no
											// text-decoration is written here.
											if (!MyLink.Font.Underline && !MyLink.Font.Strikeout)
												Buffer.Append("text-decoration:none;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
											// The :hover rule with OverColor is optional, while
											// the :active rule with PressColor is always written
											// for a new link style.
											if (MyLink.UseMouseOver)
												Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + ":hover{color:" + Tools.FromColor(MyLink.OverColor) + ";}" + HED.ER + "\";" + HED.E);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + ":active{color:" + Tools.FromColor(MyLink.PressColor) + ";}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.ImageViewer)
								{
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var MyImageViewer = (ImageViewer)MyLibraryItem;
										var ImageViewerStyleEnumerator = ImageViewerStyles.GetEnumerator();
										bool ImageViewerStyleFound = false;
										while (ImageViewerStyleEnumerator.MoveNext())
										{
											// Image viewers reuse the first earlier viewer rule
											// that MatchesStyle accepts, in the same way as text.
											if (ImageViewerStyleEnumerator.Current.Value.MatchesStyle(MyImageViewer))
											{
												RepeatStyle.Add(MySprite.ItemName + "Style", ImageViewerStyleEnumerator.Current.Key);
												ImageViewerStyleFound = true;
												break;
											}
										}
										if (!ImageViewerStyleFound)
										{
											// The viewer rule holds an optional background, an
											// optional border color and style, clipping of
											// overflow, and a pointer cursor when the viewer is
											// interactive.
											ImageViewerStyles.Add(MySprite.ItemName + "Style", MyImageViewer);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											// Only a Solid fill writes a background color; other
											// non-None fill types add nothing here.
											if (MyImageViewer.FillType != BasicFillTypes.None)
											{
												if (MyImageViewer.FillType == BasicFillTypes.Solid)
													Buffer.Append("background-color:" + Tools.FromColor(MyImageViewer.Color) + ";");
											}
											if (MyImageViewer.BorderType != BorderTypes.None && MyImageViewer.BorderWidth > 0)
											{
												Buffer.Append("border-color:" + Tools.FromColor(MyImageViewer.BorderColor) + ";");
												Buffer.Append("border-style:" + Tools.StringToLower(MyImageViewer.BorderType.ToString()) + ";");
											}
											Buffer.Append("overflow:hidden;");
											// The pointer cursor is shown when the viewer can be
											// swiped or has a non-empty OnClick, which is cast to
											// string for the test.
											if (MyImageViewer.AllowSwipe || !string.IsNullOrEmpty((string)MyImageViewer.OnClick))
												Buffer.Append("cursor:pointer;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.ImageGrid)
								{
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										// An image grid produces up to four rules. Style is for
										// the grid container, and ImageStyle, ImageOverStyle and
										// ImagePressStyle are for the images inside it.
										var MyImageGrid = (ImageGrid)MyLibraryItem;
										var ImageGridStyleEnumerator = ImageGridStyles.GetEnumerator();
										bool ImageGridStyleFound = false;
										bool ImageStyleFound = false;
										bool ImageOverStyleFound = false;
										bool ImagePressStyleFound = false;
										// As with inputs, one pass sets all four flags without
										// breaking. ImageOverStyle and ImagePressStyle candidates
										// must carry that suffix and pass MatchesImageOverStyle or
										// MatchesImagePressStyle.
										while (ImageGridStyleEnumerator.MoveNext())
										{
											if (!ImageGridStyleFound)
											{
												if (ImageGridStyleEnumerator.Current.Value.MatchesStyle(MyImageGrid))
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", ImageGridStyleEnumerator.Current.Key);
													ImageGridStyleFound = true;
												}
											}
											if (!ImageStyleFound)
											{
												if (ImageGridStyleEnumerator.Current.Key.EndsWith("ImageStyle") && (ImageGridStyleEnumerator.Current.Value.BorderImageWidth > 0) == (MyImageGrid.BorderImageWidth > 0))
												{
													RepeatStyle.Add(MySprite.ItemName + "ImageStyle", ImageGridStyleEnumerator.Current.Key);
													ImageStyleFound = true;
												}
											}
											if (!ImageOverStyleFound)
											{
												if (ImageGridStyleEnumerator.Current.Key.EndsWith("ImageOverStyle"))
												{
													if (ImageGridStyleEnumerator.Current.Value.MatchesImageOverStyle(MyImageGrid))
													{
														RepeatStyle.Add(MySprite.ItemName + "ImageOverStyle", ImageGridStyleEnumerator.Current.Key);
														ImageOverStyleFound = true;
													}
												}
											}
											if (!ImagePressStyleFound)
											{
												if (ImageGridStyleEnumerator.Current.Key.EndsWith("ImagePressStyle"))
												{
													if (ImageGridStyleEnumerator.Current.Value.MatchesImagePressStyle(MyImageGrid))
													{
														RepeatStyle.Add(MySprite.ItemName + "ImagePressStyle", ImageGridStyleEnumerator.Current.Key);
														ImagePressStyleFound = true;
													}
												}
											}
										}
										if (!ImageGridStyleFound)
										{
											ImageGridStyles.Add(MySprite.ItemName + "Style", MyImageGrid);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											// Vertical and horizontal scrolling arrangements let
											// the grid scroll its content; every other arrangement
											// clips it.
											if (MyImageGrid.ArrangeType == GridArrangeTypes.ScrollVertical || MyImageGrid.ArrangeType == GridArrangeTypes.ScrollHorizontal)
												Buffer.Append("overflow:auto;");
											else
												Buffer.Append("overflow:hidden;");
											if (MyImageGrid.FillType != BasicFillTypes.None)
											{
												if (MyImageGrid.FillType == BasicFillTypes.Solid)
													Buffer.Append("background-color:" + Tools.FromColor(MyImageGrid.Color) + ";");
											}
											if (MyImageGrid.BorderType != BorderTypes.None && MyImageGrid.BorderWidth > 0)
											{
												Buffer.Append("border-color:" + Tools.FromColor(MyImageGrid.BorderColor) + ";");
												Buffer.Append("border-style:" + Tools.StringToLower(MyImageGrid.BorderType.ToString()) + ";");
												// The grid rule also writes the border width, as the
												// BorderWidth value followed by px.
												Buffer.Append("border-width:" + MyImageGrid.BorderWidth + "px;");
											}
											// A pointer cursor is set only for a non-empty
											// OnClick.
											if (!string.IsNullOrEmpty((string)MyImageGrid.OnClick))
												Buffer.Append("cursor:pointer;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										if (!ImageStyleFound)
										{
											ImageGridStyles.Add(MySprite.ItemName + "ImageStyle", MyImageGrid);
											// Image cells are clipped block elements. When
											// BorderImageWidth is positive they also get a
											// transparent solid border.
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "ImageStyle") + "{display:block;overflow:hidden;");
											if (MyImageGrid.BorderImageWidth > 0)
											{
												Buffer.Append("border-color:transparent;");
												Buffer.Append("border-style:solid;");
											}
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										if (!ImageOverStyleFound)
										{
											ImageGridStyles.Add(MySprite.ItemName + "ImageOverStyle", MyImageGrid);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "ImageOverStyle") + "{display:block;overflow:hidden;");
											// The over and press rules color the cell border only
											// when their own border type is not None and
											// BorderImageWidth is positive; otherwise they only
											// set display and overflow.
											if (MyImageGrid.BorderImageOverType != BorderTypes.None && MyImageGrid.BorderImageWidth > 0)
											{
												Buffer.Append("border-color:" + Tools.FromColor(MyImageGrid.BorderImageOverColor) + ";");
												Buffer.Append("border-style:" + Tools.StringToLower(MyImageGrid.BorderImageOverType.ToString()) + ";");
											}
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
										if (!ImagePressStyleFound)
										{
											ImageGridStyles.Add(MySprite.ItemName + "ImagePressStyle", MyImageGrid);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "ImagePressStyle") + "{display:block;overflow:hidden;");
											if (MyImageGrid.BorderImagePressType != BorderTypes.None && MyImageGrid.BorderImageWidth > 0)
											{
												Buffer.Append("border-color:" + Tools.FromColor(MyImageGrid.BorderImagePressColor) + ";");
												Buffer.Append("border-style:" + Tools.StringToLower(MyImageGrid.BorderImagePressType.ToString()) + ";");
											}
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.HTMLCode)
								{
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										// An HTML code item gets a single rule, reused through
										// MatchesStyle like text.
										var MyHTMLItem = (HTMLItem)MyLibraryItem;
										var HTMLItemStyleEnumerator = HTMLItemStyles.GetEnumerator();
										bool HTMLItemStyleFound = false;
										while (HTMLItemStyleEnumerator.MoveNext())
										{
											if (HTMLItemStyleEnumerator.Current.Value.MatchesStyle(MyHTMLItem))
											{
												RepeatStyle.Add(MySprite.ItemName + "Style", HTMLItemStyleEnumerator.Current.Key);
												HTMLItemStyleFound = true;
												break;
											}
										}
										if (!HTMLItemStyleFound)
										{
											HTMLItemStyles.Add(MySprite.ItemName + "Style", MyHTMLItem);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											if (MyHTMLItem.FillType != BasicFillTypes.None)
											{
												if (MyHTMLItem.FillType == BasicFillTypes.Solid)
													Buffer.Append("background-color:" + Tools.FromColor(MyHTMLItem.Color) + ";");
											}
											if (MyHTMLItem.BorderType != BorderTypes.None && MyHTMLItem.BorderWidth > 0)
											{
												Buffer.Append("border-color:" + Tools.FromColor(MyHTMLItem.BorderColor) + ";");
												Buffer.Append("border-style:" + Tools.StringToLower(MyHTMLItem.BorderType.ToString()) + ";");
											}
											Buffer.Append("color:" + Tools.FromColor(MyHTMLItem.FontColor) + ";");
											Buffer.Append(MyHTMLItem.Font.ToFontCSS());
											// Padding is written as the Padding value followed by
											// px. ShowScrollbars forces overflow:scroll, and
											// otherwise the content is clipped.
											Buffer.Append("padding:" + MyHTMLItem.Padding + "px;");
											if (MyHTMLItem.ShowScrollbars)
												Buffer.Append("overflow:scroll;");
											else
												Buffer.Append("overflow:hidden;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.Line)
								{
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var MyLine = (Line)MyLibraryItem;
										var LineStyleEnumerator = LineStyles.GetEnumerator();
										bool LineStyleFound = false;
										while (LineStyleEnumerator.MoveNext())
										{
											if (LineStyleEnumerator.Current.Value.MatchesStyle(MyLine))
											{
												// Lines reuse the first earlier line rule that
												// MatchesStyle accepts.
												RepeatStyle.Add(MySprite.ItemName + "Style", LineStyleEnumerator.Current.Key);
												LineStyleFound = true;
												break;
											}
										}
										if (!LineStyleFound)
										{
											LineStyles.Add(MySprite.ItemName + "Style", MyLine);
											// For non-HTML5 output the rule is wrapped in an
											// emitted script condition on IE. When IE is above -1
											// and below 9, an empty rule for the class is
											// appended; otherwise the full rule is appended. The
											// brace written after the rule closes that else block.
											if (!HED.IsHTML5)
											{
												Buffer.Append("if(IE>-1&&IE<9){");
												Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{}" + HED.ER + "\";" + HED.E);
												Buffer.Append("}else{");
											}
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											if (MyLine.BorderType != BorderTypes.None && MyLine.BorderWidth > 0)
											{
												Buffer.Append("border-color:" + Tools.FromColor(MyLine.BorderColor) + ";");
												// Only the top edge is drawn: the four-value
												// border-style gives the top edge the line's type
												// and sets right, bottom and left to none.
												Buffer.Append("border-style:" + Tools.StringToLower(MyLine.BorderType.ToString()) + " none none none;");
											}
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
											if (!HED.IsHTML5)
												Buffer.Append("}");
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.Button || MyLibraryItem.Type == LibraryItemTypes.HTMLButton)
								{
									// Button and HTMLButton items are both handled as Button. A
									// Color fill gets full color rules for the normal, over and
									// press states, while any other fill gets only a cursor rule.
									var MyButton = (Button)MyLibraryItem;
									if (MyButton.FillType == ButtonFillTypes.Color)
									{
										if (!StylesAdded.ContainsKey(MySprite.ItemName))
										{
											StylesAdded.Add(MySprite.ItemName, true);
											var ButtonStyleEnumerator = ButtonStyles.GetEnumerator();
											bool StyleFound = false;
											bool OverStyleFound = false;
											bool PressStyleFound = false;
											// The normal match is tried against every entry. Over
											// candidates are sought only when this button uses
											// mouse-over, and both over and press candidates must
											// carry the matching key suffix.
											while (ButtonStyleEnumerator.MoveNext())
											{
												if (!StyleFound)
												{
													if (ButtonStyleEnumerator.Current.Value.MatchesStyle(MyButton))
													{
														RepeatStyle.Add(MySprite.ItemName + "Style", ButtonStyleEnumerator.Current.Key);
														StyleFound = true;
													}
												}
												if (MyButton.UseMouseOver && !OverStyleFound)
												{
													if (ButtonStyleEnumerator.Current.Key.EndsWith("OverStyle"))
													{
														if (ButtonStyleEnumerator.Current.Value.MatchesOverStyle(MyButton))
														{
															RepeatStyle.Add(MySprite.ItemName + "OverStyle", ButtonStyleEnumerator.Current.Key);
															OverStyleFound = true;
														}
													}
												}
												if (!PressStyleFound)
												{
													if (ButtonStyleEnumerator.Current.Key.EndsWith("PressStyle"))
													{
														if (ButtonStyleEnumerator.Current.Value.MatchesPressStyle(MyButton))
														{
															RepeatStyle.Add(MySprite.ItemName + "PressStyle", ButtonStyleEnumerator.Current.Key);
															PressStyleFound = true;
														}
													}
												}
											}
											if (!StyleFound)
											{
												// The normal rule turns pointer events on, uses
												// Color as the background, adds a border when the
												// type is not None and the width is positive, and
												// sets the cursor from Library.GetCSSCursor.
												ButtonStyles.Add(MySprite.ItemName + "Style", MyButton);
												Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{pointer-events:auto;");
												Buffer.Append("background-color:" + Tools.FromColor(MyButton.Color) + ";");
												if (MyButton.BorderType != BorderTypes.None && MyButton.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyButton.BorderColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyButton.BorderType.ToString()) + ";");
												}
												// Text color and font are written only when the
												// button has non-empty Content.
												if (!string.IsNullOrEmpty(MyButton.Content))
												{
													Buffer.Append("color:" + Tools.FromColor(MyButton.FontColor) + ";");
													Buffer.Append(MyButton.Font.ToCSS());
												}
												Buffer.Append("cursor:" + Library.GetCSSCursor(MyButton.Cursor, MyButton.CustomCursor) + ";");
												// Without custom CSS the rule is closed here. With
												// custom CSS the statement is ended without the
												// closing brace, and the CSS value with "}" appended
												// is passed to AddScriptToB, so the brace follows
												// the custom text.
												if (string.IsNullOrEmpty(MyButton.CSS.Value))
												{
													Buffer.Append("}" + HED.ER + "\";" + HED.E);
												}
												else
												{
													Buffer.Append(HED.ER + "\";" + HED.E);
													AddScriptToB(Buffer, MyButton.CSS.Value + "}", null, HED);
												}
											}
											// The over rule uses OverColor, BorderOverColor and
											// FontOverColor, and is written only when the button
											// uses mouse-over and no earlier over rule matched.
											if (MyButton.UseMouseOver && !OverStyleFound)
											{
												ButtonStyles.Add(MySprite.ItemName + "OverStyle", MyButton);
												Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "OverStyle") + "{pointer-events:auto;");
												Buffer.Append("background-color:" + Tools.FromColor(MyButton.OverColor) + ";");
												if (MyButton.BorderType != BorderTypes.None && MyButton.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyButton.BorderOverColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyButton.BorderType.ToString()) + ";");
												}
												if (!string.IsNullOrEmpty(MyButton.Content))
												{
													Buffer.Append("color:" + Tools.FromColor(MyButton.FontOverColor) + ";");
													Buffer.Append(MyButton.Font.ToCSS());
												}
												Buffer.Append("cursor:" + Library.GetCSSCursor(MyButton.Cursor, MyButton.CustomCursor) + ";");
												// Custom OverCSS is attached in the same way as the
												// normal rule's CSS.
												if (string.IsNullOrEmpty(MyButton.OverCSS.Value))
												{
													Buffer.Append("}" + HED.ER + "\";" + HED.E);
												}
												else
												{
													Buffer.Append(HED.ER + "\";" + HED.E);
													AddScriptToB(Buffer, MyButton.OverCSS.Value + "}", null, HED);
												}
											}
											// A press rule is written for every new color
											// button whenever no earlier press rule matched,
											// because no option flag turns the press state off.
											if (!PressStyleFound)
											{
												ButtonStyles.Add(MySprite.ItemName + "PressStyle", MyButton);
												Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "PressStyle") + "{pointer-events:auto;");
												Buffer.Append("background-color:" + Tools.FromColor(MyButton.PressColor) + ";");
												if (MyButton.BorderType != BorderTypes.None && MyButton.BorderWidth > 0)
												{
													Buffer.Append("border-color:" + Tools.FromColor(MyButton.BorderPressColor) + ";");
													Buffer.Append("border-style:" + Tools.StringToLower(MyButton.BorderType.ToString()) + ";");
												}
												if (!string.IsNullOrEmpty(MyButton.Content))
												{
													Buffer.Append("color:" + Tools.FromColor(MyButton.FontPressColor) + ";");
													Buffer.Append(MyButton.Font.ToCSS());
												}
												Buffer.Append("cursor:" + Library.GetCSSCursor(MyButton.Cursor, MyButton.CustomCursor) + ";");
												// Custom PressCSS is attached in the same way as the
												// normal rule's CSS.
												if (string.IsNullOrEmpty(MyButton.PressCSS.Value))
												{
													Buffer.Append("}" + HED.ER + "\";" + HED.E);
												}
												else
												{
													Buffer.Append(HED.ER + "\";" + HED.E);
													AddScriptToB(Buffer, MyButton.PressCSS.Value + "}", null, HED);
												}
											}
										}
									}
									else
									{
										// Other buttons reuse an earlier button rule whose
										// stored item has the same Cursor. The loop runs to its
										// end, but the flag stops any mapping after the first
										// match.
										if (!StylesAdded.ContainsKey(MySprite.ItemName))
										{
											StylesAdded.Add(MySprite.ItemName, true);
											var ButtonStyleEnumerator = ButtonStyles.GetEnumerator();
											bool CursorStyleFound = false;
											while (ButtonStyleEnumerator.MoveNext())
											{
												if (!CursorStyleFound)
												{
													if (ButtonStyleEnumerator.Current.Value.Cursor == MyButton.Cursor)
													{
														RepeatStyle.Add(MySprite.ItemName + "Style", ButtonStyleEnumerator.Current.Key);
														CursorStyleFound = true;
													}
												}
											}
											if (!CursorStyleFound)
											{
												ButtonStyles.Add(MySprite.ItemName + "Style", MyButton);
												Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
												// Any other button's rule holds only the
												// cursor.
												Buffer.Append("cursor:" + Library.GetCSSCursor(MyButton.Cursor, MyButton.CustomCursor) + ";");
												Buffer.Append("}" + HED.ER + "\";" + HED.E);
											}
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.HotSpot)
								{
									// Hot spots get one rule with the cursor from
									// Library.GetCSSCursor plus font-size:10000px and
									// overflow:hidden. It is reused through Cursor equality, the
									// same way as buttons not filled with color.
									var MyHotSpot = (HotSpot)MyLibraryItem;
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var HotSpotStyleEnumerator = HotSpotStyles.GetEnumerator();
										bool CursorStyleFound = false;
										while (HotSpotStyleEnumerator.MoveNext())
										{
											if (!CursorStyleFound)
											{
												if (HotSpotStyleEnumerator.Current.Value.Cursor == MyHotSpot.Cursor)
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", HotSpotStyleEnumerator.Current.Key);
													CursorStyleFound = true;
												}
											}
										}
										if (!CursorStyleFound)
										{
											HotSpotStyles.Add(MySprite.ItemName + "Style", MyHotSpot);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append("cursor:" + Library.GetCSSCursor(MyHotSpot.Cursor, MyHotSpot.CustomCursor) + ";font-size:10000px;overflow:hidden;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.BitmapButton)
								{
									// Bitmap buttons get the same cursor rule as hot spots, kept
									// in their own dictionary so that only bitmap buttons share
									// it.
									var MyBitmapItem = (BitmapItem)MyLibraryItem;
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var BitmapItemStyleEnumerator = BitmapItemStyles.GetEnumerator();
										bool CursorStyleFound = false;
										while (BitmapItemStyleEnumerator.MoveNext())
										{
											if (!CursorStyleFound)
											{
												if (BitmapItemStyleEnumerator.Current.Value.Cursor == MyBitmapItem.Cursor)
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", BitmapItemStyleEnumerator.Current.Key);
													CursorStyleFound = true;
												}
											}
										}
										if (!CursorStyleFound)
										{
											BitmapItemStyles.Add(MySprite.ItemName + "Style", MyBitmapItem);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append("cursor:" + Library.GetCSSCursor(MyBitmapItem.Cursor, MyBitmapItem.CustomCursor) + ";font-size:10000px;overflow:hidden;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
								else if (MyLibraryItem.Type == LibraryItemTypes.GIFButton)
								{
									// GIF buttons get the same cursor rule again, with their own
									// dictionary.
									var MyGIFItem = (GIFItem)MyLibraryItem;
									if (!StylesAdded.ContainsKey(MySprite.ItemName))
									{
										StylesAdded.Add(MySprite.ItemName, true);
										var GIFItemStyleEnumerator = GIFItemStyles.GetEnumerator();
										bool CursorStyleFound = false;
										while (GIFItemStyleEnumerator.MoveNext())
										{
											if (!CursorStyleFound)
											{
												if (GIFItemStyleEnumerator.Current.Value.Cursor == MyGIFItem.Cursor)
												{
													RepeatStyle.Add(MySprite.ItemName + "Style", GIFItemStyleEnumerator.Current.Key);
													CursorStyleFound = true;
												}
											}
										}
										if (!CursorStyleFound)
										{
											GIFItemStyles.Add(MySprite.ItemName + "Style", MyGIFItem);
											Buffer.Append("B+=\"." + GetVariableName(MySprite.ItemName + "Style") + "{");
											Buffer.Append("cursor:" + Library.GetCSSCursor(MyGIFItem.Cursor, MyGIFItem.CustomCursor) + ";font-size:10000px;overflow:hidden;");
											Buffer.Append("}" + HED.ER + "\";" + HED.E);
										}
									}
								}
							}
						}
					}
				}
			}
			// The result holds this level's rules with those of any nested timelines in place, in
			// walk order. It is empty when no sprite needed a new rule.
			return Buffer.ToString();
		}
		#endregion
	}
	#endregion
}
