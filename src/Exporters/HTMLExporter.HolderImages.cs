/*
 * Builds one string of script lines that set image, video and page sources on the exported
 * elements of a scene holder, and separately picks how an item is shown or hidden. SetHolderImages
 * walks every scene, layer and sprite. It looks up each sprite's library item and, by item type,
 * emits lines of the form B+="..."; followed by HED.ER and HED.E. Element names are built from the
 * parent id and the scene, layer and sprite indexes. Nested timelines recurse with the current
 * element name as their parent id, so names stay distinct at any depth. GetShowHideType is
 * independent: it maps an item's kind, rotation and text and border flags to one ShowHideTypes
 * value through a fixed order of checks.
 */
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Common;
using System.Collections.Generic;
using System;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        /// <summary>
        /// Returns the script for all qualifying sprites of Holder, or an empty string when there
        /// are no scenes or no sprite qualifies. RepeatButtons and RepeatCheckboxes are only handed
        /// to the lookup helpers and passed on to nested timelines. HED supplies the line endings
        /// and the HTML5 flag.
        /// </summary>
        static string SetHolderImages(ISceneHolder Holder, string ParentId, Dictionary<string, string> RepeatButtons, Dictionary<string, string> RepeatCheckboxes, HTMLExporterDetails HED)
        {
            HCStringBuilder code = new HCStringBuilder();
            Sprite sprite;
            Drarevex.Common.Animation.Scene scene;
            ILibraryItem Item;
            // url and spritename are declared once and overwritten for each sprite that reaches
            // them, so neither carries a value from one sprite to the next.
            string url = null;
            string spritename = null;
            for (int i = 0; i < Holder.SceneCount; i++)
            {
                scene = Holder[i];
                // Scenes go in ascending order, but layers and sprites are walked from the highest
                // index down. Within a scene, the last layer's last sprite is therefore emitted
                // first.
                for (int o = scene.LayerCount - 1; o >= 0; o--)
                {
                    for (int z = scene[o].Count - 1; z >= 0; z--)
                    {
                        sprite = scene[o][z];
                        // A sprite produces no output when its Count is zero, when it has no item
                        // name, or when the library does not hold that name.
                        if (sprite.Count > 0 && !string.IsNullOrEmpty(sprite.ItemName) && Holder.Library.Contains(sprite.ItemName))
                        {
                            Item = Holder.Library[sprite.ItemName];
                            if (Item != null)
                            {
                                // Element name: ParentId "T", scene 1, layer 2, sprite 0 gives
                                // "TC1L2S0". The emitted script refers to the element by exactly
                                // this name, so the scheme must match wherever the element itself
                                // is written.
                                spritename = ParentId + "C" + i + "L" + o + "S" + z;
                                // Inside this switch, continue applies to the enclosing sprite
                                // loop: it drops any remaining output for this sprite and moves to
                                // the next one, whereas break only ends the case.
                                switch (Item.Type)
                                {
                                    case LibraryItemTypes.BitmapItem:
                                        BitmapItem MyBitmap = (BitmapItem)Item;
                                        // Embedded bitmaps point src at the script variable named
                                        // by GetBase64VariableName; the others point it at MF plus
                                        // the exported file name. Inner quotes carry a backslash
                                        // because each emitted line is itself a quoted string
                                        // appended to B. For example, an external bitmap X with
                                        // file f.png yields B+="X.src=MF+\"f.png\"; then HED.ER,
                                        // then "; and then HED.E.
                                        if (MyBitmap.Embed)
                                        {
                                            code.Append("B+=\"" + spritename + ".src=" + GetBase64VariableName(sprite.ItemName) + ";" + HED.ER + "\";" + HED.E);
                                        }
                                        else
                                        {
                                            code.Append("B+=\"" + spritename + ".src=MF+\\\"" + GetImageFilename(sprite.ItemName, FindExport(Holder, sprite.ItemName)) + "\\\";" + HED.ER + "\";" + HED.E);
                                        }
                                        break;
                                    case LibraryItemTypes.Text:
                                        Text MyText = (Text)Item;
                                        // Text gets a source only when it is converted to an
                                        // image; otherwise this case emits nothing. Its external
                                        // file name carries a Text_ prefix.
                                        if (MyText.ConvertToImage)
                                        {
                                            if (MyText.Embed)
                                            {
                                                code.Append("B+=\"" + spritename + ".src=" + GetBase64VariableName(sprite.ItemName) + ";" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                code.Append("B+=\"" + spritename + ".src=MF+\\\"Text_" + GetImageFilename(sprite.ItemName, FindExport(Holder, sprite.ItemName)) + "\\\";" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        break;
                                    case LibraryItemTypes.Button:
                                    case LibraryItemTypes.InputButton:
                                        Button MyButton = (Button)Item;
                                        // CSS3-styled buttons take no image source, so the whole
                                        // sprite is skipped.
                                        if (MyButton.FillType == ButtonFillTypes.CSS3Style)
                                        {
                                            continue;
                                        }
                                        // For fills other than Image, the picture is the
                                        // repeat-button image that GetRepeatButtonImage finds in
                                        // RepeatButtons, with a Button_ prefix. MyButton.Embed chooses
                                        // between the script variable and the external file.
                                        if (MyButton.FillType != ButtonFillTypes.Image)
                                        {
                                            if (MyButton.Embed)
                                            {
                                                string Image = null;
                                                Image = "Button_" + GetBase64VariableName(GetRepeatButtonImage(RepeatButtons, sprite.ItemName));
                                                if (Image == null)
                                                {
                                                    continue;
                                                }
                                                code.Append("B+=\"" + spritename + ".src=" + Tools.AttEncode(Image) + ";" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                string Image = null;
                                                Image = "Button_" + GetImageFilename(GetRepeatButtonImage(RepeatButtons, sprite.ItemName), FindExport(Holder, GetRepeatButtonImage(RepeatButtons, sprite.ItemName)));
                                                if (Image == null)
                                                {
                                                    continue;
                                                }
                                                code.Append("B+=\"" + spritename + ".src=MF+\\\"" + Tools.AttEncode(Image) + "\\\";" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        else
                                        {
                                            // With an Image fill, the button's own MyButton.Image
                                            // library item is used, and CanEmbedImage, not
                                            // MyButton.Embed, picks variable or file. When MyButton.Image is
                                            // empty or missing from the library, Image stays null
                                            // and the sprite is skipped.
                                            if (CanEmbedImage(Holder, MyButton.Image))
                                            {
                                                string Image = null;
                                                if (!string.IsNullOrEmpty(MyButton.Image) && Holder.Library.Contains(MyButton.Image))
                                                {
                                                    Image = GetBase64VariableName(MyButton.Image);
                                                }
                                                if (Image == null)
                                                {
                                                    continue;
                                                }
                                                code.Append("B+=\"" + spritename + ".src=" + Tools.AttEncode(Image) + ";" + HED.ER + "\";" + HED.E);
                                            }
                                            else
                                            {
                                                string Image = null;
                                                if (!string.IsNullOrEmpty(MyButton.Image) && Holder.Library.Contains(MyButton.Image))
                                                {
                                                    Image = GetImageFilename(MyButton.Image, FindExport(Holder, MyButton.Image));
                                                }
                                                if (Image == null)
                                                {
                                                    continue;
                                                }
                                                code.Append("B+=\"" + spritename + ".src=MF+\\\"" + Tools.AttEncode(Image) + "\\\";" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        break;
                                    case LibraryItemTypes.YouTube:
                                        YouTube MyYouTube = (YouTube)Item;
                                        // A YouTube sprite without a video id is skipped.
                                        // Otherwise the id is trimmed, each enabled option appends
                                        // its flag, and the element's title is then copied from
                                        // its own src.
                                        if (string.IsNullOrEmpty(MyYouTube.VideoId))
                                        {
                                            continue;
                                        }
                                        url = "http://www.youtube.com/embed/" + MyYouTube.VideoId.Trim() + "?version=3&iv_load_policy=3&rel=0&showinfo=0&showsearch=0&modestbranding=1";
                                        if (MyYouTube.Loop)
                                        {
                                            // Looping also passes the same id as a one-item
                                            // playlist; for example, id "abc" appends
                                            // "&loop=1&playlist=abc".
                                            url += "&loop=1&playlist=" + MyYouTube.VideoId.Trim();
                                        }
                                        if (MyYouTube.AutoPlay)
                                        {
                                            url += "&autoplay=1";
                                        }
                                        if (!MyYouTube.ShowControls)
                                        {
                                            url += "&controls=0";
                                        }
                                        code.Append("B+=\"" + spritename + ".src=\\\"" + url + "\\\";" + HED.ER + "\";" + HED.E);
                                        code.Append("B+=\"" + spritename + ".title=" + spritename + ".src;" + HED.ER + "\";" + HED.E);
                                        break;
                                    case LibraryItemTypes.Vimeo:
                                        Vimeo MyVimeo = (Vimeo)Item;
                                        // Vimeo follows the YouTube pattern but has no controls
                                        // option, and the id goes into the URL untrimmed.
                                        if (string.IsNullOrEmpty(MyVimeo.VideoId))
                                        {
                                            continue;
                                        }
                                        url = "http://player.vimeo.com/video/" + MyVimeo.VideoId + "?title=0&byline=0&portrait=0";
                                        if (MyVimeo.Loop)
                                        {
                                            url += "&loop=1";
                                        }
                                        if (MyVimeo.AutoPlay)
                                        {
                                            url += "&autoplay=1";
                                        }
                                        code.Append("B+=\"" + spritename + ".src=\\\"" + url + "\\\";" + HED.ER + "\";" + HED.E);
                                        code.Append("B+=\"" + spritename + ".title=" + spritename + ".src;" + HED.ER + "\";" + HED.E);
                                        break;
                                    case LibraryItemTypes.Page:
                                        Page MyPage = (Page)Item;
                                        // Pages marked Preload, or with no URL, get no source
                                        // here. All other pages get src set to the URL as given,
                                        // and title copied from src.
                                        if (MyPage.Preload == true || string.IsNullOrEmpty(MyPage.Url))
                                        {
                                            continue;
                                        }
                                        code.Append("B+=\"" + spritename + ".src=\\\"" + MyPage.Url + "\\\";" + HED.ER + "\";" + HED.E);
                                        code.Append("B+=\"" + spritename + ".title=" + spritename + ".src;" + HED.ER + "\";" + HED.E);
                                        break;
                                    case LibraryItemTypes.IVideo:
                                        // Video and sound items emit a call to the function named
                                        // by GetFunctionName. The call passes the element name as
                                        // a string and the element itself, then 0, and for video
                                        // only a fourth argument, true.
                                        code.Append("B+=\"" + GetFunctionName("IVSetImg") + "(\\\"" + spritename + "\\\"," + spritename + ",0,true);" + HED.ER + "\";" + HED.E);
                                        break;
                                    case LibraryItemTypes.ISound:
                                        code.Append("B+=\"" + GetFunctionName("ISSetImg") + "(\\\"" + spritename + "\\\"," + spritename + ",0);" + HED.ER + "\";" + HED.E);
                                        break;
                                    case LibraryItemTypes.GIF:
                                        // GIF items always reference an external file from
                                        // GetGIFFilename; there is no embedded variant.
                                        code.Append("B+=\"" + spritename + ".src=MF+\\\"" + GetGIFFilename(sprite.ItemName) + "\\\";" + HED.ER + "\";" + HED.E);
                                        break;
                                    case LibraryItemTypes.ImageGrid:
                                        ImageGrid MyGrid = (ImageGrid)Item;
                                        // Each grid image p is found by element id spritename +
                                        // "i" + p, for example "TC1L2S0i3". Only images that
                                        // CanEmbedImage allows get a line, using the variable
                                        // named from the image name plus "Thumb"; the rest get no
                                        // source here.
                                        for (int p = 0; p < MyGrid.ImageList.Count; p++)
                                        {
                                            if (CanEmbedImage(Holder, MyGrid.ImageList[p].Name))
                                            {
                                                code.Append("B+=\"document.getElementById(\\\"" + spritename + "i" + p + "\\\").src=" + GetBase64VariableName(MyGrid.ImageList[p].Name + "Thumb") + ";" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                        break;
                                    case LibraryItemTypes.InputCheckbox:
                                    case LibraryItemTypes.InputRadioButton:
                                        {
                                            // Radio buttons share this case and are read as
                                            // InputCheckbox. Natively styled ones are skipped
                                            // entirely.
                                            InputCheckbox MyCheckbox = (InputCheckbox)Item;
                                            if (MyCheckbox.UseNativeStyle)
                                            {
                                                continue;
                                            }
                                            if (MyCheckbox.Embed)
                                            {
                                                string Image = null;
                                                // The checked state picks either the
                                                // CheckboxChecked_ or the Checkbox_ form of the
                                                // repeat-checkbox image found in RepeatCheckboxes.
                                                if (MyCheckbox.Checked)
                                                {
                                                    Image = "CheckboxChecked_" + GetBase64VariableName(GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName));
                                                }
                                                else
                                                {
                                                    Image = "Checkbox_" + GetBase64VariableName(GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName));
                                                }
                                                if (Image != null)
                                                {
                                                    code.Append("B+=\"" + spritename + ".src=" + Tools.AttEncode(Image) + ";" + HED.ER + "\";" + HED.E);
                                                }
                                                // An option that belongs to a named group also gets
                                                // its alt set to the unchecked image. This line is
                                                // written after src, so both values end up in the
                                                // output.
                                                if (MyCheckbox.Option && !string.IsNullOrEmpty(MyCheckbox.OptionGroup))
                                                {
                                                    Image = "Checkbox_" + GetBase64VariableName(GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName));
                                                    if (Image == null)
                                                    {
                                                        continue;
                                                    }
                                                    code.Append("B+=\"" + spritename + ".alt=" + Tools.AttEncode(Image) + ";" + HED.ER + "\";" + HED.E);
                                                }
                                            }
                                            else
                                            {
                                                // Same choices as the embedded branch, but src and
                                                // alt point at MF plus the exported file name
                                                // instead of a script variable.
                                                string Image = null;
                                                if (MyCheckbox.Checked)
                                                {
                                                    Image = "CheckboxChecked_" + GetImageFilename(GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName), FindExport(Holder, GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName)));
                                                }
                                                else
                                                {
                                                    Image = "Checkbox_" + GetImageFilename(GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName), FindExport(Holder, GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName)));
                                                }
                                                if (Image != null)
                                                {
                                                    code.Append("B+=\"" + spritename + ".src=MF+\\\"" + Tools.AttEncode(Image) + "\\\";" + HED.ER + "\";" + HED.E);
                                                }
                                                if (MyCheckbox.Option && !string.IsNullOrEmpty(MyCheckbox.OptionGroup))
                                                {
                                                    Image = "Checkbox_" + GetImageFilename(GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName), FindExport(Holder, GetRepeatCheckboxImage(RepeatCheckboxes, sprite.ItemName)));
                                                    if (Image == null)
                                                    {
                                                        continue;
                                                    }
                                                    code.Append("B+=\"" + spritename + ".alt=MF+\\\"" + Tools.AttEncode(Image) + "\\\";" + HED.ER + "\";" + HED.E);
                                                }
                                            }
                                            break;
                                        }
                                    case LibraryItemTypes.Timeline:
                                        // A nested timeline's own holder is processed recursively
                                        // with this sprite's name as the parent id. Sprite
                                        // "TC1L2S0" thus yields children such as "TC1L2S0C0L0S3",
                                        // and their lines are spliced in at this point.
                                        code.Append(SetHolderImages(((Timeline)Item).TimelineData, spritename, RepeatButtons, RepeatCheckboxes, HED));
                                        break;
                                    default:
                                        // Other item types produce output only in non-HTML5
                                        // exports, and only for Shapes or Shape items. The emitted
                                        // line is wrapped in the script condition
                                        // if(IE==-1&&!HasSVG), so the file source is assigned only
                                        // when that condition holds at run time. The file name is
                                        // prefixed with the shape's Type and an underscore.
                                        if (!HED.IsHTML5)
                                        {
                                            // Shapes is tested first, so an item that matches both
                                            // types takes this branch.
                                            if (Item is Shapes)
                                            {
                                                Shapes shape = (Shapes)Item;
                                                code.Append("if(IE==-1&&!HasSVG)" + "{" + "B+=\"" + spritename + ".src=MF+\\\"" + shape.Type + "_" + GetImageFilename(sprite.ItemName, FindExport(Holder, sprite.ItemName)) + "\\\";" + HED.ER + "\";" + "}" + HED.E);
                                            }
                                            else if (Item is Shape)
                                            {
                                                Shape shape = (Shape)Item;
                                                code.Append("if(IE==-1&&!HasSVG)" + "{" + "B+=\"" + spritename + ".src=MF+\\\"" + shape.Type + "_" + GetImageFilename(sprite.ItemName, FindExport(Holder, sprite.ItemName)) + "\\\";" + HED.ER + "\";" + "}" + HED.E);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // In a recursive call, the returned text becomes part of the parent holder's output.
            return code.ToString();
        }

        /// <summary>
        /// Returns one ShowHideTypes value. The checks run in order and the first match wins, so
        /// combined conditions must stay ahead of their simpler forms.
        /// </summary>
        private static ShowHideTypes GetShowHideType(ILibraryItem Item)
        {
            // && binds tighter than ||, so the last clause means a Button whose fill is not
            // CSS3Style. Shapes, bitmaps and such buttons return Shape regardless of their
            // rotation or text flags.
            if (Item.Type == LibraryItemTypes.Shape ||
                Item is Shape ||
                Item is Shapes ||
                Item.Type == LibraryItemTypes.BitmapItem ||
                Item is Button && ((Button)Item).FillType != ButtonFillTypes.CSS3Style)
            {
                return (ShowHideTypes.Shape);
            }
            else if (Item.RotateDivision == 0 &&
                Item.HasVerticalText)
            {
                // Vertical text with RotateDivision 0 returns VText even when the item also has a
                // web page.
                return (ShowHideTypes.VText);
            }
            else if (Item.RotateDivision == 90 &&
              Item.HasOuterBorder &&
              Item.HasVerticalText)
            {
                // With RotateDivision 90, border plus vertical text returns this value; border
                // alone falls through to Rotate90HasOuterBorder, and neither flag gives Rotate90.
                return (ShowHideTypes.Rotate90HasOuterBorderVText);
            }
            else if (Item.RotateDivision == 90 &&
              Item.HasVerticalText)
            {
                return (ShowHideTypes.Rotate90VText);
            }
            else if (Item.RotateDivision == 90 &&
              Item.HasOuterBorder)
            {
                return (ShowHideTypes.Rotate90HasOuterBorder);
            }
            else if (Item.RotateDivision == 90)
            {
                return (ShowHideTypes.Rotate90);
            }
            else if (Item.HasWebPage)
            {
                // Only RotateDivision values 0 and 90 are tested. Any other value, such as 45, and
                // 0 without vertical text, fall through to here: WebPage when HasWebPage is set,
                // otherwise Normal.
                return (ShowHideTypes.WebPage);
            }
            return (ShowHideTypes.Normal);
        }
    }
}
