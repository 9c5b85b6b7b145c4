/*
 * Generates JavaScript source that, when run in the page, builds each scene's HTML by appending
 * string pieces to B, with one statement per element. GetSceneHolderBody walks the scenes, then
 * each scene's layers and sprites from the highest index down, and switches on each sprite's
 * library item type to emit the matching markup. Every element id encodes its path as ParentId
 * plus C scene, L layer and S sprite, and nested timelines recurse with that id as their ParentId.
 * Shape markup is built once into an S variable holding an {id} placeholder; MySourceIds and the
 * ref SourceVarIndex are shared across the recursion, so later uses of the same library shape
 * reuse that variable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Drarevex.Common.Animation;
using Drarevex.Core;
using System.Drawing;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        /// <summary>
        /// Returns the script text for every scene of MyMovie; the caller places it where B is
        /// declared. ParentId is null for the top-level movie and a full sprite id for a nested
        /// timeline; the null case turns on the per-scene wrapper div and form. RepeatStyle,
        /// RepeatButtons and RepeatCheckboxes are only read here, through the GetRepeat helpers, to
        /// pick class names and shared button images. MySourceIds is written when a shape is first
        /// emitted, and SourceVarIndex is passed by ref so S variable numbers keep rising through
        /// nested calls and never repeat within one export.
        /// </summary>
        private static string GetSceneHolderBody(ISceneHolder MyMovie, string ParentId, Dictionary<string, string> RepeatStyle, Dictionary<string, string> RepeatButtons, Dictionary<string,string> RepeatCheckboxes, Dictionary<ILibraryItem,string> MySourceIds, Dictionary<string, ExporterImageDetails> ImageDetails, ref int SourceVarIndex, HTMLExporterDetails HED)
        {
            // Accumulates every emitted statement; each Append adds raw script text, and nothing
            // is written anywhere else before the final ToString.
            HCStringBuilder b = new HCStringBuilder();
            Scene s;
            ILibraryItem li;
            Sprite e;
            
            // Horizontal stretch factor for shape coordinates; it is reset to 1 before each shape
            // and replaced by the image detail's AveRatio when one exists for the item.
            double r = 1;
            // Set per sprite: true once a shape or shape group has been written by reusing an S
            // variable that MySourceIds already holds, which skips building a new one.
            bool IsLibrarySource;
            // Recomputed for each top-level scene so that the closing form tag is written only for
            // scenes whose opening form tag was written.
            bool HasForm=false;
            // Maps each option-button group name to the Content of its checked member, or to null
            // while no checked member has been seen; one hidden input per key is written once the
            // scene's layers are done.
            Dictionary<string, string> OptionHidden = new Dictionary<string, string>();
            // j is the scene index and appears in every id built below, for example C0 for the
            // first scene of the top-level movie.
            for (int j = 0; j < MyMovie.SceneCount; j++)
            {
                s = MyMovie[j];

                // Only the top-level movie gets a wrapping div and form per scene; a nested
                // timeline's scenes sit inside the span written by the caller's Timeline branch.
                if (ParentId == null)
                {

                    // Emits a statement such as B+="<div id=\"C0\">"; the escaped quotes survive
                    // two levels of quoting, the C# literal and then the generated JavaScript
                    // string.
                    b.Append("B+=\"<div id=\\\"C" + j + "\\\">" + HED.ER + "\";" + HED.E);

                    // A form is opened only when the scene holds input values, so scenes without
                    // fields produce no form element and no version input.
                    HasForm = s.HasInputValues();
                    if (HasForm == true)
                    {
                        // The form's id and name match the scene's wrapper div index, for example
                        // M2 for the scene whose div is C2.
                        b.Append("B+=\"<form id=\\\"M" + j + "\\\" name=\\\"M" + j + "\\\" >" + HED.ER + "\";" + HED.E);
                    }

                }
                
                // Layers are emitted from the highest index to zero, yet each id keeps the real
                // index k, so markup order and id numbering differ.
                for (int k = (s.LayerCount - 1); k >= 0 ; k--)
                {
                    // A layer with no visible sprites is skipped entirely, including its span, so
                    // no id is produced for it.
                    if (s[k].HasVisibleSprites())
                    {
                        // A span per layer is written only when the holder's ChangeName is Scene;
                        // the closing span after the sprite loop tests the same condition, so both
                        // tags stay paired.
                        if (MyMovie.ChangeName == ISceneNames.Scene)
                        {
                            b.Append("B+=\"<span id=\\\"" + ParentId + "C" + j + "L" + k + "\\\" >" + HED.ER + "\";" + HED.E);
                        }

                        // Sprites are also walked from the highest index down; l becomes the S
                        // part of the id, for example C0L2S5 for sprite 5 on layer 2 of scene 0.
                        for (int l = (s[k]).Count - 1; l >= 0 ; l--)
                        {

                            e = s[k][l];

                            // A sprite must be non-empty and name an item that exists in the
                            // library; otherwise nothing is emitted, which leaves gaps in the S
                            // numbering of the generated ids.
                            if (e.Count > 0
                                && !string.IsNullOrEmpty(e.ItemName) 
                                && MyMovie.Library.Contains(e.ItemName))
                            {
                                li = MyMovie.Library[e.ItemName];
                                // Cleared for every sprite so a reuse found for an earlier sprite
                                // cannot suppress building the S variable for this one.
                                IsLibrarySource = false;
                                
                                // A Line becomes a CSS-styled div; when output is not HTML5, a
                                // runtime branch guarded by the IE test writes a VML shape
                                // instead.
                                if (li.Type == LibraryItemTypes.Line)
                                {
                                    // In non-HTML5 output the statements are wrapped in
                                    // if(...){VML}else{div}, and the else brace opened here is
                                    // closed after the div statement.
                                    if (HED.IsHTML5 == false)
                                    {
                                        b.Append("if(IE>-1&&IE<9){" + HED.E);

                                        // The stroke weight is divided by the larger of the two
                                        // zoom values, so a line drawn at MaxZoomX 2 and MaxZoomY
                                        // 3 gets its border divided by 3; without image details
                                        // the ratio stays 1.
                                        double RoughRatio = 1;
                                        if (ImageDetails.ContainsKey(e.ItemName))
                                        {
                                            ExporterImageDetails ImageDetail = ImageDetails[e.ItemName];
                                            RoughRatio = Math.Max(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                        }

                                        // The VML path is a single horizontal segment from 0,0 to
                                        // 100,0 in a 100 by 0 coordinate box, so the element's CSS
                                        // size sets its length.
                                        b.Append("B+=\"<v:shape id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" coordsize=\\\"100 0\\\" path=\\\"m 0,0 l 100,0 e\\\"");

                                        Line sli = (Line)li;
                                        if (sli.BorderType != BorderTypes.None)
                                        {
                                            b.Append(" strokecolor=\\\"" + Tools.FromColor(sli.BorderColor) + "\\\"");

                                            // Example: BorderWidth 4 with RoughRatio 2 gives
                                            // strokeweight 2.
                                            double BorderWidth = sli.BorderWidth * (1 / RoughRatio);
                                            b.Append(" strokeweight=\\\"" + ToDoubleString(BorderWidth) + "\\\"");

                                        }
                                        b.Append(">");

                                        // Dashed and Dotted map to VML dash styles, Solid adds no
                                        // stroke child, and None keeps the shape but makes its
                                        // stroke fully transparent.
                                        if (sli.BorderType == BorderTypes.Dashed)
                                            b.Append("<v:stroke dashstyle=\\\"shortdash\\\" />");
                                        else if (sli.BorderType == BorderTypes.Dotted)
                                            b.Append("<v:stroke dashstyle=\\\"shortdot\\\" />");
                                        else if (sli.BorderType == BorderTypes.None)
                                            b.Append("<v:stroke opacity=\\\"0%\\\" />");

                                        b.Append("</v:shape>" + HED.ER + "\";" + HED.E);

                                        b.Append("}else{" + HED.E);
                                    }

                                    // The plain div carries only the line's repeat style class;
                                    // its look comes entirely from the style GetRepeatStyle names
                                    // for the item's Style key.
                                    b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "\\\"></div>" + HED.ER + "\";" + HED.E);

                                    if (HED.IsHTML5 == false)
                                    {
                                        b.Append("}" + HED.E);
                                    }
                                }
                                else if (li.Type == LibraryItemTypes.Text)
                                {

                                    Text t = (Text)li;

                                    // Text marked ConvertToImage is written as an empty img, or
                                    // v:image in the IE branch, with no src attribute; the element
                                    // carries only its id.
                                    if (t.ConvertToImage)
                                    {
                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("if(IE>-1&&IE<9){" + HED.E);
                                            
                                            b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);

                                            b.Append("}else{" + HED.E);
                                        }

                                        b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" />" + HED.ER + "\";" + HED.E);

                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("}" + HED.E);
                                        }
                                    }
                                    else
                                    {
                                        // NoWrap stays null when wrapping is allowed;
                                        // concatenating a null string adds nothing, so the td gets
                                        // no extra attribute.
                                        string NoWrap = null;
                                        if (t.AllowWrap == false)
                                        {
                                            NoWrap = " nowrap";
                                        }

                                        // Plain text goes in a one-cell table whose td carries the
                                        // style class; the value is HTML-encoded so markup
                                        // characters in the text show as text.
                                        b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "\\\"" + NoWrap + ">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                    }

                                }
                                else if (li.Type == LibraryItemTypes.TextBox)
                                {

                                    // Scrolling text boxes use a div inside a div so the outer
                                    // element keeps the id and the inner one the style;
                                    // non-scrolling ones use the same table form as Text.
                                    TextBox t = (TextBox)li;

                                    string NoWrap = null;
                                    if (t.AllowWrap == false)
                                    {
                                        NoWrap = " nowrap";
                                    }

                                    if (t.Scroll == true)
                                    {
                                        b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" ><div class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style")+ "\\\""+NoWrap+">" + Tools.HtmlEncode((string)li.Value) + "</div></div>" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {
                                        b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style")+ "\\\"" + NoWrap + ">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                    }

                                }
                                else if (li.Type == LibraryItemTypes.InputText
                                    || li.Type == LibraryItemTypes.InputTextCore
                                    || li.Type == LibraryItemTypes.InputTextBase)
                                {

                                    // InputText, InputTextCore and InputTextBase all share this
                                    // branch and are treated as InputText.
                                    InputText t = (InputText)li;
                                    // Example: empty content with placeholder "Name" gives true;
                                    // any existing content, or an empty placeholder, gives false,
                                    // so content always wins over the placeholder.
                                    bool HasPlaceHolder = string.IsNullOrEmpty(t.GetContent()) == true && string.IsNullOrEmpty(t.PlaceHolder) == false;

                                    // The opening tag is left unclosed here; later statements keep
                                    // appending attributes to B, and the tag is closed only after
                                    // the value and handler attributes.
                                    if (t.Multiline == true)
                                    {
                                        b.Append("B+=\"<textarea id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "\\\" autocomplete=\\\"false\\\"" );
                                    }
                                    else
                                    {
                                        b.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "\\\" autocomplete=\\\"false\\\"" );
                                    }
                                    
                                    // A MaxLength of -1 or lower writes no maxlength attribute,
                                    // leaving the field unlimited.
                                    if (t.MaxLength > -1)
                                    {
                                        b.Append(" maxlength=\\\"" + t.MaxLength + "\\\"" );
                                    }

                                    if (t.ReadOnly == true)
                                    {
                                        b.Append(" readonly" );
                                    }
                                    // Password fields are marked only through the type attribute;
                                    // without it the element defaults to a text input.
                                    if (t.Password == true)
                                    {
                                        b.Append(" type=\\\"Password\\\"" );
                                    }

                                    if (HasPlaceHolder == true)
                                    {
                                        b.Append(" placeholder=\\\"" + Tools.AttEncode(t.PlaceHolder) + "\\\"" );
                                    }

                                    // Hover class swaps are skipped while the field holds focus,
                                    // so the focus style set by onfocus is not overwritten by
                                    // moving the mouse.
                                    if (t.UseMouseOver == true)
                                    {
                                        b.Append(" onmouseover=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';}\\\"" );
                                        b.Append(" onmouseout=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "';}\\\"" );
                                    }

                                    // Key code 13 is Enter; returning false stops its default
                                    // action after the item's key-press script has run.
                                    if (string.IsNullOrEmpty((string)t.OnKeyPress) == false)
                                    {
                                        b.Append(" onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(e.ItemName+"_OnKeyPress", t.OnKeyPress) + "if(Key==13){return false;}\\\"" );
                                    }

                                    // Closes the current B+= string; the attributes that follow go
                                    // into separate statements so some can sit inside a runtime
                                    // if.
                                    b.Append("\";" + HED.E);

                                    string HtmlValue = null;

                                    // With a placeholder, single-line non-password inputs get a
                                    // runtime choice on the HasPlaceHolders variable: when false,
                                    // the placeholder is written as the value and as alt, and the
                                    // handlers swap it out on focus and back on blur.
                                    if (HasPlaceHolder == true)
                                    {
                                        // Password and multiline fields skip the emulation and, if
                                        // UseFocus is set, get only the plain focus handlers in
                                        // the else branch further down.
                                        if (t.Password == false && t.Multiline == false)
                                        {
                                            b.Append("if(!" + GetVariableName("HasPlaceHolders") + "){" + HED.E);
                                            if (t.Multiline == true)
                                            {
                                                HtmlValue = t.PlaceHolder;
                                            }
                                            else
                                            {
                                                b.Append("B+=\" value=\\\"" + Tools.AttEncode(t.PlaceHolder) + "\\\"\";" + HED.E);
                                            }
                                            // alt keeps the placeholder text so the focus and blur
                                            // handlers can compare the current value with it and
                                            // restore it when the field is left empty.
                                            b.Append("B+=\" alt=\\\"" + Tools.AttEncode(t.PlaceHolder) + "\\\"\";" + HED.E);

                                            // With UseFocus the handlers also switch the class
                                            // between FocusStyle and Style and track CurrentFocus;
                                            // without it onfocus only clears the placeholder text.
                                            if (t.UseFocus == true)
                                            {
                                                b.Append("B+=\" onfocus=\\\"if(this.value==this.alt){this.value='';}CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName+"FocusStyle") + "';" + GetButtonFunction(e.ItemName + "_OnFocus", t.OnFocus) + "\\\"\";" + HED.E);
                                                b.Append("B+=\" onblur=\\\"if(this.value==''){this.value=this.alt;}if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur) + "\\\"\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\" onfocus=\\\"if(this.value==this.alt){this.value='';}\\\"\";" + HED.E);
                                                b.Append("B+=\" onblur=\\\"if(this.value==''){this.value=this.alt;}if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur) + "\\\"\";" + HED.E);
                                            }
                                            // The else half of the HasPlaceHolders test is written
                                            // only with UseFocus; without UseFocus the closing
                                            // brace below ends the if alone, and a browser with
                                            // native placeholders gets no handlers.
                                            if (t.UseFocus == true)
                                            {
                                                b.Append("}else{" + HED.E);

                                                b.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "FocusStyle") + "';" + GetButtonFunction(e.ItemName + "_OnFocus", t.OnFocus) + "\\\"\";" + HED.E);
                                                b.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur) + "\\\"\";" + HED.E);
                                            }
                                            b.Append("}" + HED.E);

                                        }
                                        else if (t.UseFocus == true)
                                        {
                                            b.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName+"FocusStyle") + "';" + GetButtonFunction(e.ItemName+"_OnFocus", t.OnFocus) + "\\\"\";" + HED.E);
                                            b.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "';" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur) + "\\\"\";" + HED.E);
                                        }

                                    }
                                    else
                                    {
                                        // Without a placeholder, a multiline field takes its
                                        // content as the textarea body, while a single-line field
                                        // takes li.Value in its value attribute.
                                        if (t.Multiline == true)
                                        {
                                            HtmlValue = t.GetContent();
                                        }
                                        else
                                        {
                                            b.Append("B+=\" value=\\\"" + Tools.AttEncode((string)li.Value) + "\\\"\";" + HED.E);
                                        }

                                        if (t.UseFocus == true)
                                        {
                                            b.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "FocusStyle") + "';" + GetButtonFunction(e.ItemName + "_OnFocus", t.OnFocus) + "\\\"\";" + HED.E);
                                            b.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur) + "\\\"\";" + HED.E);
                                        }
                                    }
                                    
                                    // The textarea body is added last; a null HtmlValue becomes an
                                    // empty string and CRLF pairs become LF, so "a\r\nb" is
                                    // written as "a\nb".
                                    if (t.Multiline == true)
                                    {
                                        if (HtmlValue == null) 
                                        {
                                            HtmlValue = "";
                                        }
                                        b.Append("B+=\" >" + Tools.AttEncode(HtmlValue.Replace("\r\n", "\n")) + "</textarea>" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {
                                        // Single-line inputs close with a self-closing tag, which
                                        // ends the element opened at the start of this branch.
                                        b.Append("B+=\" />" + HED.ER + "\";" + HED.E);
                                    }
                                    
                                }
                                else if (li.Type == LibraryItemTypes.InputSelect)
                                {
                                    
                                    // A select is built like the text input: the opening tag
                                    // collects attributes across several statements and is closed
                                    // only after the focus handlers.
                                    InputSelect t = (InputSelect)li;

                                    b.Append("B+=\"<select id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" autocomplete=\\\"false\\\"" );
                                    
                                    if (t.UseMouseOver == true)
                                    {
                                        b.Append(" onmouseover=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';}\\\"" );
                                        b.Append(" onmouseout=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "';}\\\"" );
                                    }

                                    if (string.IsNullOrEmpty((string)t.OnKeyPress) == false)
                                    {
                                        b.Append(" onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(e.ItemName + "_OnKeyPress", t.OnKeyPress) + "if(Key==13){return false;}\\\"" );
                                    }

                                    b.Append("\";" + HED.E);

                                    if (t.UseFocus == true)
                                    {
                                        b.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "FocusStyle") + "';" + GetButtonFunction(e.ItemName + "_OnFocus", t.OnFocus) + "\\\"\";" + HED.E);
                                        b.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur) + "\\\"\";" + HED.E);
                                    }
                                    
                                    // Closes the select's start tag once all attributes have been
                                    // appended.
                                    b.Append("B+=\" >" + HED.ER + "\";" + HED.E);

                                    // All options go into one B+= string; an option gets selected
                                    // and id attributes only when set, and its text is
                                    // HTML-encoded.
                                    b.Append("B+=\"");
                                    for (int s1 = 0; s1 < t.OptionList.Count; s1++)
                                    {
                                        b.Append("<option");

                                        if (t.OptionList[s1].OptionSelected)
                                        {
                                            b.Append(" selected=\\\"selected\\\"");
                                        }

                                        if (string.IsNullOrEmpty(t.OptionList[s1].OptionId) == false)
                                        {
                                            b.Append(" id=\\\"" + Tools.AttEncode(t.OptionList[s1].OptionId) + "\\\"");
                                        }

                                        b.Append(">" + Tools.HtmlEncode(t.OptionList[s1].OptionText) + "</option>");

                                    }
                                    // Ends the single option string started before the loop; with
                                    // an empty OptionList this writes an empty string.
                                    b.Append(HED.ER + "\";" + HED.E);

                                    b.Append("B+=\"</select>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li.Type == LibraryItemTypes.Hidden)
                                {

                                    // A Hidden item becomes a hidden input whose name comes from
                                    // the sprite's ScriptId so it is posted with the scene's form.
                                    b.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\" value=\\\"" + Tools.HtmlEncode((string)li.Value) + "\\\" type=\\\"Hidden\\\" />" + HED.ER + "\";" + HED.E);

                                }
                                else if (li.Type == LibraryItemTypes.Video)
                                {
                                    // A Video becomes an HTML5 video element with one source per
                                    // given URL, optionally wrapped in a runtime HasVideo test
                                    // whose else branch writes a plug-in object with a link
                                    // fallback.
                                    Video v = (Video)li;

                                    string ExtraOnLoaded = null;

                                    // A poster is set up only when the preview image exists in the
                                    // library; otherwise the Poster variable is not assigned here
                                    // and no poster attribute is written.
                                    if (string.IsNullOrEmpty(v.PreviewImage) == false)
                                    {
                                        // In Firefox, on iPhone and on iPad the poster is the
                                        // plain preview image; everywhere else it is the image
                                        // saved under the item name plus _Play.
                                        string BrowserCheck="if(Firefox>-1||navigator.userAgent.indexOf('iPhone')>-1||navigator.userAgent.indexOf('iPad')>-1)";

                                        if (MyMovie.Library.Contains(v.PreviewImage))
                                        {
                                            // Embedded videos point the poster at variables named
                                            // by GetBase64VariableName; others point at exported
                                            // files prefixed with MF and Video_.
                                            if (v.Embed == true)
                                            {

                                                b.Append(GetVariableName("Poster") + "=" + GetBase64VariableName(e.ItemName+"_Play")+";" +  BrowserCheck + "{" + GetVariableName("Poster") + "=" + GetBase64VariableName(e.ItemName) + ";}" + HED.E);

                                            }
                                            else
                                            {

                                                b.Append(GetVariableName("Poster") + "=MF+\"Video_" + GetImageFilename(e.ItemName + "_Play", ImageExport.MultiMediaPng) + "\";" + BrowserCheck + "{" + GetVariableName("Poster") + "=MF+\"Video_" + GetImageFilename(e.ItemName, ImageExport.MultiMediaPng) + "\";};" + HED.E);

                                            }

                                            // When a preview image exists, onended on browsers
                                            // other than iPhone, iPad and Android turns autoplay
                                            // off and assigns src again, taken from the element or
                                            // from its first source child that has a src.
                                            ExtraOnLoaded = "if(navigator.userAgent.indexOf('iPhone')==-1&&navigator.userAgent.indexOf('iPad')==-1&&navigator.userAgent.indexOf('Android')==-1){this.autoplay=false;var Url=this.src;if((Url==''||Url==null)){var N=this.firstChild;while(N){if(N.src){Url=N.src;break;}N=N.nextSibling;}}if(Url){this.src=Url;}}";
                                        }

                                    }

                                    // The HasVideo wrapper and the plug-in fallback are written
                                    // when an MP4 URL exists or when neither WebM nor Ogg does; a
                                    // video with only WebM or Ogg sources gets the video element
                                    // alone.
                                    if (HasMp4Url == true || (HasWebMUrl == false && HasOggUrl == false))
                                    {
                                        b.Append("if(HasVideo){" + HED.E);
                                    }
                                    b.Append("B+=\"<video id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"");

                                    // Clicking the video toggles play and pause once its duration
                                    // is known. Firefox, Chrome and Safari are joined into the
                                    // markup as values at build time, so the test is fixed when B
                                    // is built; in Chrome and Safari clicks within 30 pixels of
                                    // the bottom edge are ignored.
                                    b.Append(" onmouseup=\\\"if(\"+Firefox+\"==-1){if(\"+Chrome+\">-1||\"+Safari+\">-1){var m=" + GetFunctionName("GetMouse") + "(event);if(m.Y>this.offsetHeight-30){return;}}if(this.paused){if(this.duration>0){this.play();}}else{this.pause();}return false;}\\\"");

                                    if (v.AutoPlay == true)
                                    {
                                        b.Append(" autoplay=\\\"true\\\"");
                                    }
                                    // The poster attribute reads the Poster variable at build
                                    // time, so Poster must already be assigned above in the same
                                    // generated script.
                                    if (string.IsNullOrEmpty(v.PreviewImage) == false && MyMovie.Library.Contains(v.PreviewImage))
                                    {
                                        b.Append(" poster=\\\"\"+" + GetVariableName("Poster") + "+\"\\\"");
                                    }
                                    // Loop takes priority: a looping video gets no onended at all,
                                    // so both OnEnd and ExtraOnLoaded are dropped for it.
                                    if (v.Loop == true)
                                    {
                                        b.Append(" loop=\\\"true\\\"");
                                    }
                                    else if (string.IsNullOrEmpty((string)v.OnEnd) == false)
                                    {
                                        b.Append(" onended=\\\"" + ExtraOnLoaded + GetButtonFunction(e.ItemName + "_OnEnd", v.OnEnd) + "\\\"");
                                    }
                                    else
                                    {
                                        // With neither looping nor OnEnd, onended still carries
                                        // ExtraOnLoaded; when that is null the attribute is
                                        // written empty.
                                        b.Append(" onended=\\\"" + ExtraOnLoaded + "\\\"");
                                    }
                                    if (v.ShowControls == true)
                                    {
                                        b.Append(" controls=\\\"true\\\"");
                                    }
                                    if (v.DisableMenu == true)
                                    {
                                        b.Append(" oncontextmenu=\\\"return false;\\\" ");
                                    }
                                    b.Append(" preload=\\\"auto\\\" ");
                                    b.Append(">" + HED.ER + "\";" + HED.E);


                                    // Sources are written in the order MP4, WebM, Ogg, and only
                                    // for URLs that are set; the browser plays the first type it
                                    // supports.
                                    if (string.IsNullOrEmpty(v.MP4Url) == false)
                                    {
                                        b.Append("B+=\"<source src=\\\"" + Tools.AttEncode(v.MP4Url) + "\\\" type=\\\"video/mp4\\\" />" + HED.ER + "\";" + HED.E);
                                    }
                                    if (string.IsNullOrEmpty(v.WebMUrl) == false)
                                    {
                                        b.Append("B+=\"<source src=\\\"" + Tools.AttEncode(v.WebMUrl) + "\\\" type=\\\"video/webm\\\" />" + HED.ER + "\";" + HED.E);
                                    }
                                    if (string.IsNullOrEmpty(v.OggUrl) == false)
                                    {
                                        b.Append("B+=\"<source src=\\\"" + Tools.AttEncode(v.OggUrl) + "\\\" type=\\\"video/ogg\\\" />" + HED.ER + "\";" + HED.E);
                                    }

                                    b.Append("B+=\"</video>" + HED.ER + "\";" + HED.E);
                                    
                                    // Inside the HasVideo else branch the object start tag depends
                                    // on the IE test: a classid form for IE and a type and data
                                    // form for others, both left open for the shared remainder.
                                    if (HasMp4Url == true || (HasWebMUrl == false && HasOggUrl == false))
                                    {
                                        b.Append("}else{" + HED.E);
                                        b.Append("if(IE>-1){" + HED.E);
                                        b.Append("B+=\"<object classid=\\\"clsid:d27cdb6e-ae6d-11cf-96b8-444553540000\\\"" + HED.ER + "\";" + HED.E);
                                        b.Append("}else{" + HED.E);
                                        b.Append("B+=\"<object type=\\\"application/x-shockwave-flash\\\" data=\\\"\"+MF+\"AV.swf\\\"" + HED.ER + "\";" + HED.E);
                                        b.Append("}" + HED.E);

                                        // Backslashes are doubled because the URL ends up inside a
                                        // JavaScript string literal; a null URL stays null and
                                        // adds nothing to the FlashVars text.
                                        string Mp4Url = v.MP4Url;
                                        if (Mp4Url != null)
                                        {
                                            Mp4Url = Mp4Url.Replace("\\", "\\\\");
                                        }
                                        // FlashVars is a query string, for example
                                        // DetailsId=C0L2S5&MP4Url=...&Loop=false&AutoPlay=true&ShowControls=false;
                                        // the bool values are lowered from True and False, and the
                                        // preview file and escaped page location are joined in at
                                        // run time.
                                        string Mp4Script = "DetailsId=" + ParentId + "C" + j + "L" + k + "S" + l + "&MP4Url=" + Mp4Url + "&PreviewImage=\"+MF+\"Video_" + GetImageFilename(e.ItemName, ImageExport.MultiMediaPng) + "&Loop=" + Tools.StringToLower(v.Loop.ToString()) + "&AutoPlay=" + Tools.StringToLower(v.AutoPlay.ToString()) + "&ShowControls=" + Tools.StringToLower(v.ShowControls.ToString()) + "&BaseUrl=\"+escape(document.location)+\"";

                                        // OnEnded passes the end handler's name rather than a
                                        // call: the "();" that GetButtonFunction produces is
                                        // removed from its text.
                                        if (v.Loop == false && string.IsNullOrEmpty((string)v.OnEnd) == false)
                                        {
                                            Mp4Script += "&OnEnded=" + GetButtonFunction(e.ItemName + "_OnEnd", v.OnEnd).Replace("();", "");
                                        }

                                        b.Append("B+=\" id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><param name=\\\"movie\\\" value=\\\"\"+MF+\"AV.swf\\\" /><param name=\\\"wmode\\\" value=\\\"transparent\\\" /><param name=\\\"quality\\\" value=\\\"high\\\" /><param name=\\\"allowScriptAccess\\\" value=\\\"always\\\" /><param name=\\\"FlashVars\\\" value=\\\"" + Mp4Script + "\\\" />" + HED.ER + "\";" + HED.E);

                                        // The object's inner link is shown when the plug-in cannot
                                        // load. With an OnEnd script it runs that script through a
                                        // javascript: URL; otherwise it links straight to the MP4
                                        // file, using the preview image when one exists and the
                                        // item name with an arrow when not.
                                        if (v.Loop == false && string.IsNullOrEmpty((string)v.OnEnd) == false)
                                        {
                                            if (string.IsNullOrEmpty(v.PreviewImage) == false && MyMovie.Library.Contains(v.PreviewImage))
                                            {
                                                b.Append("B+=\"<a href=\\\"javascript:" + GetButtonFunction(e.ItemName + "_OnEndUrl", v.OnEnd) + "\\\" ><img src=\\\"\"+MF+\"Video_" + GetImageFilename(e.ItemName, ImageExport.MultiMediaPng) + "\\\" style=\\\"display:block;\\\" alt=\\\"" + Tools.HtmlEncode(MyMovie.Library.GetName(v)) + "\\\" />test</a>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<a href=\\\"javascript:" + GetButtonFunction(e.ItemName + "_OnEndUrl", v.OnEnd) + "\\\" >" + Tools.HtmlEncode(MyMovie.Library.GetName(v)) + " ►</a>" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(v.PreviewImage) == false && MyMovie.Library.Contains(v.PreviewImage))
                                            {
                                                b.Append("B+=\"<a href=\\\"" + Tools.AttEncode(v.MP4Url) + "\\\" ><img src=\\\"\"+MF+\"Video_" + GetImageFilename(e.ItemName, ImageExport.MultiMediaPng) + "\\\" style=\\\"display:block;\\\" alt=\\\"" + Tools.HtmlEncode(MyMovie.Library.GetName(v)) + "\\\" />test</a>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<a href=\\\"" + Tools.AttEncode(v.MP4Url) + "\\\" >" + Tools.HtmlEncode(MyMovie.Library.GetName(v)) + " ►</a>" + HED.ER + "\";" + HED.E);
                                            }
                                        }

                                        // Closes the object and then the HasVideo else brace,
                                        // matching the if opened before the video element.
                                        b.Append("B+=\"</object>" + HED.ER + "\";" + HED.E);
                                        b.Append("}" + HED.E);
                                    }

                                }
                                else if (li.Type == LibraryItemTypes.Link)
                                {

                                    // A Link is an anchor inside a one-cell table: the td takes
                                    // the TableStyle class, the anchor the Style class, and the
                                    // tooltip becomes the table's title.
                                    Link t = (Link)li;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(t.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(t.Tooltip) + "\\\"";
                                    }

                                    b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"" + TitleValue + "><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "TableStyle") + "\\\"><a onclick=\\\"" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "\\\">" + Tools.HtmlEncode((string)li.Value) + "</a></td></tr></table>" + HED.ER + "\";" + HED.E);
                                    
                                }
                                else if (li.Type == LibraryItemTypes.NonColorImage)
                                {

                                    // NonColorImage and NoColorImage write identical markup: an
                                    // img with id and style class, plus a v:image alternative when
                                    // output is not HTML5.
                                    if (HED.IsHTML5 == false)
                                    {
                                        b.Append("if(IE>-1&&IE<9){" + HED.E);

                                        b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);

                                        b.Append("}else{" + HED.E);
                                    }

                                    b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" />" + HED.ER + "\";" + HED.E);

                                    if (HED.IsHTML5 == false)
                                    {
                                        b.Append("}" + HED.E);
                                    }
                                }
                                else if (li.Type == LibraryItemTypes.NoColorImage)
                                {

                                    if (HED.IsHTML5 == false)
                                    {
                                        b.Append("if(IE>-1&&IE<9){" + HED.E);

                                        b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);

                                        b.Append("}else{" + HED.E);
                                    }

                                    b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" />" + HED.ER + "\";" + HED.E);

                                    if (HED.IsHTML5 == false)
                                    {
                                        b.Append("}" + HED.E);
                                    }
                                }
                                else if (li.Type == LibraryItemTypes.Button) //button
                                {
                                    // A Button is drawn either as a styled table cell when its
                                    // fill is Color or as an image whose src changes with mouse
                                    // state.
                                    Button t = (Button)li;
                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(t.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(t.Tooltip) + "\\\"";
                                    }


                                    // With UseRelease, OnClick runs on press and OnRelease on
                                    // release; without it OnClick runs on release and ExtraClick
                                    // stays null, so the press handler only changes the look.
                                    string ExtraClick = null;
                                    string ExtraUp = null;
                                    if (t.UseRelease)
                                    {
                                        ExtraClick = GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true);
                                        ExtraUp = GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true, t.UseMouseOver);
                                    }
                                    else
                                    {
                                        ExtraUp = GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, t.UseMouseOver);
                                    }

                                    // The press and release attribute names come from the runtime
                                    // MouseDown and MouseUp variables, joined in while B is built,
                                    // and the value of MouseOver is placed at the start of the
                                    // press handler.
                                    if (t.FillType == ButtonFillTypes.Color)
                                    {
                                        if (t.UseMouseOver == true)
                                        {
                                            // Class flow with hover: press sets PressStyle,
                                            // release and mouse-over set OverStyle, mouse-out
                                            // restores Style, and OnOver and OnOut run with the
                                            // hover changes.
                                            b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "PressStyle") + "';" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';" + ExtraUp + "\\\" onmouseover=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "\\\" onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "\\\">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            // Without hover, release goes back to Style rather
                                            // than OverStyle, and mouse-out only resets the class,
                                            // which cancels the pressed look if the pointer leaves
                                            // while down.
                                            b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "PressStyle") + "';" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + ExtraUp + "\\\" onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';\\\">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                        }
                                    }
                                    else
                                    {

                                        // Each starts as the JavaScript literal '' so a missing
                                        // image still yields a valid src expression; as used
                                        // below, MouseOverValue holds the normal image,
                                        // MouseUpValue the pressed one and MouseDownValue the
                                        // hover one.
                                        string MouseOverValue = "''";
                                        string MouseDownValue = "''";
                                        string MouseUpValue = "''";

                                        // For fills other than Image, the button's three state
                                        // images come from GetRepeatButtonImage and carry the
                                        // Button_, ButtonPress_ and ButtonOver_ prefixes.
                                        if (t.FillType != ButtonFillTypes.Image)
                                        {

                                            string ButtonImage = GetRepeatButtonImage(RepeatButtons, e.ItemName);

                                            // Embedded images are referenced by variable name;
                                            // exported ones become expressions such as
                                            // MF+'Button_name.png', where the name comes from
                                            // GetImageFilename and FindExport.
                                            if (t.Embed == true)
                                            {
                                                MouseOverValue = "Button_" + GetBase64VariableName(ButtonImage);
                                                MouseUpValue = "ButtonPress_" + GetBase64VariableName(ButtonImage);
                                                MouseDownValue = "ButtonOver_" + GetBase64VariableName(ButtonImage);
                                            }
                                            else
                                            {
                                                MouseOverValue = "MF+'Button_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                MouseUpValue = "MF+'ButtonPress_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                MouseDownValue = "MF+'ButtonOver_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            }
                                        }
                                        else
                                        {
                                            // For Image fills each state uses the item's own
                                            // library image; a state whose image is empty or
                                            // absent from the library keeps ''.
                                            if (CanEmbedImage(MyMovie, t.Image))
                                            {
                                                if (string.IsNullOrEmpty(t.Image) == false && MyMovie.Library.Contains(t.Image))
                                                {
                                                    MouseOverValue = (GetBase64VariableName(t.Image));
                                                }
                                            }
                                            else 
                                            {
                                                if (string.IsNullOrEmpty(t.Image) == false && MyMovie.Library.Contains(t.Image))
                                                {
                                                    MouseOverValue = "MF+'" + GetImageFilename(t.Image, FindExport(MyMovie,t.Image)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, t.PressImage))
                                            {
                                                if (string.IsNullOrEmpty(t.PressImage) == false && MyMovie.Library.Contains(t.PressImage))
                                                {
                                                    MouseUpValue = (GetBase64VariableName(t.PressImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(t.PressImage) == false && MyMovie.Library.Contains(t.PressImage))
                                                {
                                                    MouseUpValue = "MF+'" + GetImageFilename(t.PressImage, FindExport(MyMovie,t.PressImage)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, t.OverImage))
                                            {
                                                if (string.IsNullOrEmpty(t.OverImage) == false && MyMovie.Library.Contains(t.OverImage))
                                                {
                                                    MouseDownValue = (GetBase64VariableName(t.OverImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(t.OverImage) == false && MyMovie.Library.Contains(t.OverImage))
                                                {
                                                    MouseDownValue = "MF+'" + GetImageFilename(t.OverImage, FindExport(MyMovie,t.OverImage)) + "'";
                                                }
                                            }

                                        }


                                        // Non-HTML5 output repeats the button as a v:image inside
                                        // the IE branch; both forms share the same handler logic.
                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("if(IE>-1&&IE<9){" + HED.E);


                                            // With hover: press shows the pressed image, release
                                            // and mouse-over show the hover image, mouse-out
                                            // restores the normal image.
                                            if (t.UseMouseOver == true)
                                            {
                                                b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.src=" + Tools.AttEncode(MouseUpValue) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(MouseDownValue) + ";" + ExtraUp + "\\\" onmouseover=\\\"this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(MouseOverValue) + ";" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                // Without hover, release and mouse-out both restore
                                                // the normal image.
                                                b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"this.src=" + Tools.AttEncode(MouseUpValue) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(MouseOverValue) + ";" + ExtraUp + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(MouseOverValue) + ";\\\" ></v:image>" + HED.ER + "\";" + HED.E);
                                            }

                                            b.Append("}else{" + HED.E);

                                        }

                                        if (t.UseMouseOver == true)
                                        {
                                            b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.src=" + Tools.AttEncode(MouseUpValue) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(MouseDownValue) + ";" + ExtraUp + "\\\" onmouseover=\\\"this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(MouseOverValue) + ";" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "\\\" />" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"this.src=" + Tools.AttEncode(MouseUpValue) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(MouseOverValue) + ";" + ExtraUp + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(MouseOverValue) + ";\\\" />" + HED.ER + "\";" + HED.E);
                                        }

                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("}" + HED.E);
                                        }

                                    }

                                }
                                else if (li.Type == LibraryItemTypes.ToggleButton)
                                {
                                    // A ToggleButton is read as a Button; its on state lives in a
                                    // page variable named C, scene, L, layer, S, sprite plus
                                    // Toggle, which does not include ParentId.
                                    Button t = (Button)li;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(t.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(t.Tooltip) + "\\\"";
                                    }

                                    if (t.FillType == ButtonFillTypes.Color)
                                    {
                                        // With UseRelease a second release turns the toggle off,
                                        // restores the class and runs OnRelease; the first release
                                        // turns it on and runs OnClick.
                                        if (t.UseRelease)
                                        {
                                            // While not toggled, mouse-out restores Style and then
                                            // runs OnRelease when the RunRelease variable is true,
                                            // or OnOut when it is not.
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';if(" + GetVariableName("RunRelease") + "){" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true) + "}else{" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "}}\\\"";
                                            if (t.UseMouseOver == true)
                                            {
                                                b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true) + "}\\\" onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            // Without UseRelease the release handler only ever
                                            // sets the toggle on; nothing here turns it off, and
                                            // mouse-out runs OnOut only while RunRelease is false.
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';if(!" + GetVariableName("RunRelease") + "){" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "}}\\\"";
                                            if (t.UseMouseOver == true)
                                            {
                                                b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "OverStyle") + "';" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "}\\\" onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "';}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)li.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }

                                        }
                                    }
                                    else
                                    {

                                        // Image toggles pick their three state images exactly as
                                        // plain image buttons do, with the same defaults of ''.
                                        string MouseOverValue = "''";
                                        string MouseDownValue = "''";
                                        string MouseUpValue = "''";

                                        if (t.FillType != ButtonFillTypes.Image)
                                        {

                                            string ButtonImage = GetRepeatButtonImage(RepeatButtons, e.ItemName);

                                            if (t.Embed == true)
                                            {
                                                MouseOverValue = "Button_" + GetBase64VariableName(ButtonImage);
                                                MouseUpValue = "ButtonPress_" + GetBase64VariableName(ButtonImage);
                                                MouseDownValue = "ButtonOver_" + GetBase64VariableName(ButtonImage);
                                            }
                                            else
                                            {
                                                MouseOverValue = "MF+'Button_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                MouseUpValue = "MF+'ButtonPress_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                MouseDownValue = "MF+'ButtonOver_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            }
                                        }
                                        else
                                        {
                                            if (CanEmbedImage(MyMovie, t.Image))
                                            {
                                                if (string.IsNullOrEmpty(t.Image) == false && MyMovie.Library.Contains(t.Image))
                                                {
                                                    MouseOverValue = (GetBase64VariableName(t.Image));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(t.Image) == false && MyMovie.Library.Contains(t.Image))
                                                {
                                                    MouseOverValue = "MF+'" + GetImageFilename(t.Image, FindExport(MyMovie,t.Image)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, t.PressImage))
                                            {
                                                if (string.IsNullOrEmpty(t.PressImage) == false && MyMovie.Library.Contains(t.PressImage))
                                                {
                                                    MouseUpValue = (GetBase64VariableName(t.PressImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(t.PressImage) == false && MyMovie.Library.Contains(t.PressImage))
                                                {
                                                    MouseUpValue = "MF+'" + GetImageFilename(t.PressImage, FindExport(MyMovie,t.PressImage)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, t.OverImage))
                                            {
                                                if (string.IsNullOrEmpty(t.OverImage) == false && MyMovie.Library.Contains(t.OverImage))
                                                {
                                                    MouseDownValue = (GetBase64VariableName(t.OverImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(t.OverImage) == false && MyMovie.Library.Contains(t.OverImage))
                                                {
                                                    MouseDownValue = "MF+'" + GetImageFilename(t.OverImage, FindExport(MyMovie,t.OverImage)) + "'";
                                                }
                                            }

                                        }

                                        // The VML branch writes the same four toggle variants as
                                        // the img branch below, minus the StopBubble return in the
                                        // press handler.
                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("if(IE>-1&&IE<9){" + HED.E);

                                            if (t.UseRelease)
                                            {
                                                // Mouse-out restores the normal image only while the
                                                // toggle is off, so a toggled-on button keeps its
                                                // pressed image after the pointer leaves.
                                                string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseOverValue) + ";if(" + GetVariableName("RunRelease") + "){" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true) + "}else{" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "}}\\\"";
                                                if (t.UseMouseOver == true)
                                                {
                                                    b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "}\\\" " + ExtraOut + "></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                                else
                                                {
                                                    b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(MouseOverValue) + ";" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true) + "}\\\" " + ExtraOut + " ></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                            }
                                            else
                                            {
                                                string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseOverValue) + ";if(!" + GetVariableName("RunRelease") + "){" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "}}\\\"";
                                                if (t.UseMouseOver == true)
                                                {
                                                    b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "}\\\" " + ExtraOut + "></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                                else
                                                {
                                                    b.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "}\\\" " + ExtraOut + "></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                            }

                                            b.Append("}else{" + HED.E);
                                        }

                                        // The img variants return StopBubble(event) from the press
                                        // handler, so the press event ends there.
                                        if (t.UseRelease)
                                        {
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseOverValue) + ";if(" + GetVariableName("RunRelease") + "){" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true) + "}else{" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "}}\\\"";
                                            if (t.UseMouseOver == true)
                                            {
                                                b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(MouseOverValue) + ";" + GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseOverValue) + ";if(!" + GetVariableName("RunRelease") + "){" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "}}\\\"";
                                            if (t.UseMouseOver == true)
                                            {
                                                b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseDownValue) + ";" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(MouseUpValue) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                        }

                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("}" + HED.E);
                                        }
                                    }
                                }
                                else if (li.Type == LibraryItemTypes.LinkSpace)//Link space
                                {
                                    // A LinkSpace is an invisible hotspot: a styled div holding
                                    // only a non-breaking space so it has content, with the same
                                    // press and release rules as a Button.
                                    HotSpot t = (HotSpot)li;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(t.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(t.Tooltip) + "\\\"";
                                    }

                                    string ExtraUp;
                                    string ExtraClick = null;
                                    if (t.UseRelease)
                                    {
                                        ExtraClick = GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true);
                                        ExtraUp = GetButtonFunction(e.ItemName + "_OnRelease", t.OnRelease, true, t.UseMouseOver);
                                    }
                                    else
                                    {
                                        ExtraUp = GetButtonFunction(e.ItemName + "_OnClick", t.OnClick, true, t.UseMouseOver);
                                    }

                                    if (t.UseMouseOver == true)
                                    {
                                        b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"" + ExtraUp + "\\\" onmouseover=\\\"" + GetButtonFunction(e.ItemName + "_OnOver", t.OnOver) + "\\\" onmouseout=\\\"" + GetButtonFunction(e.ItemName + "_OnOut", t.OnOut) + "\\\">&nbsp;</div>" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {
                                        b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"" + ExtraUp + "\\\" >&nbsp;</div>" + HED.ER + "\";" + HED.E);
                                    }
                                }
                                else if (li.Type == LibraryItemTypes.Checkbox || li.Type == LibraryItemTypes.OptionButton)
                                {

                                    // Checkboxes and option buttons share InputCheckbox; Option
                                    // picks radio behaviour, and UseNativeStyle picks a real input
                                    // over images.
                                    InputCheckbox t = (InputCheckbox)li;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(t.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(t.Tooltip) + "\\\"";
                                    }


                                    // Native style writes an input whose value is Content; radios
                                    // are named by OptionGroup when set, otherwise by ScriptId, so
                                    // an ungrouped radio forms a group of its own.
                                    if (t.UseNativeStyle == true)
                                    {
                                        b.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" value=\\\"" + Tools.AttEncode(t.Content) + "\\\"" );

                                        if (t.Option == true)
                                        {
                                            b.Append(" type=\\\"radio\\\"" );
                                            if (string.IsNullOrEmpty((string)t.OptionGroup)==false)
                                            {
                                                b.Append(" name=\\\"" + Tools.AttEncode(t.OptionGroup) + "\\\"" );
                                            }
                                            else
                                            {
                                                b.Append(" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\"" );
                                            }
                                        }
                                        else
                                        {
                                            b.Append(" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\"" );
                                            b.Append(" type=\\\"checkbox\\\"" );
                                        }

                                        // The Button class is set on native inputs too, the same
                                        // class the image version gets when not read-only.
                                        b.Append(" class=\\\"Button\\\"" );

                                        if (string.IsNullOrEmpty((string)t.OnChange) == false)
                                        {
                                            b.Append(" onchange=\\\"" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange) + "\\\"" );
                                        }

                                        if (string.IsNullOrEmpty((string)t.OnKeyPress) == false)
                                        {
                                            b.Append(" onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(e.ItemName + "_OnKeyPress", t.OnKeyPress) + "if(Key==13){return false;}\\\"" );
                                        }

                                        if (t.Checked == true)
                                        {
                                            b.Append(" checked" );
                                        }

                                        b.Append(TitleValue + " />" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {

                                        // Six image expressions: unchecked normal, focus and
                                        // hover, then the same three for the checked state in the
                                        // variables ending in 2, as the handlers below use them.
                                        string MouseOverValue = "''";
                                        string MouseDownValue = "''";
                                        string MouseUpValue = "''";

                                        string MouseOverValue2 = "''";
                                        string MouseDownValue2 = "''";
                                        string MouseUpValue2 = "''";

                                        // All six images are derived from the one shared name
                                        // GetRepeatCheckboxImage returns, with prefixes such as
                                        // Checkbox_ and CheckboxOverChecked_.
                                        string ButtonImage = GetRepeatCheckboxImage(RepeatCheckboxes, e.ItemName);

                                        if (t.Embed == true)
                                        {
                                            MouseOverValue = "Checkbox_" + GetBase64VariableName(ButtonImage);
                                            MouseDownValue = "CheckboxFocus_" + GetBase64VariableName(ButtonImage);
                                            MouseUpValue = "CheckboxOver_" + GetBase64VariableName(ButtonImage);

                                            MouseOverValue2 = "CheckboxChecked_" + GetBase64VariableName(ButtonImage);
                                            MouseDownValue2 = "CheckboxFocusChecked_" + GetBase64VariableName(ButtonImage);
                                            MouseUpValue2 = "CheckboxOverChecked_" + GetBase64VariableName(ButtonImage);
                                        }
                                        else
                                        {
                                            MouseOverValue = "MF+'Checkbox_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            MouseDownValue = "MF+'CheckboxFocus_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            MouseUpValue = "MF+'CheckboxOver_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";

                                            MouseOverValue2 = "MF+'CheckboxChecked_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            MouseDownValue2 = "MF+'CheckboxFocusChecked_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            MouseUpValue2 = "MF+'CheckboxOverChecked_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                        }

                                        // FullStr collects the attributes shared by the v:image
                                        // and img forms, so both get identical handlers; it holds
                                        // no src attribute.
                                        string FullStr = " id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"" + TitleValue;
                                        // A read-only checkbox gets no class and no handlers, so
                                        // its image never changes state.
                                        if (t.ReadOnly == false)
                                        {
                                            FullStr += " class=\\\"Button\\\"";

                                            string ExtraClick;

                                            // Grouped option buttons act only when not yet
                                            // checked: they first call the group's uncheck
                                            // function with this element's id, then set their own
                                            // flag, hidden value and image.
                                            if (t.Option == true)
                                            {
                                                ExtraClick = null;

                                                if (string.IsNullOrEmpty((string)t.OptionGroup) == false)
                                                {
                                                    // The uncheck function's name is built from
                                                    // C0_UnCheck_ plus the group name, and the id passed
                                                    // to it leaves out ParentId.
                                                    ExtraClick = GetFunctionName("C0_UnCheck_" + (string)t.OptionGroup) + "('C" + j + "L" + k + "S" + l + "');";

                                                    if (t.UseMouseOver == true)
                                                    {
                                                        if (t.UseFocus == true)
                                                        {
                                                            // The group's shared hidden input is found by
                                                            // ParentId, C, the scene index, the group name and
                                                            // Hidden, the same id the group inputs written after
                                                            // the layers use.
                                                            FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement")+ "('" + ParentId + "C" + j + Tools.AttEncode(t.OptionGroup) + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value='" + Tools.AttEncode(t.Content) + "';this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{Hidden.value='" + Tools.AttEncode(t.Content) + "';this.src=" + Tools.AttEncode(MouseUpValue2) + ";}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                        }
                                                        else
                                                        {
                                                            FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('" + ParentId + "C" + j + Tools.AttEncode(t.OptionGroup) + "Hidden');Hidden.value='" + Tools.AttEncode(t.Content) + "';this.src=" + Tools.AttEncode(MouseUpValue2) + ";" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                        }
                                                    }
                                                    else if (t.UseFocus == true)
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('" + ParentId + "C" + j + Tools.AttEncode(t.OptionGroup) + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value='" + Tools.AttEncode(t.Content) + "';this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{Hidden.value='" + Tools.AttEncode(t.Content) + "';this.src=" + Tools.AttEncode(MouseOverValue2) + ";}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                    }
                                                    else
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('" + ParentId + "C" + j + Tools.AttEncode(t.OptionGroup) + "Hidden');Hidden.value='" + Tools.AttEncode(t.Content) + "';this.src=" + Tools.AttEncode(MouseOverValue2) + ";" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                    }
                                                }
                                                else if (t.UseMouseOver == true)
                                                {
                                                    // An ungrouped option button uses its own hidden
                                                    // input, copying alt, which always holds Content,
                                                    // into value when it becomes checked.
                                                    if (t.UseFocus == true)
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseUpValue2) + ";}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                    }
                                                    else
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseUpValue2) + ";" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                    }
                                                }
                                                else if (t.UseFocus == true)
                                                {
                                                    FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseOverValue2) + ";}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                }
                                                else
                                                {
                                                    FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseOverValue2) + ";" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "}\\\"";
                                                }
                                            }
                                            else if (t.UseMouseOver == true)
                                            {

                                                if (t.UseFocus == true)
                                                {
                                                    // A checkbox flips its flag on every release.
                                                    // Example: focused and turning on, hidden value
                                                    // becomes alt and the image becomes the checked
                                                    // focus image; focused and turning off, value
                                                    // becomes '' and the unchecked focus image is shown.
                                                    FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(MouseDownValue) + ";}}else{if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseUpValue2) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(MouseUpValue) + ";}}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "\\\"";
                                                }
                                                else
                                                {
                                                    // Unlike the focus variant, this one leaves the
                                                    // hidden value unchanged when the box turns off.
                                                    FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseUpValue2) + ";}else{this.src=" + Tools.AttEncode(MouseUpValue) + ";}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "\\\"";
                                                }
                                            }
                                            else if (t.UseFocus == true)
                                            {
                                                FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(MouseDownValue) + ";}}else{if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseOverValue2) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(MouseOverValue) + ";}}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "\\\"";
                                            }
                                            else
                                            {
                                                FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(MouseOverValue2) + ";}else{this.src=" + Tools.AttEncode(MouseOverValue) + ";}" + GetButtonFunction(e.ItemName + "_OnChange", t.OnChange, true) + "\\\"";
                                            }



                                            // tabindex 0 makes the image focusable; onfocus and
                                            // onblur keep the Focused flag that the other handlers
                                            // read when picking an image.
                                            if (t.UseFocus == true)
                                            {
                                                FullStr += " tabindex=\\\"0\\\"";
                                                FullStr += " onfocus=\\\"C" + j + "L" + k + "S" + l + "Focused=true;if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{this.src=" + Tools.AttEncode(MouseDownValue) + ";}" + GetButtonFunction(e.ItemName + "_OnFocus", t.OnFocus, true) + "\\\"";
                                                FullStr += " onblur=\\\"C" + j + "L" + k + "S" + l + "Focused=false;if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseOverValue2) + ";}else{this.src=" + Tools.AttEncode(MouseOverValue) + ";}" + GetButtonFunction(e.ItemName + "_OnBlur", t.OnBlur, true) + "\\\"";
                                            }

                                            if (t.UseMouseOver == true)
                                            {
                                                if (t.UseFocus == true)
                                                {
                                                    // With focus support, hovering changes the image
                                                    // only while not focused, and mouse-out returns to
                                                    // the focus image or the normal image to match the
                                                    // Focused flag.
                                                    FullStr += " onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseUpValue2) + ";}else{this.src=" + Tools.AttEncode(MouseUpValue) + ";}}\\\"";
                                                    FullStr += " onmouseout=\\\"if(C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseDownValue2) + ";}else{this.src=" + Tools.AttEncode(MouseDownValue) + ";}}else{if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseOverValue2) + ";}else{this.src=" + Tools.AttEncode(MouseOverValue) + ";}}\\\"";
                                                }
                                                else
                                                {
                                                    FullStr += " onmouseover=\\\"if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseUpValue2) + ";}else{this.src=" + Tools.AttEncode(MouseUpValue) + ";}\\\"";
                                                    FullStr += " onmouseout=\\\"if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(MouseOverValue2) + ";}else{this.src=" + Tools.AttEncode(MouseOverValue) + ";}\\\"";
                                                }

                                            }

                                            if (string.IsNullOrEmpty((string)t.OnKeyPress) == false)
                                            {
                                                FullStr += " onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(e.ItemName + "_OnKeyPress", t.OnKeyPress) + "if(Key==13){return false;}\\\"";
                                            }

                                        }

                                        // Checkboxes and ungrouped options get their own hidden
                                        // input, named by ScriptId; value is present only when
                                        // initially checked, while alt always carries Content.
                                        if (t.Option == false || string.IsNullOrEmpty((string)t.OptionGroup) == true)
                                        {
                                            if (t.Checked)
                                            {
                                                b.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Hidden\\\" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\" type=\\\"hidden\\\" value=\\\"" + Tools.AttEncode(t.Content) + "\\\" alt=\\\"" + Tools.AttEncode(t.Content) + "\\\" />" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                b.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Hidden\\\" name=\\\"" + Tools.AttEncode(e.ScriptId) + "\\\" type=\\\"hidden\\\" alt=\\\"" + Tools.AttEncode(t.Content) + "\\\" />" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {

                                            // Grouped options add their group once; the group
                                            // keeps the Content of the last checked member seen,
                                            // and stays null until one is seen.
                                            if (OptionHidden.ContainsKey(t.OptionGroup) == false)
                                            {
                                                OptionHidden.Add(t.OptionGroup, null);
                                            }

                                            if (t.Checked == true)
                                            {
                                                OptionHidden[t.OptionGroup] = t.Content;
                                            }

                                        }

                                        // The image form ends with the v:image and img pair, each
                                        // getting the full FullStr attribute set.
                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("if(IE>-1&&IE<9){" + HED.E);

                                            b.Append("B+=\"<v:image" + FullStr + " ></v:image>" + HED.ER + "\";" + HED.E);
                                            b.Append("}else{" + HED.E);
                                        }

                                        b.Append("B+=\"<img" + FullStr + " />" + HED.ER + "\";" + HED.E);


                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("}" + HED.E);
                                        }
                                    }

                                }
                                else if (li.Type == LibraryItemTypes.YouTube)
                                {
                                    // YouTube and Vimeo items are written as empty iframes with an
                                    // id and player class; no src is set here.
                                    b.Append("B+=\"<iframe id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"youtube-player\\\" type=\\\"text/html\\\" frameborder=\\\"0\\\" scrolling=\\\"no\\\"></iframe>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li.Type == LibraryItemTypes.Vimeo)
                                {
                                    b.Append("B+=\"<iframe id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"vimeo-player\\\" type=\\\"text/html\\\" frameborder=\\\"0\\\" scrolling=\\\"no\\\" ></iframe>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li.Type == LibraryItemTypes.ImageViewer)
                                {
                                    // An ImageViewer is a styled div with two ViewInner image
                                    // slots; an OnClick script gets a 1-based Index and the
                                    // current Image name from the viewer's Details object, for
                                    // example Img 0 gives Index 1.
                                    ImageViewer t = (ImageViewer)li;

                                    string ExtraClick = null;
                                    if (string.IsNullOrEmpty((string)t.OnClick) == false)
                                    {
                                        ExtraClick = "var Details=window['C" + j + "L" + k + "S" + l + "Details'];var Index=0,Image=null;if(Details.Imgs.length>0){Index=Details.Img+1;Image=Details.ImgNames[Details.Img];}" + GetIndexImageButtonFunction(e.ItemName + "_OnClick", t.OnClick);
                                    }

                                    if (t.AllowSwipe == true)
                                    {

                                        // Without a set direction the swipe is treated as Right;
                                        // the direction name is joined into the function name, for
                                        // example IVEndSwipeRightM for mouse and IVEndSwipeRightT
                                        // for touch.
                                        ImageViewTransitionDirection transdir = t.TransitionDirection;
                                        if (t.HasDirection == false)
                                        {
                                            transdir = ImageViewTransitionDirection.Right;
                                        }


                                        if (string.IsNullOrEmpty(ExtraClick) == false)
                                        {
                                            // On mouse-up the click script runs only when the
                                            // swipe-end function returns a falsy value, so a
                                            // completed swipe does not count as a click.
                                            b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" ondragstart=\\\"return false;\\\" onmousedown=\\\"" + GetFunctionName("IVStartSwipe") + "(event);\\\" onmouseup=\\\"if(!" + GetFunctionName("IVEndSwipe" + transdir + "M") + "('C" + j + "L" + k + "S" + l + "',event)){" + ExtraClick + "}\\\"><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + transdir + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + transdir + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName+"Style") + "\\\" ondragstart=\\\"return false;\\\" onmousedown=\\\"" + GetFunctionName("IVStartSwipe") + "(event);\\\" onmouseup=\\\"" + GetFunctionName("IVEndSwipe" + transdir + "M") + "('C" + j + "L" + k + "S" + l + "',event)\\\"><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + transdir + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + transdir + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                    }
                                    else
                                    {
                                        // Without swipe, the viewer has no drag or touch handlers;
                                        // a click script, when present, runs on every mouse-up.
                                        if (string.IsNullOrEmpty(ExtraClick) == false)
                                        {
                                            b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" onmouseup=\\\"" + ExtraClick + "\\\"><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" ><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                    }

                                }
                                else if (li.Type == LibraryItemTypes.ImageView)
                                {
                                    // An ImageView is a single ViewInner slot with one block img
                                    // and no class or handlers.
                                    b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" style=\\\"display:block;\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li.Type == LibraryItemTypes.ImageGrid)
                                {
                                    // An ImageGrid writes every image into one B+= string, each in
                                    // its own div with the ImageStyle class and, when OnClick is
                                    // set, press and release handlers.
                                    ImageGrid t = (ImageGrid)li;
                                    b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\" ><div style=\\\"display:block;\\\">");

                                    string MyClick = "";
                                    for (int io = 0; io < t.ImageList.Count; io++)
                                    {

                                        // MyClick is rebuilt for each image, so handlers never
                                        // carry over from one image to the next.
                                        MyClick = "class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "ImageStyle") + "\\\"";

                                        if (string.IsNullOrEmpty((string)t.OnClick) == false)
                                        {
                                            MyClick += " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "ImagePressStyle") + "';\\\"";

                                            if (t.UseMouseOver == true)
                                            {
                                                // Each image's release handler sets Index to its
                                                // 1-based position and Image to its name, so the
                                                // third image calls OnClick with Index 3; the
                                                // MouseOut value is joined in after the click
                                                // script.
                                                MyClick += " \"+MouseUp+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "ImageOverStyle") + "';var Index=" + (io + 1) + ";var Image='" + Tools.AttEncode(t.ImageList[io].Name) + "';" + GetIndexImageButtonFunction(e.ItemName + "_OnClick", t.OnClick) + "\"+MouseOut+\"\\\"";
                                                MyClick += " onmouseover=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "ImageOverStyle") + "';\\\"";
                                                MyClick += " onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "ImageStyle") + "';\\\"";
                                            }
                                            else
                                            {
                                                MyClick += " \"+MouseUp+\"=\\\"var Index=" + (io + 1) + ";var Image='" + Tools.AttEncode(t.ImageList[io].Name) + "';" + GetIndexImageButtonFunction(e.ItemName + "_OnClick", t.OnClick) + "\"+MouseOut+\"\\\"";
                                                MyClick += " onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, e.ItemName + "ImageStyle") + "';\\\"";
                                            }


                                        }

                                        // Embeddable images get an id built from the sprite id
                                        // plus i and the image index, such as C0L1S2i0, and no
                                        // src; others point at an exported _Thumb file under MF.
                                        if (CanEmbedImage(MyMovie, t.ImageList[io].Name))
                                        {
                                            b.Append("<div " + MyClick + "><img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "i" + io + "\\\" style=\\\"display:block;\\\" /></div>");
                                        }
                                        else
                                        {
                                            b.Append("<div " + MyClick + "><img src=\\\"\"+MF+\"" + GetImageFilename(t.ImageList[io].Name + "_Thumb", FindExport(MyMovie,t.ImageList[io].Name)) + "\\\" style=\\\"display:block;\\\" /></div>");
                                        }
                                    }


                                    b.Append("</div></div>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li.Type == LibraryItemTypes.HTML)
                                {


                                    // An HTML item's raw markup is appended by AddHTMLToB between
                                    // the opening and closing div statements.
                                    b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, e.ItemName + "Style") + "\\\">" + HED.ER + "\";" + HED.E);
                                    AddHTMLToB(b, ((HTMLItem)li).HTML.Value, HED);
                                    b.Append("B+=\"</div>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li.Type == LibraryItemTypes.Timeline)
                                {
                                    // A Timeline recurses with this sprite's full id as ParentId,
                                    // so its inner ids become, for example, C0L2S5C1L0S3;
                                    // timelines without scenes write nothing.
                                    Timeline t = (Timeline)li;

                                    if (t.TimelineData.SceneCount > 0)
                                    {
                                        b.Append("B+=\"<span id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" >" + HED.ER + "\";" + HED.E);

                                        // The shared MySourceIds and ref SourceVarIndex let shapes
                                        // inside nested timelines reuse S variables built earlier,
                                        // and keep new variable numbers unique.
                                        b.Append(GetSceneHolderBody(t.TimelineData, ParentId + "C" + j + "L" + k + "S" + l, RepeatStyle, RepeatButtons, RepeatCheckboxes, MySourceIds, ImageDetails, ref SourceVarIndex, HED));

                                        b.Append("B+=\"</span>" + HED.ER + "\";" + HED.E);
                                    }

                                }
                                else if (li.Type == LibraryItemTypes.Page) 
                                {

                                    Page t = (Page)li;

                                    // ExtraProperties starts null; the first += on a null string
                                    // yields just the right-hand text.
                                    string ExtraProperties = null;

                                    if (t.ShowScrollbars == false)
                                    {
                                        ExtraProperties += " scrolling=\\\"no\\\"";
                                    }
                                    else
                                    {
                                        ExtraProperties += " scrolling=\\\"auto\\\"";
                                    }
                                    ExtraProperties += " allowfullscreen webkitallowfullscreen mozallowfullscreen oallowfullscreen msallowfullscreen";

                                    ExtraProperties += " allowtransparency=\\\"true\\\"";

                                    // Only a preloaded page with a URL gets src and title now;
                                    // otherwise the iframe is written empty.
                                    if (t.Preload == true && string.IsNullOrEmpty(t.Url) == false)
                                    {
                                        ExtraProperties += " src=\\\"" + Tools.AttEncode(t.Url) + "\\\"";

                                        ExtraProperties += " title=\\\"" + Tools.AttEncode(t.Url) + "\\\"";
                                    }

                                    b.Append("B+=\"<iframe id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"page-viewer\\\" type=\\\"text/html\\\"" + ExtraProperties + " frameborder=\\\"0\\\"></iframe>" + HED.ER + "\";" + HED.E);
                                }
                                else if (li is Shape)
                                {

                                    // A library shape already emitted is reused: its S variable is
                                    // copied into B with the {id} placeholder replaced by this
                                    // sprite's id.
                                    if (MySourceIds.ContainsKey(li) == true)
                                    {
                                        IsLibrarySource = true;
                                        // JavaScript's replace with a string pattern swaps only
                                        // the first {id}; the template holds it once, on the outer
                                        // element.
                                        b.Append("B+=" + MySourceIds[li] + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);
                                    }
                                    if (IsLibrarySource == false)
                                    {

                                        // A new S variable number is taken for each shape built,
                                        // starting one above whatever earlier calls reached.
                                        SourceVarIndex++;
                                        b.Append("var S" + SourceVarIndex + "=\"\";" + HED.E);

                                        Shape si = (Shape)li;

                                        // Without image details, r and both ratios stay 1, giving
                                        // a square 100-unit drawing with unscaled strokes.
                                        r = 1;
                                        double RoughRatio = 1;
                                        double RoughRatioM = 1;
                                        if (ImageDetails.ContainsKey(e.ItemName) == true)
                                        {
                                            ExporterImageDetails ImageDetail = ImageDetails[e.ItemName];
                                            r = ImageDetail.AveRatio;
                                            RoughRatio = Math.Min(ImageDetail.MaxZoomX,ImageDetail.MaxZoomY);
                                            RoughRatioM = Math.Max(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                        }
                                        
                                        // say is the padding added on each side of the 100-unit
                                        // box so the border fits outside the path. Example:
                                        // BorderWidth 6 gives 3 after integer halving; with zoom
                                        // values 2 and 4 their mean is 3, so say becomes 1.
                                        int say = 0;
                                        if (si.BorderType != BorderTypes.None)
                                        {
                                            say = si.BorderWidth/2;
                                            say = (int)Math.Round(say/((RoughRatio+RoughRatioM)*0.5));
                                        }

                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("if(IE>-1&&IE<9){" + HED.E);

                                            // VML coordinates use ten times the padded box; with
                                            // say 1 the coordsize is "1020 1020".
                                            b.Append("S" + SourceVarIndex + "+=\"<v:shape id=\\\"{id}\\\" coordsize=\\\"" + (10 * (100+say+say)) + " " + (10 * (100 + say + say)) + "\\\" path=\\\"" + si.GetVML(say, r)+"\\\"");

                                            // Only closed shapes with a fill get fillcolor; open
                                            // paths are never filled.
                                            if (si.IsClosed == true && si.FillType != FillTypes.None)
                                            {
                                                b.Append(" fillcolor=\\\"" + Tools.FromSolidColor(si.Color) + "\\\"" );
                                            }

                                            if (si.BorderType != BorderTypes.None)
                                            {
                                                b.Append(" strokecolor=\\\"" + Tools.FromSolidColor(si.BorderColor) + "\\\"" );

                                                // In VML the border is divided by the larger zoom,
                                                // while the SVG path below divides by the smaller
                                                // one.
                                                double BorderWidth = si.BorderWidth*(1/RoughRatioM);
                                                b.Append(" strokeweight=\\\"" + ToDoubleString(BorderWidth) + "\\\"" );

                                            }
                                            b.Append(">" );

                                            // Opacity percentages come from alpha divided by 2.55,
                                            // so alpha 255 gives 100% and 128 gives 50%; VML
                                            // angles are the gradient angle negated.
                                            if (si.IsClosed == false || si.FillType == FillTypes.None)
                                                b.Append("<v:fill opacity=\\\"0%\\\" />" );
                                            else if (si.IsClosed == true && si.FillType == FillTypes.Gradient)
                                                b.Append("<v:fill opacity=\\\"" + ((int)(si.Color.A/2.55)) + "%\\\"  opacity2=\\\"" + ((int)(si.GradientColor.A/2.55)) + "%\\\" color2=\\\"" + Tools.FromSolidColor(si.GradientColor) + "\\\" type=\\\"gradient\\\" angle=\\\"" + (-si.GradientAngle) + "\\\" />" );
                                            else if (si.IsClosed == true && si.FillType == FillTypes.Radial)
                                                b.Append("<v:fill opacity=\\\"" + ((int)(si.Color.A/2.55)) + "%\\\"  opacity2=\\\"" + ((int)(si.GradientColor.A/2.55)) + "%\\\" color2=\\\"" + Tools.FromColor(si.GradientColor) + "\\\" type=\\\"gradientRadial\\\" method=\\\"sigma\\\" focus=\\\"100%\\\" focusposition=\\\"" + Tools.ToDoubleOrInt(((double)si.GradientCenterX + 50)/100) + "," + Tools.ToDoubleOrInt(((double)si.GradientCenterY + 50)/100) + "\\\" focussize=\\\"0, 0\\\" />" );
                                            else
                                                b.Append("<v:fill opacity=\\\"" + ((int)(si.Color.A/2.55)) + "%\\\" />" );

                                            if (si.BorderType == BorderTypes.Dashed)
                                                b.Append("<v:stroke opacity=\\\"" + ((int)(si.BorderColor.A/2.55)) + "%\\\" dashstyle=\\\"shortdash\\\" />" );
                                            else if (si.BorderType == BorderTypes.Dotted)
                                                b.Append("<v:stroke opacity=\\\"" + ((int)(si.BorderColor.A/2.55)) + "%\\\" dashstyle=\\\"shortdot\\\" />" );
                                            else if (si.BorderType == BorderTypes.Solid)
                                                b.Append("<v:stroke opacity=\\\"" + ((int)(si.BorderColor.A/2.55)) + "%\\\" />" );
                                            else if (si.BorderType == BorderTypes.None)
                                                b.Append("<v:stroke opacity=\\\"0%\\\" />" );

                                            b.Append("</v:shape>" + HED.ER + "\";" + HED.E);

                                            b.Append("}else{" + HED.E);
                                        }


                                        // The SVG form sits inside a runtime HasSVG test; in
                                        // non-HTML5 output its else writes a plain img whose alt
                                        // is the shape type.
                                        b.Append("if(HasSVG){" + HED.E);

                                        double MatrixD = 100;

                                        // The viewBox width is stretched by r: with r 1.5 and say
                                        // 1 it is round(150 + 2) = 152 wide and 102 high, and
                                        // preserveAspectRatio none lets CSS size the element
                                        // freely.
                                        b.Append("S" + SourceVarIndex + "+=\"<svg id=\\\"{id}\\\" viewBox=\\\"0 0 " + ((int)Math.Round(r * MatrixD + say + say)) + " " + (MatrixD + say + say) + "\\\" preserveAspectRatio=\\\"none\\\" >" + HED.ER + "\";" + HED.E);

                                        if (si.IsClosed == true && si.FillType == FillTypes.Gradient)
                                        {
                                            // Angle 0 gives 90 degrees, so the end points become
                                            // x1 50% y1 0% and x2 50% y2 100%, a top-to-bottom
                                            // gradient; x values are scaled by r.
                                            double MyRadian = 2 * Math.PI / 360 * (si.GradientAngle + 90);
                                            int myX1 = (int)(r * (50 + ((int)(50 * Math.Cos(MyRadian)))));
                                            int myY1 = (int)(50 + ((int)(50 * Math.Sin(MyRadian))));
                                            int myX2 = (int)(r * (50 + ((int)(50 * Math.Cos(MyRadian + Math.PI)))));
                                            int myY2 = (int)(50 + ((int)(50 * Math.Sin(MyRadian + Math.PI))));

                                            b.Append("S" + SourceVarIndex + "+=\"<defs><linearGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Gradient\\\" x1=\\\"" + myX2 + "%\\\" y1=\\\"" + myY2 + "%\\\" x2=\\\"" + myX1 + "%\\\" y2=\\\"" + myY1 + "%\\\" ><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(si.Color) + ";stop-opacity:" + Tools.ToMoney(si.Color.A / 255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(si.GradientColor) + ";stop-opacity:" + Tools.ToMoney(si.GradientColor.A / 255.0) + ";\\\"/></linearGradient></defs>" + HED.ER + "\";" + HED.E);
                                        }
                                        else if (si.IsClosed == true && si.FillType == FillTypes.Radial)
                                        {
                                            // The radius is the ceiling of the square root of
                                            // 5000, which is 71, so the radial gradient reaches
                                            // the corners of the box.
                                            int radius = (int)(Math.Ceiling(Math.Sqrt(50 * 50 * 2)));

                                            b.Append("S" + SourceVarIndex + "+=\"<defs><radialGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Gradient\\\" cx=\\\"50%\\\" cy=\\\"50%\\\" r=\\\"" + radius + "%\\\" fx=\\\"" + Tools.ToDoubleOrInt((double)si.GradientCenterX + 50) + "%\\\" fy=\\\"" + Tools.ToDoubleOrInt((double)si.GradientCenterY + 50) + "%\\\"><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(si.Color) + ";stop-opacity:" + Tools.ToMoney(si.Color.A/255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(si.GradientColor) + ";stop-opacity:" + Tools.ToMoney(si.GradientColor.A/255.0) + ";\\\"/></radialGradient></defs>" + HED.ER + "\";" + HED.E);
                                        }

                                        b.Append("S" + SourceVarIndex + "+=\"<path d=\\\"" + si.GetSVG(say, r)+"\\\"");




                                        // Filled closed shapes use evenodd filling; gradient fills
                                        // point at the gradient defined above through its sprite
                                        // id plus Gradient.
                                        if (si.IsClosed == true && si.FillType != FillTypes.None)
                                        {
                                            b.Append(" fill-rule=\\\"evenodd\\\"" );
                                            if (si.FillType == FillTypes.Gradient || si.FillType == FillTypes.Radial)
                                            {
                                                b.Append(" fill=\\\"url(#" + ParentId + "C" + j + "L" + k + "S" + l + "Gradient)\\\"" );
                                            }
                                            else
                                            {
                                                b.Append(" fill=\\\"" + Tools.FromSolidColor(si.Color) + "\\\"" );
                                                b.Append(" fill-opacity=\\\"" + Tools.ToMoney(si.Color.A / 255.0) + "\\\"" );
                                            }
                                        }
                                        else
                                        {
                                            b.Append(" fill=\\\"none\\\"" );
                                        }

                                        if (si.BorderType != BorderTypes.None)
                                        {
                                            b.Append(" stroke=\\\"" + Tools.FromSolidColor(si.BorderColor) + "\\\"" );

                                            b.Append(" stroke-opacity=\\\"" + Tools.ToMoney(si.BorderColor.A / 255.0) + "\\\"" );

                                            double BorderWidth = si.BorderWidth * (1 / RoughRatio);
                                            b.Append(" stroke-width=\\\"" + ToDoubleString(BorderWidth) + "\\\"" );

                                            // Dash patterns scale with stroke width: dotted
                                            // repeats width and gap of w, dashed uses 2w, so a
                                            // width of 2 gives "4 4".
                                            if (si.BorderType == BorderTypes.Dotted)
                                            {
                                                b.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth) + " " + ToDoubleString(BorderWidth) + "\\\"" );
                                            }
                                            if (si.BorderType == BorderTypes.Dashed)
                                            {
                                                b.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth * 2) + " " + ToDoubleString(BorderWidth * 2) + "\\\"" );
                                            }

                                        }
                                        else
                                        {
                                            b.Append(" stroke=\\\"none\\\"" );
                                        }
                                        b.Append(" />" + HED.ER + "\";" + HED.E);

                                        b.Append("S" + SourceVarIndex + "+=\"</svg>" + HED.ER + "\";" + HED.E);

                                        // With non-HTML5 output this brace closes the HasSVG else
                                        // branch, and the one after it closes the IE else; in
                                        // HTML5 output only the second is written and it closes
                                        // the HasSVG if.
                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("}else{" + HED.E);

                                            b.Append("S" + SourceVarIndex + "+=\"<img id=\\\"{id}\\\" alt=\\\"" + si.Type + "\\\" />" + HED.ER + "\";" + HED.E);
                                            b.Append("}");
                                        }

                                        b.Append("}" + HED.E);

                                        // The finished template enters B with {id} replaced by the
                                        // real sprite id.
                                        b.Append("B+=S" + SourceVarIndex + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);

                                        // Recording the variable lets any later sprite of the same
                                        // library item, here or in a nested timeline, reuse it
                                        // instead of building new markup.
                                        MySourceIds.Add(li, "S" + SourceVarIndex);
                                    }
                                }
                                else if (li is Shapes)
                                {

                                    // Shape groups use the same S variable cache as single shapes,
                                    // keyed by the library item.
                                    if (MySourceIds.ContainsKey(li) == true)
                                    {
                                        IsLibrarySource = true;
                                        b.Append("B+=" + MySourceIds[li] + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);
                                    }
                                    if (IsLibrarySource == false)
                                    {

                                        SourceVarIndex++;
                                        b.Append("var S" + SourceVarIndex + "=\"\";" + HED.E);

                                        Shapes sg = (Shapes)li;

                                        // Unlike a single shape, border widths here scale by
                                        // ScaleRatio divided by the mean zoom, while r still
                                        // stretches the path coordinates.
                                        r = 1;
                                        double MinZoom = 1;
                                        double MaxZoom = 1;
                                        double ScaleRatio = 1;
                                        double AveZoom = 1;
                                        if (ImageDetails.ContainsKey(e.ItemName) == true)
                                        {
                                            ExporterImageDetails ImageDetail = ImageDetails[e.ItemName];
                                            r = ImageDetail.AveRatio;
                                            MinZoom = Math.Min(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                            MaxZoom = Math.Max(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                            AveZoom = (MaxZoom + MinZoom) / 2;
                                            // ScaleRatio is the smaller of the two zooms per 100
                                            // units of bounds. Example: MaxZoomX 2, MaxZoomY 3 and
                                            // bounds 200 by 150 give min(1, 2) = 1.
                                            ScaleRatio = Math.Min(ImageDetail.MaxZoomX * 100 / sg.AllBounds.Width, ImageDetail.MaxZoomY * 100 / sg.AllBounds.Height);
                                        }

                                        // Continuing the example, mean zoom 2.5 and a largest
                                        // border of 10 give say = round(1 × 10 × 0.5 / 2.5) = 2.
                                        int say = (int)Math.Round(ScaleRatio * sg.GetMaxBorderWidth() * 0.5 / AveZoom);

                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("if(IE>-1&&IE<9){" + HED.E);

                                            // VG holds the opening of a v:shape that every part
                                            // repeats; each part then appends its own path text
                                            // and attributes after it.
                                            b.Append("var VG" + SourceVarIndex + "=\"<v:shape coordsize=\\\"" + (10 * (100 + say + say)) + " " + (10 * (100 + say + say)) + "\\\" style=\\\"display:block;width:100px;height:100px;\\\" path=\\\"\";" + HED.E);
                                            // The group's coordsize is the padded box without the
                                            // factor of ten, while each inner shape uses ten times
                                            // that.
                                            b.Append("S" + SourceVarIndex + "+=\"<v:group id=\\\"{id}\\\" coordsize=\\\"" + (100 + say + say) + " " + (100 + say + say) + "\\\">" + HED.ER + "\";" + HED.E);

                                            for (int p = 0; p < sg.Count; p++)
                                            {
                                                b.Append("S" + SourceVarIndex + "+=VG" + SourceVarIndex + "+\"" + sg.GetVML(p, say, r) + "\\\"");

                                                if (sg.IsClosed(p) == true && sg.FillType(p) != FillTypes.None)
                                                {
                                                    b.Append(" fillcolor=\\\"" + Tools.FromSolidColor(sg.Color(p)) + "\\\"");
                                                }

                                                if (sg.BorderType(p) != BorderTypes.None)
                                                {
                                                    b.Append(" strokecolor=\\\"" + Tools.FromSolidColor(sg.BorderColor(p)) + "\\\"");

                                                    // Example: a part border of 10 with ScaleRatio 1 and
                                                    // mean zoom 2.5 gives strokeweight 4.
                                                    double BorderWidth = sg.BorderWidth(p) * ScaleRatio / AveZoom;
                                                    b.Append(" strokeweight=\\\"" + ToDoubleString(BorderWidth) + "\\\"");
                                                }
                                                b.Append(">");

                                                // Each part gets a transparent fill when open or
                                                // unfilled, gradient or radial fills with both
                                                // opacities, and a solid fill with its alpha; other
                                                // fill types add no fill child.
                                                if (sg.IsClosed(p) == false || sg.FillType(p) == FillTypes.None)
                                                    b.Append("<v:fill opacity=\\\"0%\\\" />");
                                                else if (sg.IsClosed(p) == true && sg.FillType(p) == FillTypes.Gradient)
                                                    b.Append("<v:fill opacity=\\\"" + ((int)(sg.Color(p).A / 2.55)) + "%\\\" opacity2=\\\"" + ((int)(sg.GradientColor(p).A / 2.55)) + "%\\\" color2=\\\"" + Tools.FromSolidColor(sg.GradientColor(p)) + "\\\" type=\\\"gradient\\\" angle=\\\"" + (-(double)sg.GradientAngle(p)) + "\\\" />");
                                                else if (sg.IsClosed(p) == true && sg.FillType(p) == FillTypes.Radial)
                                                    b.Append("<v:fill opacity=\\\"" + ((int)(sg.Color(p).A / 2.55)) + "%\\\" opacity2=\\\"" + ((int)(sg.GradientColor(p).A / 2.55)) + "%\\\" color2=\\\"" + Tools.FromSolidColor(sg.GradientColor(p)) + "\\\" type=\\\"gradientRadial\\\" method=\\\"sigma\\\" focus=\\\"100%\\\" focusposition=\\\"" + Tools.ToDoubleOrInt(((double)sg.GradientCenterX(p) + 50) / 100) + "," + Tools.ToDoubleOrInt(((double)sg.GradientCenterY(p) + 50) / 100) + "\\\" focussize=\\\"0, 0\\\" />");
                                                else if (sg.IsClosed(p) == true && sg.FillType(p) == FillTypes.Solid)
                                                    b.Append("<v:fill opacity=\\\"" + ((int)(sg.Color(p).A / 2.55)) + "%\\\" />");

                                                if (sg.BorderType(p) == BorderTypes.Dashed)
                                                    b.Append("<v:stroke opacity=\\\"" + ((int)(sg.BorderColor(p).A / 2.55)) + "%\\\" dashstyle=\\\"shortdash\\\" />");
                                                else if (sg.BorderType(p) == BorderTypes.Dotted)
                                                    b.Append("<v:stroke opacity=\\\"" + ((int)(sg.BorderColor(p).A / 2.55)) + "%\\\" dashstyle=\\\"shortdot\\\" />");
                                                else if (sg.BorderType(p) == BorderTypes.Solid)
                                                    b.Append("<v:stroke opacity=\\\"" + ((int)(sg.BorderColor(p).A / 2.55)) + "%\\\" />");
                                                else if (sg.BorderType(p) == BorderTypes.None)
                                                    b.Append("<v:stroke opacity=\\\"0%\\\" />");

                                                b.Append("</v:shape>" + HED.ER + "\";" + HED.E);
                                            }

                                            b.Append("S" + SourceVarIndex + "+=\"</v:group>" + HED.ER + "\";" + HED.E);

                                            b.Append("}else{" + HED.E);
                                        }

                                        b.Append("if(HasSVG){" + HED.E);

                                        // SG holds the start of a path element with evenodd
                                        // filling, which every part repeats before its own d data
                                        // and paint attributes.
                                        b.Append("var SG" + SourceVarIndex + "=\"<path fill-rule=\\\"evenodd\\\" d=\\\"\";" + HED.E);
                                        b.Append("S" + SourceVarIndex + "+=\"<svg id=\\\"{id}\\\" viewBox=\\\"0 0 " + (100 + say + say) + " " + (100 + say + say) + "\\\" preserveAspectRatio=\\\"none\\\">" + HED.ER + "\";" + HED.E);

                                        // Gradient defs are written only when the group has a
                                        // gradient; each id adds D and the part index, for example
                                        // C0L1S2D3Gradient.
                                        if (sg.HasGradient)
                                        {
                                            b.Append("S" + SourceVarIndex + "+=\"<defs>");

                                            for (int p = 0; p < sg.Count; p++)
                                            {
                                                if (sg.IsClosed(p) == true && sg.FillType(p) == FillTypes.Gradient)
                                                {
                                                    // Unlike a single shape, these end points are not
                                                    // multiplied by r.
                                                    double MyRadian = 2 * Math.PI / 360 * (sg.GradientAngle(p) + 90);
                                                    int myX1 = 50 + ((int)(50 * Math.Cos(MyRadian)));
                                                    int myY1 = 50 + ((int)(50 * Math.Sin(MyRadian)));
                                                    int myX2 = 50 + ((int)(50 * Math.Cos(MyRadian + Math.PI)));
                                                    int myY2 = 50 + ((int)(50 * Math.Sin(MyRadian + Math.PI)));

                                                    b.Append("<linearGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "D" + p + "Gradient\\\" x1=\\\"" + myX2 + "%\\\" y1=\\\"" + myY2 + "%\\\" x2=\\\"" + myX1 + "%\\\" y2=\\\"" + myY1 + "%\\\" ><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(sg.Color(p)) + ";stop-opacity:" + Tools.ToMoney(sg.Color(p).A / 255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(sg.GradientColor(p)) + ";stop-opacity:" + Tools.ToMoney(sg.GradientColor(p).A / 255.0) + ";\\\"/></linearGradient>");
                                                }
                                                else if (sg.IsClosed(p) == true && sg.FillType(p) == FillTypes.Radial)
                                                {
                                                    int radius = (int)(Math.Ceiling(Math.Sqrt(50 * 50 * 2)));

                                                    b.Append("<radialGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "D" + p + "Gradient\\\" cx=\\\"50%\\\" cy=\\\"50%\\\" r=\\\"" + radius + "%\\\" fx=\\\"" + Tools.ToDoubleOrInt((double)sg.GradientCenterX(p) + 50) + "%\\\" fy=\\\"" + Tools.ToDoubleOrInt((double)sg.GradientCenterY(p) + 50) + "%\\\"><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(sg.Color(p)) + ";stop-opacity:" + Tools.ToMoney(sg.Color(p).A / 255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(sg.GradientColor(p)) + ";stop-opacity:" + Tools.ToMoney(sg.GradientColor(p).A / 255.0) + ";\\\"/></radialGradient>");
                                                }
                                            }

                                            b.Append("</defs>" + HED.ER + "\";" + HED.E);
                                        }

                                        // Each part becomes one path in the same svg, so parts
                                        // keep their own fill, stroke and dash settings.
                                        for (int p = 0; p < sg.Count; p++)
                                        {
                                            b.Append("S" + SourceVarIndex + "+=SG" + SourceVarIndex + "+\"" + sg.GetSVG(p, say, r) + "\\\"");

                                            if (sg.IsClosed(p) == true && sg.FillType(p) != FillTypes.None)
                                            {
                                                if (sg.FillType(p) == FillTypes.Gradient || sg.FillType(p) == FillTypes.Radial)
                                                {
                                                    b.Append(" fill=\\\"url(#" + ParentId + "C" + j + "L" + k + "S" + l + "D" + p + "Gradient)\\\"");
                                                }
                                                else
                                                {
                                                    b.Append(" fill=\\\"" + Tools.FromSolidColor(sg.Color(p)) + "\\\"");
                                                    b.Append(" fill-opacity=\\\"" + Tools.ToMoney(sg.Color(p).A / 255.0) + "\\\"");
                                                }
                                            }
                                            else
                                            {
                                                b.Append(" fill=\\\"none\\\"");
                                            }

                                            if (sg.BorderType(p) != BorderTypes.None)
                                            {
                                                b.Append(" stroke=\\\"" + Tools.FromSolidColor(sg.BorderColor(p)) + "\\\"");

                                                b.Append(" stroke-opacity=\\\"" + Tools.ToMoney(sg.BorderColor(p).A / 255.0) + "\\\"");

                                                double BorderWidth = sg.BorderWidth(p) * ScaleRatio / AveZoom;
                                                b.Append(" stroke-width=\\\"" + ToDoubleString(BorderWidth) + "\\\"");

                                                if (sg.BorderType(p) == BorderTypes.Dotted)
                                                {
                                                    b.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth) + " " + ToDoubleString(BorderWidth) + "\\\"");
                                                }
                                                if (sg.BorderType(p) == BorderTypes.Dashed)
                                                {
                                                    b.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth * 2) + " " + ToDoubleString(BorderWidth * 2) + "\\\"");
                                                }
                                            }
                                            else
                                            {
                                                b.Append(" stroke=\\\"none\\\"");
                                            }
                                            b.Append(" />" + HED.ER + "\";" + HED.E);
                                        }

                                        b.Append("S" + SourceVarIndex + "+=\"</svg>" + HED.ER + "\";" + HED.E);

                                        // The closing braces pair up as for a single shape: one
                                        // for the HasSVG else in non-HTML5 output, and one for the
                                        // outer block.
                                        if (HED.IsHTML5 == false)
                                        {
                                            b.Append("}else{" + HED.E);

                                            b.Append("S" + SourceVarIndex + "+=\"<img id=\\\"{id}\\\" alt=\\\"" + sg.Type + "\\\" />" + HED.ER + "\";" + HED.E);
                                            b.Append("}");
                                        }

                                        b.Append("}" + HED.E);

                                        b.Append("B+=S" + SourceVarIndex + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);

                                        MySourceIds.Add(li, "S" + SourceVarIndex);
                                    }
                                }
                                else if (!(li is SoundItem) && li.Type != LibraryItemTypes.Vector && li.Type != LibraryItemTypes.Circle)
                                {
                                    b.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\">" + Tools.HtmlEncode(li.Value.ToString()) + "</div>" + HED.ER + "\";" + HED.E);
                                }
                            }
                            
                        }
                        // Closes the layer span opened before the sprite loop under the same
                        // ChangeName test.
                        if (MyMovie.ChangeName == ISceneNames.Scene)
                        {
                            b.Append("B+=\"</span>" + HED.ER + "\";" + HED.E);
                        }

                    }

                }

                // Writes one hidden input per option group collected so far; its id matches the
                // GetElement lookup in the grouped option handlers, and its value is the checked
                // member's Content.
                if (OptionHidden.Count > 0)
                {
                    IDictionaryEnumerator IDE = OptionHidden.GetEnumerator();
                    while (IDE.MoveNext())
                    {
                        b.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + Tools.AttEncode(((string)IDE.Key)) + "Hidden\\\" name=\\\"" + Tools.AttEncode(((string)IDE.Key)) + "\\\" type=\\\"hidden\\\" value=\\\"" + Tools.AttEncode(((string)IDE.Value)) + "\\\" />" + HED.ER + "\";" + HED.E);
                    }
                }



                // Top-level scenes close their form, adding a hidden _Drarevex input holding
                // Tools.Version, and then close the scene div.
                if (ParentId == null)
                {
                    if (HasForm == true)
                    {
                        b.Append("B+=\"<input name=\\\"_Drarevex\\\" value=\\\"" + Tools.Version + "\\\" type=\\\"Hidden\\\" /></form>" + HED.ER + "\";" + HED.E);
                    }
                    b.Append("B+=\"</div>" + HED.ER + "\";" + HED.E);
                }
            }
            // The text returned is script only; B must already exist wherever the caller places
            // it.
            return b.ToString();
        }
    }
}
