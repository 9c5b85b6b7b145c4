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
            HCStringBuilder MyScript = new HCStringBuilder();
            Scene MyScene;
            ILibraryItem MyItem;
            Sprite MySprite;
            
            // Horizontal stretch factor for shape coordinates; it is reset to 1 before each shape
            // and replaced by the image detail's AveRatio when one exists for the item.
            double WidthRatio = 1;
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
                MyScene = MyMovie[j];

                // Only the top-level movie gets a wrapping div and form per scene; a nested
                // timeline's scenes sit inside the span written by the caller's Timeline branch.
                if (ParentId == null)
                {

                    // Emits a statement such as B+="<div id=\"C0\">"; the escaped quotes survive
                    // two levels of quoting, the C# literal and then the generated JavaScript
                    // string.
                    MyScript.Append("B+=\"<div id=\\\"C" + j + "\\\">" + HED.ER + "\";" + HED.E);

                    // A form is opened only when the scene holds input values, so scenes without
                    // fields produce no form element and no version input.
                    HasForm = MyScene.HasInputValues();
                    if (HasForm == true)
                    {
                        // The form's id and name match the scene's wrapper div index, for example
                        // M2 for the scene whose div is C2.
                        MyScript.Append("B+=\"<form id=\\\"M" + j + "\\\" name=\\\"M" + j + "\\\" >" + HED.ER + "\";" + HED.E);
                    }

                }
                
                // Layers are emitted from the highest index to zero, yet each id keeps the real
                // index k, so markup order and id numbering differ.
                for (int k = (MyScene.LayerCount - 1); k >= 0 ; k--)
                {
                    // A layer with no visible sprites is skipped entirely, including its span, so
                    // no id is produced for it.
                    if (MyScene[k].HasVisibleSprites())
                    {
                        // A span per layer is written only when the holder's ChangeName is Scene;
                        // the closing span after the sprite loop tests the same condition, so both
                        // tags stay paired.
                        if (MyMovie.ChangeName == ISceneNames.Scene)
                        {
                            MyScript.Append("B+=\"<span id=\\\"" + ParentId + "C" + j + "L" + k + "\\\" >" + HED.ER + "\";" + HED.E);
                        }

                        // Sprites are also walked from the highest index down; l becomes the S
                        // part of the id, for example C0L2S5 for sprite 5 on layer 2 of scene 0.
                        for (int l = (MyScene[k]).Count - 1; l >= 0 ; l--)
                        {

                            MySprite = MyScene[k][l];

                            // A sprite must be non-empty and name an item that exists in the
                            // library; otherwise nothing is emitted, which leaves gaps in the S
                            // numbering of the generated ids.
                            if (MySprite.Count > 0
                                && !string.IsNullOrEmpty(MySprite.ItemName) 
                                && MyMovie.Library.Contains(MySprite.ItemName))
                            {
                                MyItem = MyMovie.Library[MySprite.ItemName];
                                // Cleared for every sprite so a reuse found for an earlier sprite
                                // cannot suppress building the S variable for this one.
                                IsLibrarySource = false;
                                
                                // A Line becomes a CSS-styled div; when output is not HTML5, a
                                // runtime branch guarded by the IE test writes a VML shape
                                // instead.
                                if (MyItem.Type == LibraryItemTypes.Line)
                                {
                                    // In non-HTML5 output the statements are wrapped in
                                    // if(...){VML}else{div}, and the else brace opened here is
                                    // closed after the div statement.
                                    if (HED.IsHTML5 == false)
                                    {
                                        MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                        // The stroke weight is divided by the larger of the two
                                        // zoom values, so a line drawn at MaxZoomX 2 and MaxZoomY
                                        // 3 gets its border divided by 3; without image details
                                        // the ratio stays 1.
                                        double RoughRatio = 1;
                                        if (ImageDetails.ContainsKey(MySprite.ItemName))
                                        {
                                            ExporterImageDetails ImageDetail = ImageDetails[MySprite.ItemName];
                                            RoughRatio = Math.Max(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                        }

                                        // The VML path is a single horizontal segment from 0,0 to
                                        // 100,0 in a 100 by 0 coordinate box, so the element's CSS
                                        // size sets its length.
                                        MyScript.Append("B+=\"<v:shape id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" coordsize=\\\"100 0\\\" path=\\\"m 0,0 l 100,0 e\\\"");

                                        Line MyLine = (Line)MyItem;
                                        if (MyLine.BorderType != BorderTypes.None)
                                        {
                                            MyScript.Append(" strokecolor=\\\"" + Tools.FromColor(MyLine.BorderColor) + "\\\"");

                                            // Example: BorderWidth 4 with RoughRatio 2 gives
                                            // strokeweight 2.
                                            double BorderWidth = MyLine.BorderWidth * (1 / RoughRatio);
                                            MyScript.Append(" strokeweight=\\\"" + ToDoubleString(BorderWidth) + "\\\"");

                                        }
                                        MyScript.Append(">");

                                        // Dashed and Dotted map to VML dash styles, Solid adds no
                                        // stroke child, and None keeps the shape but makes its
                                        // stroke fully transparent.
                                        if (MyLine.BorderType == BorderTypes.Dashed)
                                            MyScript.Append("<v:stroke dashstyle=\\\"shortdash\\\" />");
                                        else if (MyLine.BorderType == BorderTypes.Dotted)
                                            MyScript.Append("<v:stroke dashstyle=\\\"shortdot\\\" />");
                                        else if (MyLine.BorderType == BorderTypes.None)
                                            MyScript.Append("<v:stroke opacity=\\\"0%\\\" />");

                                        MyScript.Append("</v:shape>" + HED.ER + "\";" + HED.E);

                                        MyScript.Append("}else{" + HED.E);
                                    }

                                    // The plain div carries only the line's repeat style class;
                                    // its look comes entirely from the style GetRepeatStyle names
                                    // for the item's Style key.
                                    MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "\\\"></div>" + HED.ER + "\";" + HED.E);

                                    if (HED.IsHTML5 == false)
                                    {
                                        MyScript.Append("}" + HED.E);
                                    }
                                }
                                else if (MyItem.Type == LibraryItemTypes.Text)
                                {

                                    Text MyText = (Text)MyItem;

                                    // Text marked ConvertToImage is written as an empty img, or
                                    // v:image in the IE branch, with no src attribute; the element
                                    // carries only its id.
                                    if (MyText.ConvertToImage)
                                    {
                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("if(IE>-1&&IE<9){" + HED.E);
                                            
                                            MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);

                                            MyScript.Append("}else{" + HED.E);
                                        }

                                        MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" />" + HED.ER + "\";" + HED.E);

                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("}" + HED.E);
                                        }
                                    }
                                    else
                                    {
                                        // NoWrap stays null when wrapping is allowed;
                                        // concatenating a null string adds nothing, so the td gets
                                        // no extra attribute.
                                        string NoWrap = null;
                                        if (MyText.AllowWrap == false)
                                        {
                                            NoWrap = " nowrap";
                                        }

                                        // Plain text goes in a one-cell table whose td carries the
                                        // style class; the value is HTML-encoded so markup
                                        // characters in the text show as text.
                                        MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "\\\"" + NoWrap + ">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.TextBox)
                                {

                                    // Scrolling text boxes use a div inside a div so the outer
                                    // element keeps the id and the inner one the style;
                                    // non-scrolling ones use the same table form as Text.
                                    TextBox MyTextBox = (TextBox)MyItem;

                                    string NoWrap = null;
                                    if (MyTextBox.AllowWrap == false)
                                    {
                                        NoWrap = " nowrap";
                                    }

                                    if (MyTextBox.Scroll == true)
                                    {
                                        MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" ><div class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style")+ "\\\""+NoWrap+">" + Tools.HtmlEncode((string)MyItem.Value) + "</div></div>" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {
                                        MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style")+ "\\\"" + NoWrap + ">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.InputText
                                    || MyItem.Type == LibraryItemTypes.InputTextCore
                                    || MyItem.Type == LibraryItemTypes.InputTextBase)
                                {

                                    // InputText, InputTextCore and InputTextBase all share this
                                    // branch and are treated as InputText.
                                    InputText MyInput = (InputText)MyItem;
                                    // Example: empty content with placeholder "Name" gives true;
                                    // any existing content, or an empty placeholder, gives false,
                                    // so content always wins over the placeholder.
                                    bool HasPlaceHolder = string.IsNullOrEmpty(MyInput.GetContent()) == true && string.IsNullOrEmpty(MyInput.PlaceHolder) == false;

                                    // The opening tag is left unclosed here; later statements keep
                                    // appending attributes to B, and the tag is closed only after
                                    // the value and handler attributes.
                                    if (MyInput.Multiline == true)
                                    {
                                        MyScript.Append("B+=\"<textarea id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "\\\" autocomplete=\\\"false\\\"" );
                                    }
                                    else
                                    {
                                        MyScript.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "\\\" autocomplete=\\\"false\\\"" );
                                    }
                                    
                                    // A MaxLength of -1 or lower writes no maxlength attribute,
                                    // leaving the field unlimited.
                                    if (MyInput.MaxLength > -1)
                                    {
                                        MyScript.Append(" maxlength=\\\"" + MyInput.MaxLength + "\\\"" );
                                    }

                                    if (MyInput.ReadOnly == true)
                                    {
                                        MyScript.Append(" readonly" );
                                    }
                                    // Password fields are marked only through the type attribute;
                                    // without it the element defaults to a text input.
                                    if (MyInput.Password == true)
                                    {
                                        MyScript.Append(" type=\\\"Password\\\"" );
                                    }

                                    if (HasPlaceHolder == true)
                                    {
                                        MyScript.Append(" placeholder=\\\"" + Tools.AttEncode(MyInput.PlaceHolder) + "\\\"" );
                                    }

                                    // Hover class swaps are skipped while the field holds focus,
                                    // so the focus style set by onfocus is not overwritten by
                                    // moving the mouse.
                                    if (MyInput.UseMouseOver == true)
                                    {
                                        MyScript.Append(" onmouseover=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';}\\\"" );
                                        MyScript.Append(" onmouseout=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "';}\\\"" );
                                    }

                                    // Key code 13 is Enter; returning false stops its default
                                    // action after the item's key-press script has run.
                                    if (string.IsNullOrEmpty((string)MyInput.OnKeyPress) == false)
                                    {
                                        MyScript.Append(" onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(MySprite.ItemName+"_OnKeyPress", MyInput.OnKeyPress) + "if(Key==13){return false;}\\\"" );
                                    }

                                    // Closes the current B+= string; the attributes that follow go
                                    // into separate statements so some can sit inside a runtime
                                    // if.
                                    MyScript.Append("\";" + HED.E);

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
                                        if (MyInput.Password == false && MyInput.Multiline == false)
                                        {
                                            MyScript.Append("if(!" + GetVariableName("HasPlaceHolders") + "){" + HED.E);
                                            if (MyInput.Multiline == true)
                                            {
                                                HtmlValue = MyInput.PlaceHolder;
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\" value=\\\"" + Tools.AttEncode(MyInput.PlaceHolder) + "\\\"\";" + HED.E);
                                            }
                                            // alt keeps the placeholder text so the focus and blur
                                            // handlers can compare the current value with it and
                                            // restore it when the field is left empty.
                                            MyScript.Append("B+=\" alt=\\\"" + Tools.AttEncode(MyInput.PlaceHolder) + "\\\"\";" + HED.E);

                                            // With UseFocus the handlers also switch the class
                                            // between FocusStyle and Style and track CurrentFocus;
                                            // without it onfocus only clears the placeholder text.
                                            if (MyInput.UseFocus == true)
                                            {
                                                MyScript.Append("B+=\" onfocus=\\\"if(this.value==this.alt){this.value='';}CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"FocusStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnFocus", MyInput.OnFocus) + "\\\"\";" + HED.E);
                                                MyScript.Append("B+=\" onblur=\\\"if(this.value==''){this.value=this.alt;}if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MyInput.OnBlur) + "\\\"\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\" onfocus=\\\"if(this.value==this.alt){this.value='';}\\\"\";" + HED.E);
                                                MyScript.Append("B+=\" onblur=\\\"if(this.value==''){this.value=this.alt;}if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MyInput.OnBlur) + "\\\"\";" + HED.E);
                                            }
                                            // The else half of the HasPlaceHolders test is written
                                            // only with UseFocus; without UseFocus the closing
                                            // brace below ends the if alone, and a browser with
                                            // native placeholders gets no handlers.
                                            if (MyInput.UseFocus == true)
                                            {
                                                MyScript.Append("}else{" + HED.E);

                                                MyScript.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "FocusStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnFocus", MyInput.OnFocus) + "\\\"\";" + HED.E);
                                                MyScript.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MyInput.OnBlur) + "\\\"\";" + HED.E);
                                            }
                                            MyScript.Append("}" + HED.E);

                                        }
                                        else if (MyInput.UseFocus == true)
                                        {
                                            MyScript.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"FocusStyle") + "';" + GetButtonFunction(MySprite.ItemName+"_OnFocus", MyInput.OnFocus) + "\\\"\";" + HED.E);
                                            MyScript.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MyInput.OnBlur) + "\\\"\";" + HED.E);
                                        }

                                    }
                                    else
                                    {
                                        // Without a placeholder, a multiline field takes its
                                        // content as the textarea body, while a single-line field
                                        // takes MyItem.Value in its value attribute.
                                        if (MyInput.Multiline == true)
                                        {
                                            HtmlValue = MyInput.GetContent();
                                        }
                                        else
                                        {
                                            MyScript.Append("B+=\" value=\\\"" + Tools.AttEncode((string)MyItem.Value) + "\\\"\";" + HED.E);
                                        }

                                        if (MyInput.UseFocus == true)
                                        {
                                            MyScript.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "FocusStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnFocus", MyInput.OnFocus) + "\\\"\";" + HED.E);
                                            MyScript.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MyInput.OnBlur) + "\\\"\";" + HED.E);
                                        }
                                    }
                                    
                                    // The textarea body is added last; a null HtmlValue becomes an
                                    // empty string and CRLF pairs become LF, so "a\r\nb" is
                                    // written as "a\nb".
                                    if (MyInput.Multiline == true)
                                    {
                                        if (HtmlValue == null) 
                                        {
                                            HtmlValue = "";
                                        }
                                        MyScript.Append("B+=\" >" + Tools.AttEncode(HtmlValue.Replace("\r\n", "\n")) + "</textarea>" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {
                                        // Single-line inputs close with a self-closing tag, which
                                        // ends the element opened at the start of this branch.
                                        MyScript.Append("B+=\" />" + HED.ER + "\";" + HED.E);
                                    }
                                    
                                }
                                else if (MyItem.Type == LibraryItemTypes.InputSelect)
                                {
                                    
                                    // A select is built like the text input: the opening tag
                                    // collects attributes across several statements and is closed
                                    // only after the focus handlers.
                                    InputSelect MySelect = (InputSelect)MyItem;

                                    MyScript.Append("B+=\"<select id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" autocomplete=\\\"false\\\"" );
                                    
                                    if (MySelect.UseMouseOver == true)
                                    {
                                        MyScript.Append(" onmouseover=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';}\\\"" );
                                        MyScript.Append(" onmouseout=\\\"if(CurrentFocus!=this){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "';}\\\"" );
                                    }

                                    if (string.IsNullOrEmpty((string)MySelect.OnKeyPress) == false)
                                    {
                                        MyScript.Append(" onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(MySprite.ItemName + "_OnKeyPress", MySelect.OnKeyPress) + "if(Key==13){return false;}\\\"" );
                                    }

                                    MyScript.Append("\";" + HED.E);

                                    if (MySelect.UseFocus == true)
                                    {
                                        MyScript.Append("B+=\" onfocus=\\\"" + ParentId + "CurrentFocus=this;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "FocusStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnFocus", MySelect.OnFocus) + "\\\"\";" + HED.E);
                                        MyScript.Append("B+=\" onblur=\\\"if(CurrentFocus==this){CurrentFocus=null;}this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MySelect.OnBlur) + "\\\"\";" + HED.E);
                                    }
                                    
                                    // Closes the select's start tag once all attributes have been
                                    // appended.
                                    MyScript.Append("B+=\" >" + HED.ER + "\";" + HED.E);

                                    // All options go into one B+= string; an option gets selected
                                    // and id attributes only when set, and its text is
                                    // HTML-encoded.
                                    MyScript.Append("B+=\"");
                                    for (int s1 = 0; s1 < MySelect.OptionList.Count; s1++)
                                    {
                                        MyScript.Append("<option");

                                        if (MySelect.OptionList[s1].OptionSelected)
                                        {
                                            MyScript.Append(" selected=\\\"selected\\\"");
                                        }

                                        if (string.IsNullOrEmpty(MySelect.OptionList[s1].OptionId) == false)
                                        {
                                            MyScript.Append(" id=\\\"" + Tools.AttEncode(MySelect.OptionList[s1].OptionId) + "\\\"");
                                        }

                                        MyScript.Append(">" + Tools.HtmlEncode(MySelect.OptionList[s1].OptionText) + "</option>");

                                    }
                                    // Ends the single option string started before the loop; with
                                    // an empty OptionList this writes an empty string.
                                    MyScript.Append(HED.ER + "\";" + HED.E);

                                    MyScript.Append("B+=\"</select>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem.Type == LibraryItemTypes.Hidden)
                                {

                                    // A Hidden item becomes a hidden input whose name comes from
                                    // the sprite's ScriptId so it is posted with the scene's form.
                                    MyScript.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\" value=\\\"" + Tools.HtmlEncode((string)MyItem.Value) + "\\\" type=\\\"Hidden\\\" />" + HED.ER + "\";" + HED.E);

                                }
                                else if (MyItem.Type == LibraryItemTypes.Video)
                                {
                                    // A Video becomes an HTML5 video element with one source per
                                    // given URL, optionally wrapped in a runtime HasVideo test
                                    // whose else branch writes a plug-in object with a link
                                    // fallback.
                                    Video MyVideo = (Video)MyItem;

                                    string ExtraOnEnded = null;

                                    // A poster is set up only when the preview image exists in the
                                    // library; otherwise the Poster variable is not assigned here
                                    // and no poster attribute is written.
                                    if (string.IsNullOrEmpty(MyVideo.PreviewImage) == false)
                                    {
                                        // In Firefox, on iPhone and on iPad the poster is the
                                        // plain preview image; everywhere else it is the image
                                        // saved under the item name plus _Play.
                                        string BrowserCheck="if(Firefox>-1||navigator.userAgent.indexOf('iPhone')>-1||navigator.userAgent.indexOf('iPad')>-1)";

                                        if (MyMovie.Library.Contains(MyVideo.PreviewImage))
                                        {
                                            // Embedded videos point the poster at variables named
                                            // by GetBase64VariableName; others point at exported
                                            // files prefixed with MF and Video_.
                                            if (MyVideo.Embed == true)
                                            {

                                                MyScript.Append(GetVariableName("Poster") + "=" + GetBase64VariableName(MySprite.ItemName+"_Play")+";" +  BrowserCheck + "{" + GetVariableName("Poster") + "=" + GetBase64VariableName(MySprite.ItemName) + ";}" + HED.E);

                                            }
                                            else
                                            {

                                                MyScript.Append(GetVariableName("Poster") + "=MF+\"Video_" + GetImageFilename(MySprite.ItemName + "_Play", ImageExport.MultiMediaPng) + "\";" + BrowserCheck + "{" + GetVariableName("Poster") + "=MF+\"Video_" + GetImageFilename(MySprite.ItemName, ImageExport.MultiMediaPng) + "\";};" + HED.E);

                                            }

                                            // When a preview image exists, onended on browsers
                                            // other than iPhone, iPad and Android turns autoplay
                                            // off and assigns src again, taken from the element or
                                            // from its first source child that has a src.
                                            ExtraOnEnded = "if(navigator.userAgent.indexOf('iPhone')==-1&&navigator.userAgent.indexOf('iPad')==-1&&navigator.userAgent.indexOf('Android')==-1){this.autoplay=false;var Url=this.src;if((Url==''||Url==null)){var N=this.firstChild;while(N){if(N.src){Url=N.src;break;}N=N.nextSibling;}}if(Url){this.src=Url;}}";
                                        }

                                    }

                                    // The HasVideo wrapper and the plug-in fallback are written
                                    // when an MP4 URL exists or when neither WebM nor Ogg does; a
                                    // video with only WebM or Ogg sources gets the video element
                                    // alone.
                                    if (HasMp4Url == true || (HasWebMUrl == false && HasOggUrl == false))
                                    {
                                        MyScript.Append("if(HasVideo){" + HED.E);
                                    }
                                    MyScript.Append("B+=\"<video id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"");

                                    // Clicking the video toggles play and pause once its duration
                                    // is known. Firefox, Chrome and Safari are joined into the
                                    // markup as values at build time, so the test is fixed when B
                                    // is built; in Chrome and Safari clicks within 30 pixels of
                                    // the bottom edge are ignored.
                                    MyScript.Append(" onmouseup=\\\"if(\"+Firefox+\"==-1){if(\"+Chrome+\">-1||\"+Safari+\">-1){var m=" + GetFunctionName("GetMouse") + "(event);if(m.Y>this.offsetHeight-30){return;}}if(this.paused){if(this.duration>0){this.play();}}else{this.pause();}return false;}\\\"");

                                    if (MyVideo.AutoPlay == true)
                                    {
                                        MyScript.Append(" autoplay=\\\"true\\\"");
                                    }
                                    // The poster attribute reads the Poster variable at build
                                    // time, so Poster must already be assigned above in the same
                                    // generated script.
                                    if (string.IsNullOrEmpty(MyVideo.PreviewImage) == false && MyMovie.Library.Contains(MyVideo.PreviewImage))
                                    {
                                        MyScript.Append(" poster=\\\"\"+" + GetVariableName("Poster") + "+\"\\\"");
                                    }
                                    // Loop takes priority: a looping video gets no onended at all,
                                    // so both OnEnd and ExtraOnEnded are dropped for it.
                                    if (MyVideo.Loop == true)
                                    {
                                        MyScript.Append(" loop=\\\"true\\\"");
                                    }
                                    else if (string.IsNullOrEmpty((string)MyVideo.OnEnd) == false)
                                    {
                                        MyScript.Append(" onended=\\\"" + ExtraOnEnded + GetButtonFunction(MySprite.ItemName + "_OnEnd", MyVideo.OnEnd) + "\\\"");
                                    }
                                    else
                                    {
                                        // With neither looping nor OnEnd, onended still carries
                                        // ExtraOnEnded; when that is null the attribute is
                                        // written empty.
                                        MyScript.Append(" onended=\\\"" + ExtraOnEnded + "\\\"");
                                    }
                                    if (MyVideo.ShowControls == true)
                                    {
                                        MyScript.Append(" controls=\\\"true\\\"");
                                    }
                                    if (MyVideo.DisableMenu == true)
                                    {
                                        MyScript.Append(" oncontextmenu=\\\"return false;\\\" ");
                                    }
                                    MyScript.Append(" preload=\\\"auto\\\" ");
                                    MyScript.Append(">" + HED.ER + "\";" + HED.E);


                                    // Sources are written in the order MP4, WebM, Ogg, and only
                                    // for URLs that are set; the browser plays the first type it
                                    // supports.
                                    if (string.IsNullOrEmpty(MyVideo.MP4Url) == false)
                                    {
                                        MyScript.Append("B+=\"<source src=\\\"" + Tools.AttEncode(MyVideo.MP4Url) + "\\\" type=\\\"video/mp4\\\" />" + HED.ER + "\";" + HED.E);
                                    }
                                    if (string.IsNullOrEmpty(MyVideo.WebMUrl) == false)
                                    {
                                        MyScript.Append("B+=\"<source src=\\\"" + Tools.AttEncode(MyVideo.WebMUrl) + "\\\" type=\\\"video/webm\\\" />" + HED.ER + "\";" + HED.E);
                                    }
                                    if (string.IsNullOrEmpty(MyVideo.OggUrl) == false)
                                    {
                                        MyScript.Append("B+=\"<source src=\\\"" + Tools.AttEncode(MyVideo.OggUrl) + "\\\" type=\\\"video/ogg\\\" />" + HED.ER + "\";" + HED.E);
                                    }

                                    MyScript.Append("B+=\"</video>" + HED.ER + "\";" + HED.E);
                                    
                                    // Inside the HasVideo else branch the object start tag depends
                                    // on the IE test: a classid form for IE and a type and data
                                    // form for others, both left open for the shared remainder.
                                    if (HasMp4Url == true || (HasWebMUrl == false && HasOggUrl == false))
                                    {
                                        MyScript.Append("}else{" + HED.E);
                                        MyScript.Append("if(IE>-1){" + HED.E);
                                        MyScript.Append("B+=\"<object classid=\\\"clsid:d27cdb6e-ae6d-11cf-96b8-444553540000\\\"" + HED.ER + "\";" + HED.E);
                                        MyScript.Append("}else{" + HED.E);
                                        MyScript.Append("B+=\"<object type=\\\"application/x-shockwave-flash\\\" data=\\\"\"+MF+\"AV.swf\\\"" + HED.ER + "\";" + HED.E);
                                        MyScript.Append("}" + HED.E);

                                        // Backslashes are doubled because the URL ends up inside a
                                        // JavaScript string literal; a null URL stays null and
                                        // adds nothing to the FlashVars text.
                                        string Mp4Url = MyVideo.MP4Url;
                                        if (Mp4Url != null)
                                        {
                                            Mp4Url = Mp4Url.Replace("\\", "\\\\");
                                        }
                                        // FlashVars is a query string, for example
                                        // DetailsId=C0L2S5&MP4Url=...&Loop=false&AutoPlay=true&ShowControls=false;
                                        // the bool values are lowered from True and False, and the
                                        // preview file and escaped page location are joined in at
                                        // run time.
                                        string Mp4Script = "DetailsId=" + ParentId + "C" + j + "L" + k + "S" + l + "&MP4Url=" + Mp4Url + "&PreviewImage=\"+MF+\"Video_" + GetImageFilename(MySprite.ItemName, ImageExport.MultiMediaPng) + "&Loop=" + Tools.StringToLower(MyVideo.Loop.ToString()) + "&AutoPlay=" + Tools.StringToLower(MyVideo.AutoPlay.ToString()) + "&ShowControls=" + Tools.StringToLower(MyVideo.ShowControls.ToString()) + "&BaseUrl=\"+escape(document.location)+\"";

                                        // OnEnded passes the end handler's name rather than a
                                        // call: the "();" that GetButtonFunction produces is
                                        // removed from its text.
                                        if (MyVideo.Loop == false && string.IsNullOrEmpty((string)MyVideo.OnEnd) == false)
                                        {
                                            Mp4Script += "&OnEnded=" + GetButtonFunction(MySprite.ItemName + "_OnEnd", MyVideo.OnEnd).Replace("();", "");
                                        }

                                        MyScript.Append("B+=\" id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><param name=\\\"movie\\\" value=\\\"\"+MF+\"AV.swf\\\" /><param name=\\\"wmode\\\" value=\\\"transparent\\\" /><param name=\\\"quality\\\" value=\\\"high\\\" /><param name=\\\"allowScriptAccess\\\" value=\\\"always\\\" /><param name=\\\"FlashVars\\\" value=\\\"" + Mp4Script + "\\\" />" + HED.ER + "\";" + HED.E);

                                        // The object's inner link is shown when the plug-in cannot
                                        // load. With an OnEnd script it runs that script through a
                                        // javascript: URL; otherwise it links straight to the MP4
                                        // file, using the preview image when one exists and the
                                        // item name with an arrow when not.
                                        if (MyVideo.Loop == false && string.IsNullOrEmpty((string)MyVideo.OnEnd) == false)
                                        {
                                            if (string.IsNullOrEmpty(MyVideo.PreviewImage) == false && MyMovie.Library.Contains(MyVideo.PreviewImage))
                                            {
                                                MyScript.Append("B+=\"<a href=\\\"javascript:" + GetButtonFunction(MySprite.ItemName + "_OnEndUrl", MyVideo.OnEnd) + "\\\" ><img src=\\\"\"+MF+\"Video_" + GetImageFilename(MySprite.ItemName, ImageExport.MultiMediaPng) + "\\\" style=\\\"display:block;\\\" alt=\\\"" + Tools.HtmlEncode(MyMovie.Library.GetName(MyVideo)) + "\\\" />test</a>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<a href=\\\"javascript:" + GetButtonFunction(MySprite.ItemName + "_OnEndUrl", MyVideo.OnEnd) + "\\\" >" + Tools.HtmlEncode(MyMovie.Library.GetName(MyVideo)) + " ►</a>" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(MyVideo.PreviewImage) == false && MyMovie.Library.Contains(MyVideo.PreviewImage))
                                            {
                                                MyScript.Append("B+=\"<a href=\\\"" + Tools.AttEncode(MyVideo.MP4Url) + "\\\" ><img src=\\\"\"+MF+\"Video_" + GetImageFilename(MySprite.ItemName, ImageExport.MultiMediaPng) + "\\\" style=\\\"display:block;\\\" alt=\\\"" + Tools.HtmlEncode(MyMovie.Library.GetName(MyVideo)) + "\\\" />test</a>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<a href=\\\"" + Tools.AttEncode(MyVideo.MP4Url) + "\\\" >" + Tools.HtmlEncode(MyMovie.Library.GetName(MyVideo)) + " ►</a>" + HED.ER + "\";" + HED.E);
                                            }
                                        }

                                        // Closes the object and then the HasVideo else brace,
                                        // matching the if opened before the video element.
                                        MyScript.Append("B+=\"</object>" + HED.ER + "\";" + HED.E);
                                        MyScript.Append("}" + HED.E);
                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.Link)
                                {

                                    // A Link is an anchor inside a one-cell table: the td takes
                                    // the TableStyle class, the anchor the Style class, and the
                                    // tooltip becomes the table's title.
                                    Link MyLink = (Link)MyItem;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(MyLink.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(MyLink.Tooltip) + "\\\"";
                                    }

                                    MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"" + TitleValue + "><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "TableStyle") + "\\\"><a onclick=\\\"" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyLink.OnClick, true) + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "\\\">" + Tools.HtmlEncode((string)MyItem.Value) + "</a></td></tr></table>" + HED.ER + "\";" + HED.E);
                                    
                                }
                                else if (MyItem.Type == LibraryItemTypes.NonColorImage)
                                {

                                    // NonColorImage and NoColorImage write identical markup: an
                                    // img with id and style class, plus a v:image alternative when
                                    // output is not HTML5.
                                    if (HED.IsHTML5 == false)
                                    {
                                        MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                        MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);

                                        MyScript.Append("}else{" + HED.E);
                                    }

                                    MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" />" + HED.ER + "\";" + HED.E);

                                    if (HED.IsHTML5 == false)
                                    {
                                        MyScript.Append("}" + HED.E);
                                    }
                                }
                                else if (MyItem.Type == LibraryItemTypes.NoColorImage)
                                {

                                    if (HED.IsHTML5 == false)
                                    {
                                        MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                        MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);

                                        MyScript.Append("}else{" + HED.E);
                                    }

                                    MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" />" + HED.ER + "\";" + HED.E);

                                    if (HED.IsHTML5 == false)
                                    {
                                        MyScript.Append("}" + HED.E);
                                    }
                                }
                                else if (MyItem.Type == LibraryItemTypes.Button) //button
                                {
                                    // A Button is drawn either as a styled table cell when its
                                    // fill is Color or as an image whose src changes with mouse
                                    // state.
                                    Button MyButton = (Button)MyItem;
                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(MyButton.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(MyButton.Tooltip) + "\\\"";
                                    }


                                    // With UseRelease, OnClick runs on press and OnRelease on
                                    // release; without it OnClick runs on release and ExtraClick
                                    // stays null, so the press handler only changes the look.
                                    string ExtraClick = null;
                                    string ExtraUp = null;
                                    if (MyButton.UseRelease)
                                    {
                                        ExtraClick = GetButtonFunction(MySprite.ItemName + "_OnClick", MyButton.OnClick, true);
                                        ExtraUp = GetButtonFunction(MySprite.ItemName + "_OnRelease", MyButton.OnRelease, true, MyButton.UseMouseOver);
                                    }
                                    else
                                    {
                                        ExtraUp = GetButtonFunction(MySprite.ItemName + "_OnClick", MyButton.OnClick, true, MyButton.UseMouseOver);
                                    }

                                    // The press and release attribute names come from the runtime
                                    // MouseDown and MouseUp variables, joined in while B is built,
                                    // and the value of MouseOver is placed at the start of the
                                    // press handler.
                                    if (MyButton.FillType == ButtonFillTypes.Color)
                                    {
                                        if (MyButton.UseMouseOver == true)
                                        {
                                            // Class flow with hover: press sets PressStyle,
                                            // release and mouse-over set OverStyle, mouse-out
                                            // restores Style, and OnOver and OnOut run with the
                                            // hover changes.
                                            MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "PressStyle") + "';" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';" + ExtraUp + "\\\" onmouseover=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyButton.OnOver) + "\\\" onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyButton.OnOut) + "\\\">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            // Without hover, release goes back to Style rather
                                            // than OverStyle, and mouse-out only resets the class,
                                            // which cancels the pressed look if the pointer leaves
                                            // while down.
                                            MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "PressStyle") + "';" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + ExtraUp + "\\\" onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';\\\">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                        }
                                    }
                                    else
                                    {

                                        // Each starts as the JavaScript literal '' so a missing
                                        // image still yields a valid src expression; as used
                                        // below, NormalSrc holds the normal image,
                                        // PressSrc the pressed one and OverSrc the
                                        // hover one.
                                        string NormalSrc = "''";
                                        string OverSrc = "''";
                                        string PressSrc = "''";

                                        // For fills other than Image, the button's three state
                                        // images come from GetRepeatButtonImage and carry the
                                        // Button_, ButtonPress_ and ButtonOver_ prefixes.
                                        if (MyButton.FillType != ButtonFillTypes.Image)
                                        {

                                            string ButtonImage = GetRepeatButtonImage(RepeatButtons, MySprite.ItemName);

                                            // Embedded images are referenced by variable name;
                                            // exported ones become expressions such as
                                            // MF+'Button_name.png', where the name comes from
                                            // GetImageFilename and FindExport.
                                            if (MyButton.Embed == true)
                                            {
                                                NormalSrc = "Button_" + GetBase64VariableName(ButtonImage);
                                                PressSrc = "ButtonPress_" + GetBase64VariableName(ButtonImage);
                                                OverSrc = "ButtonOver_" + GetBase64VariableName(ButtonImage);
                                            }
                                            else
                                            {
                                                NormalSrc = "MF+'Button_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                PressSrc = "MF+'ButtonPress_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                OverSrc = "MF+'ButtonOver_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            }
                                        }
                                        else
                                        {
                                            // For Image fills each state uses the item's own
                                            // library image; a state whose image is empty or
                                            // absent from the library keeps ''.
                                            if (CanEmbedImage(MyMovie, MyButton.Image))
                                            {
                                                if (string.IsNullOrEmpty(MyButton.Image) == false && MyMovie.Library.Contains(MyButton.Image))
                                                {
                                                    NormalSrc = (GetBase64VariableName(MyButton.Image));
                                                }
                                            }
                                            else 
                                            {
                                                if (string.IsNullOrEmpty(MyButton.Image) == false && MyMovie.Library.Contains(MyButton.Image))
                                                {
                                                    NormalSrc = "MF+'" + GetImageFilename(MyButton.Image, FindExport(MyMovie,MyButton.Image)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, MyButton.PressImage))
                                            {
                                                if (string.IsNullOrEmpty(MyButton.PressImage) == false && MyMovie.Library.Contains(MyButton.PressImage))
                                                {
                                                    PressSrc = (GetBase64VariableName(MyButton.PressImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(MyButton.PressImage) == false && MyMovie.Library.Contains(MyButton.PressImage))
                                                {
                                                    PressSrc = "MF+'" + GetImageFilename(MyButton.PressImage, FindExport(MyMovie,MyButton.PressImage)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, MyButton.OverImage))
                                            {
                                                if (string.IsNullOrEmpty(MyButton.OverImage) == false && MyMovie.Library.Contains(MyButton.OverImage))
                                                {
                                                    OverSrc = (GetBase64VariableName(MyButton.OverImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(MyButton.OverImage) == false && MyMovie.Library.Contains(MyButton.OverImage))
                                                {
                                                    OverSrc = "MF+'" + GetImageFilename(MyButton.OverImage, FindExport(MyMovie,MyButton.OverImage)) + "'";
                                                }
                                            }

                                        }


                                        // Non-HTML5 output repeats the button as a v:image inside
                                        // the IE branch; both forms share the same handler logic.
                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("if(IE>-1&&IE<9){" + HED.E);


                                            // With hover: press shows the pressed image, release
                                            // and mouse-over show the hover image, mouse-out
                                            // restores the normal image.
                                            if (MyButton.UseMouseOver == true)
                                            {
                                                MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.src=" + Tools.AttEncode(PressSrc) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(OverSrc) + ";" + ExtraUp + "\\\" onmouseover=\\\"this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyButton.OnOver) + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(NormalSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyButton.OnOut) + "\\\" ></v:image>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                // Without hover, release and mouse-out both restore
                                                // the normal image.
                                                MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"this.src=" + Tools.AttEncode(PressSrc) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(NormalSrc) + ";" + ExtraUp + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(NormalSrc) + ";\\\" ></v:image>" + HED.ER + "\";" + HED.E);
                                            }

                                            MyScript.Append("}else{" + HED.E);

                                        }

                                        if (MyButton.UseMouseOver == true)
                                        {
                                            MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.src=" + Tools.AttEncode(PressSrc) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(OverSrc) + ";" + ExtraUp + "\\\" onmouseover=\\\"this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyButton.OnOver) + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(NormalSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyButton.OnOut) + "\\\" />" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"this.src=" + Tools.AttEncode(PressSrc) + ";" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"this.src=" + Tools.AttEncode(NormalSrc) + ";" + ExtraUp + "\\\" onmouseout=\\\"this.src=" + Tools.AttEncode(NormalSrc) + ";\\\" />" + HED.ER + "\";" + HED.E);
                                        }

                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("}" + HED.E);
                                        }

                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.ToggleButton)
                                {
                                    // A ToggleButton is read as a Button; its on state lives in a
                                    // page variable named C, scene, L, layer, S, sprite plus
                                    // Toggle, which does not include ParentId.
                                    Button MyToggle = (Button)MyItem;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(MyToggle.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(MyToggle.Tooltip) + "\\\"";
                                    }

                                    if (MyToggle.FillType == ButtonFillTypes.Color)
                                    {
                                        // With UseRelease a second release turns the toggle off,
                                        // restores the class and runs OnRelease; the first release
                                        // turns it on and runs OnClick.
                                        if (MyToggle.UseRelease)
                                        {
                                            // While not toggled, mouse-out restores Style and then
                                            // runs OnRelease when the RunRelease variable is true,
                                            // or OnOut when it is not.
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';if(" + GetVariableName("RunRelease") + "){" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true) + "}else{" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyToggle.OnOut) + "}}\\\"";
                                            if (MyToggle.UseMouseOver == true)
                                            {
                                                MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyToggle.OnOver) + "}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true) + "}\\\" onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            // Without UseRelease the release handler only ever
                                            // sets the toggle on; nothing here turns it off, and
                                            // mouse-out runs OnOut only while RunRelease is false.
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';if(!" + GetVariableName("RunRelease") + "){" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyToggle.OnOut) + "}}\\\"";
                                            if (MyToggle.UseMouseOver == true)
                                            {
                                                MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "OverStyle") + "';" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyToggle.OnOver) + "}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<table id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><tr><td class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "PressStyle") + "';}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true) + "}\\\" onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "';}\\\" " + ExtraOut + ">" + Tools.HtmlEncode((string)MyItem.Value) + "</td></tr></table>" + HED.ER + "\";" + HED.E);
                                            }

                                        }
                                    }
                                    else
                                    {

                                        // Image toggles pick their three state images exactly as
                                        // plain image buttons do, with the same defaults of ''.
                                        string NormalSrc = "''";
                                        string OverSrc = "''";
                                        string PressSrc = "''";

                                        if (MyToggle.FillType != ButtonFillTypes.Image)
                                        {

                                            string ButtonImage = GetRepeatButtonImage(RepeatButtons, MySprite.ItemName);

                                            if (MyToggle.Embed == true)
                                            {
                                                NormalSrc = "Button_" + GetBase64VariableName(ButtonImage);
                                                PressSrc = "ButtonPress_" + GetBase64VariableName(ButtonImage);
                                                OverSrc = "ButtonOver_" + GetBase64VariableName(ButtonImage);
                                            }
                                            else
                                            {
                                                NormalSrc = "MF+'Button_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                PressSrc = "MF+'ButtonPress_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                                OverSrc = "MF+'ButtonOver_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            }
                                        }
                                        else
                                        {
                                            if (CanEmbedImage(MyMovie, MyToggle.Image))
                                            {
                                                if (string.IsNullOrEmpty(MyToggle.Image) == false && MyMovie.Library.Contains(MyToggle.Image))
                                                {
                                                    NormalSrc = (GetBase64VariableName(MyToggle.Image));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(MyToggle.Image) == false && MyMovie.Library.Contains(MyToggle.Image))
                                                {
                                                    NormalSrc = "MF+'" + GetImageFilename(MyToggle.Image, FindExport(MyMovie,MyToggle.Image)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, MyToggle.PressImage))
                                            {
                                                if (string.IsNullOrEmpty(MyToggle.PressImage) == false && MyMovie.Library.Contains(MyToggle.PressImage))
                                                {
                                                    PressSrc = (GetBase64VariableName(MyToggle.PressImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(MyToggle.PressImage) == false && MyMovie.Library.Contains(MyToggle.PressImage))
                                                {
                                                    PressSrc = "MF+'" + GetImageFilename(MyToggle.PressImage, FindExport(MyMovie,MyToggle.PressImage)) + "'";
                                                }
                                            }
                                            if (CanEmbedImage(MyMovie, MyToggle.OverImage))
                                            {
                                                if (string.IsNullOrEmpty(MyToggle.OverImage) == false && MyMovie.Library.Contains(MyToggle.OverImage))
                                                {
                                                    OverSrc = (GetBase64VariableName(MyToggle.OverImage));
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(MyToggle.OverImage) == false && MyMovie.Library.Contains(MyToggle.OverImage))
                                                {
                                                    OverSrc = "MF+'" + GetImageFilename(MyToggle.OverImage, FindExport(MyMovie,MyToggle.OverImage)) + "'";
                                                }
                                            }

                                        }

                                        // The VML branch writes the same four toggle variants as
                                        // the img branch below, minus the StopBubble return in the
                                        // press handler.
                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                            if (MyToggle.UseRelease)
                                            {
                                                // Mouse-out restores the normal image only while the
                                                // toggle is off, so a toggled-on button keeps its
                                                // pressed image after the pointer leaves.
                                                string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(NormalSrc) + ";if(" + GetVariableName("RunRelease") + "){" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true) + "}else{" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyToggle.OnOut) + "}}\\\"";
                                                if (MyToggle.UseMouseOver == true)
                                                {
                                                    MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyToggle.OnOver) + "}\\\" " + ExtraOut + "></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                                else
                                                {
                                                    MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(NormalSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true) + "}\\\" " + ExtraOut + " ></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                            }
                                            else
                                            {
                                                string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(NormalSrc) + ";if(!" + GetVariableName("RunRelease") + "){" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyToggle.OnOut) + "}}\\\"";
                                                if (MyToggle.UseMouseOver == true)
                                                {
                                                    MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyToggle.OnOver) + "}\\\" " + ExtraOut + "></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                                else
                                                {
                                                    MyScript.Append("B+=\"<v:image id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true) + "}\\\" " + ExtraOut + "></v:image>" + HED.ER + "\";" + HED.E);
                                                }
                                            }

                                            MyScript.Append("}else{" + HED.E);
                                        }

                                        // The img variants return StopBubble(event) from the press
                                        // handler, so the press event ends there.
                                        if (MyToggle.UseRelease)
                                        {
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(NormalSrc) + ";if(" + GetVariableName("RunRelease") + "){" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true) + "}else{" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyToggle.OnOut) + "}}\\\"";
                                            if (MyToggle.UseMouseOver == true)
                                            {
                                                MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyToggle.OnOver) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true) + "}else{C" + j + "L" + k + "S" + l + "Toggle=false;this.src=" + Tools.AttEncode(NormalSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnRelease", MyToggle.OnRelease, true) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            string ExtraOut = "onmouseout=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(NormalSrc) + ";if(!" + GetVariableName("RunRelease") + "){" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyToggle.OnOut) + "}}\\\"";
                                            if (MyToggle.UseMouseOver == true)
                                            {
                                                MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true, true) + "}\\\" onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(OverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyToggle.OnOver) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){this.src=" + Tools.AttEncode(PressSrc) + ";}return " + GetFunctionName("StopBubble") + "(event);\\\" \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Toggle){C" + j + "L" + k + "S" + l + "Toggle=true;" + GetButtonFunction(MySprite.ItemName + "_OnClick", MyToggle.OnClick, true) + "}\\\" " + ExtraOut + " />" + HED.ER + "\";" + HED.E);
                                            }
                                        }

                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("}" + HED.E);
                                        }
                                    }
                                }
                                else if (MyItem.Type == LibraryItemTypes.LinkSpace)//Link space
                                {
                                    // A LinkSpace is an invisible hotspot: a styled div holding
                                    // only a non-breaking space so it has content, with the same
                                    // press and release rules as a Button.
                                    HotSpot MyHotSpot = (HotSpot)MyItem;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(MyHotSpot.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(MyHotSpot.Tooltip) + "\\\"";
                                    }

                                    string ExtraUp;
                                    string ExtraClick = null;
                                    if (MyHotSpot.UseRelease)
                                    {
                                        ExtraClick = GetButtonFunction(MySprite.ItemName + "_OnClick", MyHotSpot.OnClick, true);
                                        ExtraUp = GetButtonFunction(MySprite.ItemName + "_OnRelease", MyHotSpot.OnRelease, true, MyHotSpot.UseMouseOver);
                                    }
                                    else
                                    {
                                        ExtraUp = GetButtonFunction(MySprite.ItemName + "_OnClick", MyHotSpot.OnClick, true, MyHotSpot.UseMouseOver);
                                    }

                                    if (MyHotSpot.UseMouseOver == true)
                                    {
                                        MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"\"+MouseOver+\"" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"" + ExtraUp + "\\\" onmouseover=\\\"" + GetButtonFunction(MySprite.ItemName + "_OnOver", MyHotSpot.OnOver) + "\\\" onmouseout=\\\"" + GetButtonFunction(MySprite.ItemName + "_OnOut", MyHotSpot.OnOut) + "\\\">&nbsp;</div>" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {
                                        MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\"" + TitleValue + " \"+MouseDown+\"=\\\"" + ExtraClick + "\\\" \"+MouseUp+\"=\\\"" + ExtraUp + "\\\" >&nbsp;</div>" + HED.ER + "\";" + HED.E);
                                    }
                                }
                                else if (MyItem.Type == LibraryItemTypes.Checkbox || MyItem.Type == LibraryItemTypes.OptionButton)
                                {

                                    // Checkboxes and option buttons share InputCheckbox; Option
                                    // picks radio behaviour, and UseNativeStyle picks a real input
                                    // over images.
                                    InputCheckbox MyCheckbox = (InputCheckbox)MyItem;

                                    string TitleValue = null;
                                    if (string.IsNullOrEmpty(MyCheckbox.Tooltip) == false)
                                    {
                                        TitleValue = " title=\\\"" + Tools.AttEncode(MyCheckbox.Tooltip) + "\\\"";
                                    }


                                    // Native style writes an input whose value is Content; radios
                                    // are named by OptionGroup when set, otherwise by ScriptId, so
                                    // an ungrouped radio forms a group of its own.
                                    if (MyCheckbox.UseNativeStyle == true)
                                    {
                                        MyScript.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" value=\\\"" + Tools.AttEncode(MyCheckbox.Content) + "\\\"" );

                                        if (MyCheckbox.Option == true)
                                        {
                                            MyScript.Append(" type=\\\"radio\\\"" );
                                            if (string.IsNullOrEmpty((string)MyCheckbox.OptionGroup)==false)
                                            {
                                                MyScript.Append(" name=\\\"" + Tools.AttEncode(MyCheckbox.OptionGroup) + "\\\"" );
                                            }
                                            else
                                            {
                                                MyScript.Append(" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\"" );
                                            }
                                        }
                                        else
                                        {
                                            MyScript.Append(" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\"" );
                                            MyScript.Append(" type=\\\"checkbox\\\"" );
                                        }

                                        // The Button class is set on native inputs too, the same
                                        // class the image version gets when not read-only.
                                        MyScript.Append(" class=\\\"Button\\\"" );

                                        if (string.IsNullOrEmpty((string)MyCheckbox.OnChange) == false)
                                        {
                                            MyScript.Append(" onchange=\\\"" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange) + "\\\"" );
                                        }

                                        if (string.IsNullOrEmpty((string)MyCheckbox.OnKeyPress) == false)
                                        {
                                            MyScript.Append(" onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(MySprite.ItemName + "_OnKeyPress", MyCheckbox.OnKeyPress) + "if(Key==13){return false;}\\\"" );
                                        }

                                        if (MyCheckbox.Checked == true)
                                        {
                                            MyScript.Append(" checked" );
                                        }

                                        MyScript.Append(TitleValue + " />" + HED.ER + "\";" + HED.E);
                                    }
                                    else
                                    {

                                        // Six image expressions: unchecked normal, focus and
                                        // hover, then the same three for the checked state in the
                                        // variables starting with Checked, as the handlers below use them.
                                        string NormalSrc = "''";
                                        string FocusSrc = "''";
                                        string OverSrc = "''";

                                        string CheckedSrc = "''";
                                        string CheckedFocusSrc = "''";
                                        string CheckedOverSrc = "''";

                                        // All six images are derived from the one shared name
                                        // GetRepeatCheckboxImage returns, with prefixes such as
                                        // Checkbox_ and CheckboxOverChecked_.
                                        string ButtonImage = GetRepeatCheckboxImage(RepeatCheckboxes, MySprite.ItemName);

                                        if (MyCheckbox.Embed == true)
                                        {
                                            NormalSrc = "Checkbox_" + GetBase64VariableName(ButtonImage);
                                            FocusSrc = "CheckboxFocus_" + GetBase64VariableName(ButtonImage);
                                            OverSrc = "CheckboxOver_" + GetBase64VariableName(ButtonImage);

                                            CheckedSrc = "CheckboxChecked_" + GetBase64VariableName(ButtonImage);
                                            CheckedFocusSrc = "CheckboxFocusChecked_" + GetBase64VariableName(ButtonImage);
                                            CheckedOverSrc = "CheckboxOverChecked_" + GetBase64VariableName(ButtonImage);
                                        }
                                        else
                                        {
                                            NormalSrc = "MF+'Checkbox_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            FocusSrc = "MF+'CheckboxFocus_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            OverSrc = "MF+'CheckboxOver_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";

                                            CheckedSrc = "MF+'CheckboxChecked_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            CheckedFocusSrc = "MF+'CheckboxFocusChecked_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                            CheckedOverSrc = "MF+'CheckboxOverChecked_" + GetImageFilename(ButtonImage, FindExport(MyMovie,ButtonImage)) + "'";
                                        }

                                        // FullStr collects the attributes shared by the v:image
                                        // and img forms, so both get identical handlers; it holds
                                        // no src attribute.
                                        string FullStr = " id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"" + TitleValue;
                                        // A read-only checkbox gets no class and no handlers, so
                                        // its image never changes state.
                                        if (MyCheckbox.ReadOnly == false)
                                        {
                                            FullStr += " class=\\\"Button\\\"";

                                            string ExtraClick;

                                            // Grouped option buttons act only when not yet
                                            // checked: they first call the group's uncheck
                                            // function with this element's id, then set their own
                                            // flag, hidden value and image.
                                            if (MyCheckbox.Option == true)
                                            {
                                                ExtraClick = null;

                                                if (string.IsNullOrEmpty((string)MyCheckbox.OptionGroup) == false)
                                                {
                                                    // The uncheck function's name is built from
                                                    // C0_UnCheck_ plus the group name, and the id passed
                                                    // to it leaves out ParentId.
                                                    ExtraClick = GetFunctionName("C0_UnCheck_" + (string)MyCheckbox.OptionGroup) + "('C" + j + "L" + k + "S" + l + "');";

                                                    if (MyCheckbox.UseMouseOver == true)
                                                    {
                                                        if (MyCheckbox.UseFocus == true)
                                                        {
                                                            // The group's shared hidden input is found by
                                                            // ParentId, C, the scene index, the group name and
                                                            // Hidden, the same id the group inputs written after
                                                            // the layers use.
                                                            FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement")+ "('" + ParentId + "C" + j + Tools.AttEncode(MyCheckbox.OptionGroup) + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value='" + Tools.AttEncode(MyCheckbox.Content) + "';this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{Hidden.value='" + Tools.AttEncode(MyCheckbox.Content) + "';this.src=" + Tools.AttEncode(CheckedOverSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                        }
                                                        else
                                                        {
                                                            FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('" + ParentId + "C" + j + Tools.AttEncode(MyCheckbox.OptionGroup) + "Hidden');Hidden.value='" + Tools.AttEncode(MyCheckbox.Content) + "';this.src=" + Tools.AttEncode(CheckedOverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                        }
                                                    }
                                                    else if (MyCheckbox.UseFocus == true)
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('" + ParentId + "C" + j + Tools.AttEncode(MyCheckbox.OptionGroup) + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value='" + Tools.AttEncode(MyCheckbox.Content) + "';this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{Hidden.value='" + Tools.AttEncode(MyCheckbox.Content) + "';this.src=" + Tools.AttEncode(CheckedSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                    }
                                                    else
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){" + ExtraClick + "C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('" + ParentId + "C" + j + Tools.AttEncode(MyCheckbox.OptionGroup) + "Hidden');Hidden.value='" + Tools.AttEncode(MyCheckbox.Content) + "';this.src=" + Tools.AttEncode(CheckedSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                    }
                                                }
                                                else if (MyCheckbox.UseMouseOver == true)
                                                {
                                                    // An ungrouped option button uses its own hidden
                                                    // input, copying alt, which always holds Content,
                                                    // into value when it becomes checked.
                                                    if (MyCheckbox.UseFocus == true)
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedOverSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                    }
                                                    else
                                                    {
                                                        FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedOverSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                    }
                                                }
                                                else if (MyCheckbox.UseFocus == true)
                                                {
                                                    FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                }
                                                else
                                                {
                                                    FullStr += " \"+MouseUp+\"=\\\"if(!C" + j + "L" + k + "S" + l + "Checked){C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedSrc) + ";" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "}\\\"";
                                                }
                                            }
                                            else if (MyCheckbox.UseMouseOver == true)
                                            {

                                                if (MyCheckbox.UseFocus == true)
                                                {
                                                    // A checkbox flips its flag on every release.
                                                    // Example: focused and turning on, hidden value
                                                    // becomes alt and the image becomes the checked
                                                    // focus image; focused and turning off, value
                                                    // becomes '' and the unchecked focus image is shown.
                                                    FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(FocusSrc) + ";}}else{if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedOverSrc) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(OverSrc) + ";}}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "\\\"";
                                                }
                                                else
                                                {
                                                    // Unlike the focus variant, this one leaves the
                                                    // hidden value unchanged when the box turns off.
                                                    FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedOverSrc) + ";}else{this.src=" + Tools.AttEncode(OverSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "\\\"";
                                                }
                                            }
                                            else if (MyCheckbox.UseFocus == true)
                                            {
                                                FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(FocusSrc) + ";}}else{if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedSrc) + ";}else{Hidden.value='';this.src=" + Tools.AttEncode(NormalSrc) + ";}}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "\\\"";
                                            }
                                            else
                                            {
                                                FullStr += " \"+MouseUp+\"=\\\"C" + j + "L" + k + "S" + l + "Checked=!C" + j + "L" + k + "S" + l + "Checked;var Hidden=" + GetFunctionName("GetElement") + "('C" + j + "L" + k + "S" + l + "Hidden');if(C" + j + "L" + k + "S" + l + "Checked){Hidden.value=Hidden.alt;this.src=" + Tools.AttEncode(CheckedSrc) + ";}else{this.src=" + Tools.AttEncode(NormalSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnChange", MyCheckbox.OnChange, true) + "\\\"";
                                            }



                                            // tabindex 0 makes the image focusable; onfocus and
                                            // onblur keep the Focused flag that the other handlers
                                            // read when picking an image.
                                            if (MyCheckbox.UseFocus == true)
                                            {
                                                FullStr += " tabindex=\\\"0\\\"";
                                                FullStr += " onfocus=\\\"C" + j + "L" + k + "S" + l + "Focused=true;if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{this.src=" + Tools.AttEncode(FocusSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnFocus", MyCheckbox.OnFocus, true) + "\\\"";
                                                FullStr += " onblur=\\\"C" + j + "L" + k + "S" + l + "Focused=false;if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedSrc) + ";}else{this.src=" + Tools.AttEncode(NormalSrc) + ";}" + GetButtonFunction(MySprite.ItemName + "_OnBlur", MyCheckbox.OnBlur, true) + "\\\"";
                                            }

                                            if (MyCheckbox.UseMouseOver == true)
                                            {
                                                if (MyCheckbox.UseFocus == true)
                                                {
                                                    // With focus support, hovering changes the image
                                                    // only while not focused, and mouse-out returns to
                                                    // the focus image or the normal image to match the
                                                    // Focused flag.
                                                    FullStr += " onmouseover=\\\"if(!C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedOverSrc) + ";}else{this.src=" + Tools.AttEncode(OverSrc) + ";}}\\\"";
                                                    FullStr += " onmouseout=\\\"if(C" + j + "L" + k + "S" + l + "Focused){if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedFocusSrc) + ";}else{this.src=" + Tools.AttEncode(FocusSrc) + ";}}else{if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedSrc) + ";}else{this.src=" + Tools.AttEncode(NormalSrc) + ";}}\\\"";
                                                }
                                                else
                                                {
                                                    FullStr += " onmouseover=\\\"if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedOverSrc) + ";}else{this.src=" + Tools.AttEncode(OverSrc) + ";}\\\"";
                                                    FullStr += " onmouseout=\\\"if(C" + j + "L" + k + "S" + l + "Checked){this.src=" + Tools.AttEncode(CheckedSrc) + ";}else{this.src=" + Tools.AttEncode(NormalSrc) + ";}\\\"";
                                                }

                                            }

                                            if (string.IsNullOrEmpty((string)MyCheckbox.OnKeyPress) == false)
                                            {
                                                FullStr += " onkeypress=\\\"var Key=GetKey(event);" + GetKeyButtonFunction(MySprite.ItemName + "_OnKeyPress", MyCheckbox.OnKeyPress) + "if(Key==13){return false;}\\\"";
                                            }

                                        }

                                        // Checkboxes and ungrouped options get their own hidden
                                        // input, named by ScriptId; value is present only when
                                        // initially checked, while alt always carries Content.
                                        if (MyCheckbox.Option == false || string.IsNullOrEmpty((string)MyCheckbox.OptionGroup) == true)
                                        {
                                            if (MyCheckbox.Checked)
                                            {
                                                MyScript.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Hidden\\\" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\" type=\\\"hidden\\\" value=\\\"" + Tools.AttEncode(MyCheckbox.Content) + "\\\" alt=\\\"" + Tools.AttEncode(MyCheckbox.Content) + "\\\" />" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                MyScript.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Hidden\\\" name=\\\"" + Tools.AttEncode(MySprite.ScriptId) + "\\\" type=\\\"hidden\\\" alt=\\\"" + Tools.AttEncode(MyCheckbox.Content) + "\\\" />" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {

                                            // Grouped options add their group once; the group
                                            // keeps the Content of the last checked member seen,
                                            // and stays null until one is seen.
                                            if (OptionHidden.ContainsKey(MyCheckbox.OptionGroup) == false)
                                            {
                                                OptionHidden.Add(MyCheckbox.OptionGroup, null);
                                            }

                                            if (MyCheckbox.Checked == true)
                                            {
                                                OptionHidden[MyCheckbox.OptionGroup] = MyCheckbox.Content;
                                            }

                                        }

                                        // The image form ends with the v:image and img pair, each
                                        // getting the full FullStr attribute set.
                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                            MyScript.Append("B+=\"<v:image" + FullStr + " ></v:image>" + HED.ER + "\";" + HED.E);
                                            MyScript.Append("}else{" + HED.E);
                                        }

                                        MyScript.Append("B+=\"<img" + FullStr + " />" + HED.ER + "\";" + HED.E);


                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("}" + HED.E);
                                        }
                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.YouTube)
                                {
                                    // YouTube and Vimeo items are written as empty iframes with an
                                    // id and player class; no src is set here.
                                    MyScript.Append("B+=\"<iframe id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"youtube-player\\\" type=\\\"text/html\\\" frameborder=\\\"0\\\" scrolling=\\\"no\\\"></iframe>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem.Type == LibraryItemTypes.Vimeo)
                                {
                                    MyScript.Append("B+=\"<iframe id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"vimeo-player\\\" type=\\\"text/html\\\" frameborder=\\\"0\\\" scrolling=\\\"no\\\" ></iframe>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem.Type == LibraryItemTypes.ImageViewer)
                                {
                                    // An ImageViewer is a styled div with two ViewInner image
                                    // slots; an OnClick script gets a 1-based Index and the
                                    // current Image name from the viewer's Details object, for
                                    // example Img 0 gives Index 1.
                                    ImageViewer MyViewer = (ImageViewer)MyItem;

                                    string ExtraClick = null;
                                    if (string.IsNullOrEmpty((string)MyViewer.OnClick) == false)
                                    {
                                        ExtraClick = "var Details=window['C" + j + "L" + k + "S" + l + "Details'];var Index=0,Image=null;if(Details.Imgs.length>0){Index=Details.Img+1;Image=Details.ImgNames[Details.Img];}" + GetIndexImageButtonFunction(MySprite.ItemName + "_OnClick", MyViewer.OnClick);
                                    }

                                    if (MyViewer.AllowSwipe == true)
                                    {

                                        // Without a set direction the swipe is treated as Right;
                                        // the direction name is joined into the function name, for
                                        // example IVEndSwipeRightM for mouse and IVEndSwipeRightT
                                        // for touch.
                                        ImageViewTransitionDirection SwipeDirection = MyViewer.TransitionDirection;
                                        if (MyViewer.HasDirection == false)
                                        {
                                            SwipeDirection = ImageViewTransitionDirection.Right;
                                        }


                                        if (string.IsNullOrEmpty(ExtraClick) == false)
                                        {
                                            // On mouse-up the click script runs only when the
                                            // swipe-end function returns a falsy value, so a
                                            // completed swipe does not count as a click.
                                            MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" ondragstart=\\\"return false;\\\" onmousedown=\\\"" + GetFunctionName("IVStartSwipe") + "(event);\\\" onmouseup=\\\"if(!" + GetFunctionName("IVEndSwipe" + SwipeDirection + "M") + "('C" + j + "L" + k + "S" + l + "',event)){" + ExtraClick + "}\\\"><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + SwipeDirection + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + SwipeDirection + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName+"Style") + "\\\" ondragstart=\\\"return false;\\\" onmousedown=\\\"" + GetFunctionName("IVStartSwipe") + "(event);\\\" onmouseup=\\\"" + GetFunctionName("IVEndSwipe" + SwipeDirection + "M") + "('C" + j + "L" + k + "S" + l + "',event)\\\"><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + SwipeDirection + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div><div class=\\\"ViewInner\\\" ondragstart=\\\"return false;\\\"><img class=\\\"ViewImg\\\" ondragstart=\\\"return false;\\\" ontouchstart=\\\"" + GetFunctionName("IVStartSwipeT") + "(event);\\\" ontouchmove=\\\"" + GetFunctionName("IVEndSwipe" + SwipeDirection + "T") + "('C" + j + "L" + k + "S" + l + "',event);\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                    }
                                    else
                                    {
                                        // Without swipe, the viewer has no drag or touch handlers;
                                        // a click script, when present, runs on every mouse-up.
                                        if (string.IsNullOrEmpty(ExtraClick) == false)
                                        {
                                            MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" onmouseup=\\\"" + ExtraClick + "\\\"><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" ><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                        }
                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.ImageView)
                                {
                                    // An ImageView is a single ViewInner slot with one block img
                                    // and no class or handlers.
                                    MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\"><div class=\\\"ViewInner\\\"><img class=\\\"ViewImg\\\" style=\\\"display:block;\\\" /></div></div>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem.Type == LibraryItemTypes.ImageGrid)
                                {
                                    // An ImageGrid writes every image into one B+= string, each in
                                    // its own div with the ImageStyle class and, when OnClick is
                                    // set, press and release handlers.
                                    ImageGrid MyGrid = (ImageGrid)MyItem;
                                    MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" onselectstart=\\\"return false;\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\" ><div style=\\\"display:block;\\\">");

                                    string MyClick = "";
                                    for (int io = 0; io < MyGrid.ImageList.Count; io++)
                                    {

                                        // MyClick is rebuilt for each image, so handlers never
                                        // carry over from one image to the next.
                                        MyClick = "class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "ImageStyle") + "\\\"";

                                        if (string.IsNullOrEmpty((string)MyGrid.OnClick) == false)
                                        {
                                            MyClick += " \"+MouseDown+\"=\\\"\"+MouseOver+\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "ImagePressStyle") + "';\\\"";

                                            if (MyGrid.UseMouseOver == true)
                                            {
                                                // Each image's release handler sets Index to its
                                                // 1-based position and Image to its name, so the
                                                // third image calls OnClick with Index 3; the
                                                // MouseOut value is joined in after the click
                                                // script.
                                                MyClick += " \"+MouseUp+\"=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "ImageOverStyle") + "';var Index=" + (io + 1) + ";var Image='" + Tools.AttEncode(MyGrid.ImageList[io].Name) + "';" + GetIndexImageButtonFunction(MySprite.ItemName + "_OnClick", MyGrid.OnClick) + "\"+MouseOut+\"\\\"";
                                                MyClick += " onmouseover=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "ImageOverStyle") + "';\\\"";
                                                MyClick += " onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "ImageStyle") + "';\\\"";
                                            }
                                            else
                                            {
                                                MyClick += " \"+MouseUp+\"=\\\"var Index=" + (io + 1) + ";var Image='" + Tools.AttEncode(MyGrid.ImageList[io].Name) + "';" + GetIndexImageButtonFunction(MySprite.ItemName + "_OnClick", MyGrid.OnClick) + "\"+MouseOut+\"\\\"";
                                                MyClick += " onmouseout=\\\"this.className='" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "ImageStyle") + "';\\\"";
                                            }


                                        }

                                        // Embeddable images get an id built from the sprite id
                                        // plus i and the image index, such as C0L1S2i0, and no
                                        // src; others point at an exported _Thumb file under MF.
                                        if (CanEmbedImage(MyMovie, MyGrid.ImageList[io].Name))
                                        {
                                            MyScript.Append("<div " + MyClick + "><img id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "i" + io + "\\\" style=\\\"display:block;\\\" /></div>");
                                        }
                                        else
                                        {
                                            MyScript.Append("<div " + MyClick + "><img src=\\\"\"+MF+\"" + GetImageFilename(MyGrid.ImageList[io].Name + "_Thumb", FindExport(MyMovie,MyGrid.ImageList[io].Name)) + "\\\" style=\\\"display:block;\\\" /></div>");
                                        }
                                    }


                                    MyScript.Append("</div></div>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem.Type == LibraryItemTypes.HTML)
                                {


                                    // An HTML item's raw markup is appended by AddHTMLToB between
                                    // the opening and closing div statements.
                                    MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"" + GetRepeatStyle(RepeatStyle, MySprite.ItemName + "Style") + "\\\">" + HED.ER + "\";" + HED.E);
                                    AddHTMLToB(MyScript, ((HTMLItem)MyItem).HTML.Value, HED);
                                    MyScript.Append("B+=\"</div>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem.Type == LibraryItemTypes.Timeline)
                                {
                                    // A Timeline recurses with this sprite's full id as ParentId,
                                    // so its inner ids become, for example, C0L2S5C1L0S3;
                                    // timelines without scenes write nothing.
                                    Timeline MyTimeline = (Timeline)MyItem;

                                    if (MyTimeline.TimelineData.SceneCount > 0)
                                    {
                                        MyScript.Append("B+=\"<span id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" >" + HED.ER + "\";" + HED.E);

                                        // The shared MySourceIds and ref SourceVarIndex let shapes
                                        // inside nested timelines reuse S variables built earlier,
                                        // and keep new variable numbers unique.
                                        MyScript.Append(GetSceneHolderBody(MyTimeline.TimelineData, ParentId + "C" + j + "L" + k + "S" + l, RepeatStyle, RepeatButtons, RepeatCheckboxes, MySourceIds, ImageDetails, ref SourceVarIndex, HED));

                                        MyScript.Append("B+=\"</span>" + HED.ER + "\";" + HED.E);
                                    }

                                }
                                else if (MyItem.Type == LibraryItemTypes.Page) 
                                {

                                    Page MyPage = (Page)MyItem;

                                    // ExtraProperties starts null; the first += on a null string
                                    // yields just the right-hand text.
                                    string ExtraProperties = null;

                                    if (MyPage.ShowScrollbars == false)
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
                                    if (MyPage.Preload == true && string.IsNullOrEmpty(MyPage.Url) == false)
                                    {
                                        ExtraProperties += " src=\\\"" + Tools.AttEncode(MyPage.Url) + "\\\"";

                                        ExtraProperties += " title=\\\"" + Tools.AttEncode(MyPage.Url) + "\\\"";
                                    }

                                    MyScript.Append("B+=\"<iframe id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\" class=\\\"page-viewer\\\" type=\\\"text/html\\\"" + ExtraProperties + " frameborder=\\\"0\\\"></iframe>" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyItem is Shape)
                                {

                                    // A library shape already emitted is reused: its S variable is
                                    // copied into B with the {id} placeholder replaced by this
                                    // sprite's id.
                                    if (MySourceIds.ContainsKey(MyItem) == true)
                                    {
                                        IsLibrarySource = true;
                                        // JavaScript's replace with a string pattern swaps only
                                        // the first {id}; the template holds it once, on the outer
                                        // element.
                                        MyScript.Append("B+=" + MySourceIds[MyItem] + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);
                                    }
                                    if (IsLibrarySource == false)
                                    {

                                        // A new S variable number is taken for each shape built,
                                        // starting one above whatever earlier calls reached.
                                        SourceVarIndex++;
                                        MyScript.Append("var S" + SourceVarIndex + "=\"\";" + HED.E);

                                        Shape MyShape = (Shape)MyItem;

                                        // Without image details, WidthRatio and both ratios stay 1, giving
                                        // a square 100-unit drawing with unscaled strokes.
                                        WidthRatio = 1;
                                        double RoughRatio = 1;
                                        double RoughRatioM = 1;
                                        if (ImageDetails.ContainsKey(MySprite.ItemName) == true)
                                        {
                                            ExporterImageDetails ImageDetail = ImageDetails[MySprite.ItemName];
                                            WidthRatio = ImageDetail.AveRatio;
                                            RoughRatio = Math.Min(ImageDetail.MaxZoomX,ImageDetail.MaxZoomY);
                                            RoughRatioM = Math.Max(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                        }
                                        
                                        // BorderPadding is the padding added on each side of the 100-unit
                                        // box so the border fits outside the path. Example:
                                        // BorderWidth 6 gives 3 after integer halving; with zoom
                                        // values 2 and 4 their mean is 3, so BorderPadding becomes 1.
                                        int BorderPadding = 0;
                                        if (MyShape.BorderType != BorderTypes.None)
                                        {
                                            BorderPadding = MyShape.BorderWidth/2;
                                            BorderPadding = (int)Math.Round(BorderPadding/((RoughRatio+RoughRatioM)*0.5));
                                        }

                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                            // VML coordinates use ten times the padded box; with
                                            // BorderPadding 1 the coordsize is "1020 1020".
                                            MyScript.Append("S" + SourceVarIndex + "+=\"<v:shape id=\\\"{id}\\\" coordsize=\\\"" + (10 * (100+BorderPadding+BorderPadding)) + " " + (10 * (100 + BorderPadding + BorderPadding)) + "\\\" path=\\\"" + MyShape.GetVML(BorderPadding, WidthRatio)+"\\\"");

                                            // Only closed shapes with a fill get fillcolor; open
                                            // paths are never filled.
                                            if (MyShape.IsClosed == true && MyShape.FillType != FillTypes.None)
                                            {
                                                MyScript.Append(" fillcolor=\\\"" + Tools.FromSolidColor(MyShape.Color) + "\\\"" );
                                            }

                                            if (MyShape.BorderType != BorderTypes.None)
                                            {
                                                MyScript.Append(" strokecolor=\\\"" + Tools.FromSolidColor(MyShape.BorderColor) + "\\\"" );

                                                // In VML the border is divided by the larger zoom,
                                                // while the SVG path below divides by the smaller
                                                // one.
                                                double BorderWidth = MyShape.BorderWidth*(1/RoughRatioM);
                                                MyScript.Append(" strokeweight=\\\"" + ToDoubleString(BorderWidth) + "\\\"" );

                                            }
                                            MyScript.Append(">" );

                                            // Opacity percentages come from alpha divided by 2.55,
                                            // so alpha 255 gives 100% and 128 gives 50%; VML
                                            // angles are the gradient angle negated.
                                            if (MyShape.IsClosed == false || MyShape.FillType == FillTypes.None)
                                                MyScript.Append("<v:fill opacity=\\\"0%\\\" />" );
                                            else if (MyShape.IsClosed == true && MyShape.FillType == FillTypes.Gradient)
                                                MyScript.Append("<v:fill opacity=\\\"" + ((int)(MyShape.Color.A/2.55)) + "%\\\"  opacity2=\\\"" + ((int)(MyShape.GradientColor.A/2.55)) + "%\\\" color2=\\\"" + Tools.FromSolidColor(MyShape.GradientColor) + "\\\" type=\\\"gradient\\\" angle=\\\"" + (-MyShape.GradientAngle) + "\\\" />" );
                                            else if (MyShape.IsClosed == true && MyShape.FillType == FillTypes.Radial)
                                                MyScript.Append("<v:fill opacity=\\\"" + ((int)(MyShape.Color.A/2.55)) + "%\\\"  opacity2=\\\"" + ((int)(MyShape.GradientColor.A/2.55)) + "%\\\" color2=\\\"" + Tools.FromColor(MyShape.GradientColor) + "\\\" type=\\\"gradientRadial\\\" method=\\\"sigma\\\" focus=\\\"100%\\\" focusposition=\\\"" + Tools.ToDoubleOrInt(((double)MyShape.GradientCenterX + 50)/100) + "," + Tools.ToDoubleOrInt(((double)MyShape.GradientCenterY + 50)/100) + "\\\" focussize=\\\"0, 0\\\" />" );
                                            else
                                                MyScript.Append("<v:fill opacity=\\\"" + ((int)(MyShape.Color.A/2.55)) + "%\\\" />" );

                                            if (MyShape.BorderType == BorderTypes.Dashed)
                                                MyScript.Append("<v:stroke opacity=\\\"" + ((int)(MyShape.BorderColor.A/2.55)) + "%\\\" dashstyle=\\\"shortdash\\\" />" );
                                            else if (MyShape.BorderType == BorderTypes.Dotted)
                                                MyScript.Append("<v:stroke opacity=\\\"" + ((int)(MyShape.BorderColor.A/2.55)) + "%\\\" dashstyle=\\\"shortdot\\\" />" );
                                            else if (MyShape.BorderType == BorderTypes.Solid)
                                                MyScript.Append("<v:stroke opacity=\\\"" + ((int)(MyShape.BorderColor.A/2.55)) + "%\\\" />" );
                                            else if (MyShape.BorderType == BorderTypes.None)
                                                MyScript.Append("<v:stroke opacity=\\\"0%\\\" />" );

                                            MyScript.Append("</v:shape>" + HED.ER + "\";" + HED.E);

                                            MyScript.Append("}else{" + HED.E);
                                        }


                                        // The SVG form sits inside a runtime HasSVG test; in
                                        // non-HTML5 output its else writes a plain img whose alt
                                        // is the shape type.
                                        MyScript.Append("if(HasSVG){" + HED.E);

                                        double MatrixD = 100;

                                        // The viewBox width is stretched by WidthRatio: with WidthRatio 1.5 and BorderPadding
                                        // 1 it is round(150 + 2) = 152 wide and 102 high, and
                                        // preserveAspectRatio none lets CSS size the element
                                        // freely.
                                        MyScript.Append("S" + SourceVarIndex + "+=\"<svg id=\\\"{id}\\\" viewBox=\\\"0 0 " + ((int)Math.Round(WidthRatio * MatrixD + BorderPadding + BorderPadding)) + " " + (MatrixD + BorderPadding + BorderPadding) + "\\\" preserveAspectRatio=\\\"none\\\" >" + HED.ER + "\";" + HED.E);

                                        if (MyShape.IsClosed == true && MyShape.FillType == FillTypes.Gradient)
                                        {
                                            // Angle 0 gives 90 degrees, so the end points become
                                            // x1 50% y1 0% and x2 50% y2 100%, a top-to-bottom
                                            // gradient; x values are scaled by WidthRatio.
                                            double MyRadian = 2 * Math.PI / 360 * (MyShape.GradientAngle + 90);
                                            int myX1 = (int)(WidthRatio * (50 + ((int)(50 * Math.Cos(MyRadian)))));
                                            int myY1 = (int)(50 + ((int)(50 * Math.Sin(MyRadian))));
                                            int myX2 = (int)(WidthRatio * (50 + ((int)(50 * Math.Cos(MyRadian + Math.PI)))));
                                            int myY2 = (int)(50 + ((int)(50 * Math.Sin(MyRadian + Math.PI))));

                                            MyScript.Append("S" + SourceVarIndex + "+=\"<defs><linearGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Gradient\\\" x1=\\\"" + myX2 + "%\\\" y1=\\\"" + myY2 + "%\\\" x2=\\\"" + myX1 + "%\\\" y2=\\\"" + myY1 + "%\\\" ><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShape.Color) + ";stop-opacity:" + Tools.ToMoney(MyShape.Color.A / 255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShape.GradientColor) + ";stop-opacity:" + Tools.ToMoney(MyShape.GradientColor.A / 255.0) + ";\\\"/></linearGradient></defs>" + HED.ER + "\";" + HED.E);
                                        }
                                        else if (MyShape.IsClosed == true && MyShape.FillType == FillTypes.Radial)
                                        {
                                            // The radius is the ceiling of the square root of
                                            // 5000, which is 71, so the radial gradient reaches
                                            // the corners of the box.
                                            int radius = (int)(Math.Ceiling(Math.Sqrt(50 * 50 * 2)));

                                            MyScript.Append("S" + SourceVarIndex + "+=\"<defs><radialGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "Gradient\\\" cx=\\\"50%\\\" cy=\\\"50%\\\" r=\\\"" + radius + "%\\\" fx=\\\"" + Tools.ToDoubleOrInt((double)MyShape.GradientCenterX + 50) + "%\\\" fy=\\\"" + Tools.ToDoubleOrInt((double)MyShape.GradientCenterY + 50) + "%\\\"><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShape.Color) + ";stop-opacity:" + Tools.ToMoney(MyShape.Color.A/255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShape.GradientColor) + ";stop-opacity:" + Tools.ToMoney(MyShape.GradientColor.A/255.0) + ";\\\"/></radialGradient></defs>" + HED.ER + "\";" + HED.E);
                                        }

                                        MyScript.Append("S" + SourceVarIndex + "+=\"<path d=\\\"" + MyShape.GetSVG(BorderPadding, WidthRatio)+"\\\"");




                                        // Filled closed shapes use evenodd filling; gradient fills
                                        // point at the gradient defined above through its sprite
                                        // id plus Gradient.
                                        if (MyShape.IsClosed == true && MyShape.FillType != FillTypes.None)
                                        {
                                            MyScript.Append(" fill-rule=\\\"evenodd\\\"" );
                                            if (MyShape.FillType == FillTypes.Gradient || MyShape.FillType == FillTypes.Radial)
                                            {
                                                MyScript.Append(" fill=\\\"url(#" + ParentId + "C" + j + "L" + k + "S" + l + "Gradient)\\\"" );
                                            }
                                            else
                                            {
                                                MyScript.Append(" fill=\\\"" + Tools.FromSolidColor(MyShape.Color) + "\\\"" );
                                                MyScript.Append(" fill-opacity=\\\"" + Tools.ToMoney(MyShape.Color.A / 255.0) + "\\\"" );
                                            }
                                        }
                                        else
                                        {
                                            MyScript.Append(" fill=\\\"none\\\"" );
                                        }

                                        if (MyShape.BorderType != BorderTypes.None)
                                        {
                                            MyScript.Append(" stroke=\\\"" + Tools.FromSolidColor(MyShape.BorderColor) + "\\\"" );

                                            MyScript.Append(" stroke-opacity=\\\"" + Tools.ToMoney(MyShape.BorderColor.A / 255.0) + "\\\"" );

                                            double BorderWidth = MyShape.BorderWidth * (1 / RoughRatio);
                                            MyScript.Append(" stroke-width=\\\"" + ToDoubleString(BorderWidth) + "\\\"" );

                                            // Dash patterns scale with stroke width: dotted
                                            // repeats width and gap of w, dashed uses 2w, so a
                                            // width of 2 gives "4 4".
                                            if (MyShape.BorderType == BorderTypes.Dotted)
                                            {
                                                MyScript.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth) + " " + ToDoubleString(BorderWidth) + "\\\"" );
                                            }
                                            if (MyShape.BorderType == BorderTypes.Dashed)
                                            {
                                                MyScript.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth * 2) + " " + ToDoubleString(BorderWidth * 2) + "\\\"" );
                                            }

                                        }
                                        else
                                        {
                                            MyScript.Append(" stroke=\\\"none\\\"" );
                                        }
                                        MyScript.Append(" />" + HED.ER + "\";" + HED.E);

                                        MyScript.Append("S" + SourceVarIndex + "+=\"</svg>" + HED.ER + "\";" + HED.E);

                                        // With non-HTML5 output this brace closes the HasSVG else
                                        // branch, and the one after it closes the IE else; in
                                        // HTML5 output only the second is written and it closes
                                        // the HasSVG if.
                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("}else{" + HED.E);

                                            MyScript.Append("S" + SourceVarIndex + "+=\"<img id=\\\"{id}\\\" alt=\\\"" + MyShape.Type + "\\\" />" + HED.ER + "\";" + HED.E);
                                            MyScript.Append("}");
                                        }

                                        MyScript.Append("}" + HED.E);

                                        // The finished template enters B with {id} replaced by the
                                        // real sprite id.
                                        MyScript.Append("B+=S" + SourceVarIndex + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);

                                        // Recording the variable lets any later sprite of the same
                                        // library item, here or in a nested timeline, reuse it
                                        // instead of building new markup.
                                        MySourceIds.Add(MyItem, "S" + SourceVarIndex);
                                    }
                                }
                                else if (MyItem is Shapes)
                                {

                                    // Shape groups use the same S variable cache as single shapes,
                                    // keyed by the library item.
                                    if (MySourceIds.ContainsKey(MyItem) == true)
                                    {
                                        IsLibrarySource = true;
                                        MyScript.Append("B+=" + MySourceIds[MyItem] + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);
                                    }
                                    if (IsLibrarySource == false)
                                    {

                                        SourceVarIndex++;
                                        MyScript.Append("var S" + SourceVarIndex + "=\"\";" + HED.E);

                                        Shapes MyShapeGroup = (Shapes)MyItem;

                                        // Unlike a single shape, border widths here scale by
                                        // ScaleRatio divided by the mean zoom, while WidthRatio still
                                        // stretches the path coordinates.
                                        WidthRatio = 1;
                                        double MinZoom = 1;
                                        double MaxZoom = 1;
                                        double ScaleRatio = 1;
                                        double AveZoom = 1;
                                        if (ImageDetails.ContainsKey(MySprite.ItemName) == true)
                                        {
                                            ExporterImageDetails ImageDetail = ImageDetails[MySprite.ItemName];
                                            WidthRatio = ImageDetail.AveRatio;
                                            MinZoom = Math.Min(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                            MaxZoom = Math.Max(ImageDetail.MaxZoomX, ImageDetail.MaxZoomY);
                                            AveZoom = (MaxZoom + MinZoom) / 2;
                                            // ScaleRatio is the smaller of the two zooms per 100
                                            // units of bounds. Example: MaxZoomX 2, MaxZoomY 3 and
                                            // bounds 200 by 150 give min(1, 2) = 1.
                                            ScaleRatio = Math.Min(ImageDetail.MaxZoomX * 100 / MyShapeGroup.AllBounds.Width, ImageDetail.MaxZoomY * 100 / MyShapeGroup.AllBounds.Height);
                                        }

                                        // Continuing the example, mean zoom 2.5 and a largest
                                        // border of 10 give BorderPadding = round(1 × 10 × 0.5 / 2.5) = 2.
                                        int BorderPadding = (int)Math.Round(ScaleRatio * MyShapeGroup.GetMaxBorderWidth() * 0.5 / AveZoom);

                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("if(IE>-1&&IE<9){" + HED.E);

                                            // VG holds the opening of a v:shape that every part
                                            // repeats; each part then appends its own path text
                                            // and attributes after it.
                                            MyScript.Append("var VG" + SourceVarIndex + "=\"<v:shape coordsize=\\\"" + (10 * (100 + BorderPadding + BorderPadding)) + " " + (10 * (100 + BorderPadding + BorderPadding)) + "\\\" style=\\\"display:block;width:100px;height:100px;\\\" path=\\\"\";" + HED.E);
                                            // The group's coordsize is the padded box without the
                                            // factor of ten, while each inner shape uses ten times
                                            // that.
                                            MyScript.Append("S" + SourceVarIndex + "+=\"<v:group id=\\\"{id}\\\" coordsize=\\\"" + (100 + BorderPadding + BorderPadding) + " " + (100 + BorderPadding + BorderPadding) + "\\\">" + HED.ER + "\";" + HED.E);

                                            for (int p = 0; p < MyShapeGroup.Count; p++)
                                            {
                                                MyScript.Append("S" + SourceVarIndex + "+=VG" + SourceVarIndex + "+\"" + MyShapeGroup.GetVML(p, BorderPadding, WidthRatio) + "\\\"");

                                                if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) != FillTypes.None)
                                                {
                                                    MyScript.Append(" fillcolor=\\\"" + Tools.FromSolidColor(MyShapeGroup.Color(p)) + "\\\"");
                                                }

                                                if (MyShapeGroup.BorderType(p) != BorderTypes.None)
                                                {
                                                    MyScript.Append(" strokecolor=\\\"" + Tools.FromSolidColor(MyShapeGroup.BorderColor(p)) + "\\\"");

                                                    // Example: a part border of 10 with ScaleRatio 1 and
                                                    // mean zoom 2.5 gives strokeweight 4.
                                                    double BorderWidth = MyShapeGroup.BorderWidth(p) * ScaleRatio / AveZoom;
                                                    MyScript.Append(" strokeweight=\\\"" + ToDoubleString(BorderWidth) + "\\\"");
                                                }
                                                MyScript.Append(">");

                                                // Each part gets a transparent fill when open or
                                                // unfilled, gradient or radial fills with both
                                                // opacities, and a solid fill with its alpha; other
                                                // fill types add no fill child.
                                                if (MyShapeGroup.IsClosed(p) == false || MyShapeGroup.FillType(p) == FillTypes.None)
                                                    MyScript.Append("<v:fill opacity=\\\"0%\\\" />");
                                                else if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) == FillTypes.Gradient)
                                                    MyScript.Append("<v:fill opacity=\\\"" + ((int)(MyShapeGroup.Color(p).A / 2.55)) + "%\\\" opacity2=\\\"" + ((int)(MyShapeGroup.GradientColor(p).A / 2.55)) + "%\\\" color2=\\\"" + Tools.FromSolidColor(MyShapeGroup.GradientColor(p)) + "\\\" type=\\\"gradient\\\" angle=\\\"" + (-(double)MyShapeGroup.GradientAngle(p)) + "\\\" />");
                                                else if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) == FillTypes.Radial)
                                                    MyScript.Append("<v:fill opacity=\\\"" + ((int)(MyShapeGroup.Color(p).A / 2.55)) + "%\\\" opacity2=\\\"" + ((int)(MyShapeGroup.GradientColor(p).A / 2.55)) + "%\\\" color2=\\\"" + Tools.FromSolidColor(MyShapeGroup.GradientColor(p)) + "\\\" type=\\\"gradientRadial\\\" method=\\\"sigma\\\" focus=\\\"100%\\\" focusposition=\\\"" + Tools.ToDoubleOrInt(((double)MyShapeGroup.GradientCenterX(p) + 50) / 100) + "," + Tools.ToDoubleOrInt(((double)MyShapeGroup.GradientCenterY(p) + 50) / 100) + "\\\" focussize=\\\"0, 0\\\" />");
                                                else if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) == FillTypes.Solid)
                                                    MyScript.Append("<v:fill opacity=\\\"" + ((int)(MyShapeGroup.Color(p).A / 2.55)) + "%\\\" />");

                                                if (MyShapeGroup.BorderType(p) == BorderTypes.Dashed)
                                                    MyScript.Append("<v:stroke opacity=\\\"" + ((int)(MyShapeGroup.BorderColor(p).A / 2.55)) + "%\\\" dashstyle=\\\"shortdash\\\" />");
                                                else if (MyShapeGroup.BorderType(p) == BorderTypes.Dotted)
                                                    MyScript.Append("<v:stroke opacity=\\\"" + ((int)(MyShapeGroup.BorderColor(p).A / 2.55)) + "%\\\" dashstyle=\\\"shortdot\\\" />");
                                                else if (MyShapeGroup.BorderType(p) == BorderTypes.Solid)
                                                    MyScript.Append("<v:stroke opacity=\\\"" + ((int)(MyShapeGroup.BorderColor(p).A / 2.55)) + "%\\\" />");
                                                else if (MyShapeGroup.BorderType(p) == BorderTypes.None)
                                                    MyScript.Append("<v:stroke opacity=\\\"0%\\\" />");

                                                MyScript.Append("</v:shape>" + HED.ER + "\";" + HED.E);
                                            }

                                            MyScript.Append("S" + SourceVarIndex + "+=\"</v:group>" + HED.ER + "\";" + HED.E);

                                            MyScript.Append("}else{" + HED.E);
                                        }

                                        MyScript.Append("if(HasSVG){" + HED.E);

                                        // SG holds the start of a path element with evenodd
                                        // filling, which every part repeats before its own d data
                                        // and paint attributes.
                                        MyScript.Append("var SG" + SourceVarIndex + "=\"<path fill-rule=\\\"evenodd\\\" d=\\\"\";" + HED.E);
                                        MyScript.Append("S" + SourceVarIndex + "+=\"<svg id=\\\"{id}\\\" viewBox=\\\"0 0 " + (100 + BorderPadding + BorderPadding) + " " + (100 + BorderPadding + BorderPadding) + "\\\" preserveAspectRatio=\\\"none\\\">" + HED.ER + "\";" + HED.E);

                                        // Gradient defs are written only when the group has a
                                        // gradient; each id adds D and the part index, for example
                                        // C0L1S2D3Gradient.
                                        if (MyShapeGroup.HasGradient)
                                        {
                                            MyScript.Append("S" + SourceVarIndex + "+=\"<defs>");

                                            for (int p = 0; p < MyShapeGroup.Count; p++)
                                            {
                                                if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) == FillTypes.Gradient)
                                                {
                                                    // Unlike a single shape, these end points are not
                                                    // multiplied by WidthRatio.
                                                    double MyRadian = 2 * Math.PI / 360 * (MyShapeGroup.GradientAngle(p) + 90);
                                                    int myX1 = 50 + ((int)(50 * Math.Cos(MyRadian)));
                                                    int myY1 = 50 + ((int)(50 * Math.Sin(MyRadian)));
                                                    int myX2 = 50 + ((int)(50 * Math.Cos(MyRadian + Math.PI)));
                                                    int myY2 = 50 + ((int)(50 * Math.Sin(MyRadian + Math.PI)));

                                                    MyScript.Append("<linearGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "D" + p + "Gradient\\\" x1=\\\"" + myX2 + "%\\\" y1=\\\"" + myY2 + "%\\\" x2=\\\"" + myX1 + "%\\\" y2=\\\"" + myY1 + "%\\\" ><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShapeGroup.Color(p)) + ";stop-opacity:" + Tools.ToMoney(MyShapeGroup.Color(p).A / 255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShapeGroup.GradientColor(p)) + ";stop-opacity:" + Tools.ToMoney(MyShapeGroup.GradientColor(p).A / 255.0) + ";\\\"/></linearGradient>");
                                                }
                                                else if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) == FillTypes.Radial)
                                                {
                                                    int radius = (int)(Math.Ceiling(Math.Sqrt(50 * 50 * 2)));

                                                    MyScript.Append("<radialGradient id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "D" + p + "Gradient\\\" cx=\\\"50%\\\" cy=\\\"50%\\\" r=\\\"" + radius + "%\\\" fx=\\\"" + Tools.ToDoubleOrInt((double)MyShapeGroup.GradientCenterX(p) + 50) + "%\\\" fy=\\\"" + Tools.ToDoubleOrInt((double)MyShapeGroup.GradientCenterY(p) + 50) + "%\\\"><stop offset=\\\"0%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShapeGroup.Color(p)) + ";stop-opacity:" + Tools.ToMoney(MyShapeGroup.Color(p).A / 255.0) + ";\\\"/><stop offset=\\\"100%\\\" style=\\\"stop-color:" + Tools.FromSolidColor(MyShapeGroup.GradientColor(p)) + ";stop-opacity:" + Tools.ToMoney(MyShapeGroup.GradientColor(p).A / 255.0) + ";\\\"/></radialGradient>");
                                                }
                                            }

                                            MyScript.Append("</defs>" + HED.ER + "\";" + HED.E);
                                        }

                                        // Each part becomes one path in the same svg, so parts
                                        // keep their own fill, stroke and dash settings.
                                        for (int p = 0; p < MyShapeGroup.Count; p++)
                                        {
                                            MyScript.Append("S" + SourceVarIndex + "+=SG" + SourceVarIndex + "+\"" + MyShapeGroup.GetSVG(p, BorderPadding, WidthRatio) + "\\\"");

                                            if (MyShapeGroup.IsClosed(p) == true && MyShapeGroup.FillType(p) != FillTypes.None)
                                            {
                                                if (MyShapeGroup.FillType(p) == FillTypes.Gradient || MyShapeGroup.FillType(p) == FillTypes.Radial)
                                                {
                                                    MyScript.Append(" fill=\\\"url(#" + ParentId + "C" + j + "L" + k + "S" + l + "D" + p + "Gradient)\\\"");
                                                }
                                                else
                                                {
                                                    MyScript.Append(" fill=\\\"" + Tools.FromSolidColor(MyShapeGroup.Color(p)) + "\\\"");
                                                    MyScript.Append(" fill-opacity=\\\"" + Tools.ToMoney(MyShapeGroup.Color(p).A / 255.0) + "\\\"");
                                                }
                                            }
                                            else
                                            {
                                                MyScript.Append(" fill=\\\"none\\\"");
                                            }

                                            if (MyShapeGroup.BorderType(p) != BorderTypes.None)
                                            {
                                                MyScript.Append(" stroke=\\\"" + Tools.FromSolidColor(MyShapeGroup.BorderColor(p)) + "\\\"");

                                                MyScript.Append(" stroke-opacity=\\\"" + Tools.ToMoney(MyShapeGroup.BorderColor(p).A / 255.0) + "\\\"");

                                                double BorderWidth = MyShapeGroup.BorderWidth(p) * ScaleRatio / AveZoom;
                                                MyScript.Append(" stroke-width=\\\"" + ToDoubleString(BorderWidth) + "\\\"");

                                                if (MyShapeGroup.BorderType(p) == BorderTypes.Dotted)
                                                {
                                                    MyScript.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth) + " " + ToDoubleString(BorderWidth) + "\\\"");
                                                }
                                                if (MyShapeGroup.BorderType(p) == BorderTypes.Dashed)
                                                {
                                                    MyScript.Append(" stroke-dasharray=\\\"" + ToDoubleString(BorderWidth * 2) + " " + ToDoubleString(BorderWidth * 2) + "\\\"");
                                                }
                                            }
                                            else
                                            {
                                                MyScript.Append(" stroke=\\\"none\\\"");
                                            }
                                            MyScript.Append(" />" + HED.ER + "\";" + HED.E);
                                        }

                                        MyScript.Append("S" + SourceVarIndex + "+=\"</svg>" + HED.ER + "\";" + HED.E);

                                        // The closing braces pair up as for a single shape: one
                                        // for the HasSVG else in non-HTML5 output, and one for the
                                        // outer block.
                                        if (HED.IsHTML5 == false)
                                        {
                                            MyScript.Append("}else{" + HED.E);

                                            MyScript.Append("S" + SourceVarIndex + "+=\"<img id=\\\"{id}\\\" alt=\\\"" + MyShapeGroup.Type + "\\\" />" + HED.ER + "\";" + HED.E);
                                            MyScript.Append("}");
                                        }

                                        MyScript.Append("}" + HED.E);

                                        MyScript.Append("B+=S" + SourceVarIndex + ".replace(\"{id}\",\"" + ParentId + "C" + j + "L" + k + "S" + l + "\");" + HED.E);

                                        MySourceIds.Add(MyItem, "S" + SourceVarIndex);
                                    }
                                }
                                else if (!(MyItem is SoundItem) && MyItem.Type != LibraryItemTypes.Vector && MyItem.Type != LibraryItemTypes.Circle)
                                {
                                    MyScript.Append("B+=\"<div id=\\\"" + ParentId + "C" + j + "L" + k + "S" + l + "\\\">" + Tools.HtmlEncode(MyItem.Value.ToString()) + "</div>" + HED.ER + "\";" + HED.E);
                                }
                            }
                            
                        }
                        // Closes the layer span opened before the sprite loop under the same
                        // ChangeName test.
                        if (MyMovie.ChangeName == ISceneNames.Scene)
                        {
                            MyScript.Append("B+=\"</span>" + HED.ER + "\";" + HED.E);
                        }

                    }

                }

                // Writes one hidden input per option group collected so far; its id matches the
                // GetElement lookup in the grouped option handlers, and its value is the checked
                // member's Content.
                if (OptionHidden.Count > 0)
                {
                    IDictionaryEnumerator OptionEnumerator = OptionHidden.GetEnumerator();
                    while (OptionEnumerator.MoveNext())
                    {
                        MyScript.Append("B+=\"<input id=\\\"" + ParentId + "C" + j + Tools.AttEncode(((string)OptionEnumerator.Key)) + "Hidden\\\" name=\\\"" + Tools.AttEncode(((string)OptionEnumerator.Key)) + "\\\" type=\\\"hidden\\\" value=\\\"" + Tools.AttEncode(((string)OptionEnumerator.Value)) + "\\\" />" + HED.ER + "\";" + HED.E);
                    }
                }



                // Top-level scenes close their form, adding a hidden _Drarevex input holding
                // Tools.Version, and then close the scene div.
                if (ParentId == null)
                {
                    if (HasForm == true)
                    {
                        MyScript.Append("B+=\"<input name=\\\"_Drarevex\\\" value=\\\"" + Tools.Version + "\\\" type=\\\"Hidden\\\" /></form>" + HED.ER + "\";" + HED.E);
                    }
                    MyScript.Append("B+=\"</div>" + HED.ER + "\";" + HED.E);
                }
            }
            // The text returned is script only; B must already exist wherever the caller places
            // it.
            return MyScript.ToString();
        }
    }
}
