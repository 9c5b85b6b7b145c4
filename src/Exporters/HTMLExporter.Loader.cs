/*
 * Builds the page script for the preloader. The script is written at two levels: plain statements
 * run as soon as the page script runs, and each "B+=" statement adds quoted text to B, which
 * becomes the bodies of the LoaderLoop, LoadImage and LoaderWaitLoop functions. LoaderLoop starts
 * a load for every sound and preloaded image and raises Total once for each load the loader must
 * wait for. LoadImage raises LoaderIndex when a waited image loads or fails. LoaderWaitLoop runs
 * on a timer: it redraws the progress display until LoaderIndex reaches Total, then hides the
 * loader and schedules Loop.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common;
using Languages = Drarevex.Core.Languages;
using Utilities = Drarevex.Core.Utilities;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        private static string LoaderLoop(Movie MyMovie, string Name, Dictionary<string, ExporterImageDetails> ImageDetails, Dictionary<string, string> RepeatButtons, HTMLExporterDetails HED)
        {
            // Because && binds tighter than ||, the Default loader type always shows the bar; a
            // Custom loader shows it only when enabled and both sizes are at least 1. For example,
            // a Custom bar sized 0 by 5 gives false.
            bool ShowBar = (MyMovie.Loader.ShowLoaderBar && MyMovie.Loader.LoaderType==LoaderTypes.Custom) && ((MyMovie.Loader.LoaderBarSize.X >= 1) && (MyMovie.Loader.LoaderBarSize.Y >= 1)) || (MyMovie.Loader.LoaderType == LoaderTypes.Default);
            bool ShowPercent = (MyMovie.Loader.ShowLoaderPercentage && MyMovie.Loader.LoaderType==LoaderTypes.Custom);
            bool ShowText = (MyMovie.Loader.ShowLoaderText && MyMovie.Loader.LoaderType == LoaderTypes.Custom) && !string.IsNullOrEmpty(MyMovie.Loader.LoaderText);
            // The image counts as shown when Loader.ShowDrarevex is set, whatever the loader type, or
            // when a Custom loader names an image that is in the library.
            bool ShowImage = (Loader.ShowDrarevex || (MyMovie.Loader.ShowLoaderImage && MyMovie.Loader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyMovie.Loader.LoaderImage) && MyMovie.Library.Contains(MyMovie.Loader.LoaderImage)));
            HCStringBuilder LoaderScript = new HCStringBuilder();
            // Widgets and movies whose loader type is None get no preloader, and the method
            // returns an empty string.
            if (!HED.IsWidget && MyMovie.Loader.LoaderType != LoaderTypes.None)
            {
                // Plain statement, so at run time the whole preloader, including the Total count
                // below, depends on ShowLoader; it is closed by the last append inside this block.
                LoaderScript.Append("if(ShowLoader){" + HED.E);
                // HED.ER ends each line inside the quoted text that goes into B, while HED.E ends
                // each plain statement.
                LoaderScript.Append("B+=\"function " + GetFunctionName("LoaderLoop") + "(){" + HED.ER + "\";" + HED.E);
                if (HED.ShowErrors)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"LoaderLoop\\\";" + HED.ER + "\";" + HED.E);
                }
                // The enumerator is taken here and used in the first image pass, then taken again
                // for the second pass, because the first pass uses it up.
                Dictionary <string,ExporterImageDetails>.Enumerator ImageEnumerator=ImageDetails.GetEnumerator();
                //Variables
                LoaderScript.Append("T=0;" + HED.E);
                if (HED.SoundsUsed.Count > 0)
                {
                    Dictionary<string,bool>.Enumerator SoundEnumerator = HED.SoundsUsed.GetEnumerator();
                    while (SoundEnumerator.MoveNext())
                    {
                        if (MyMovie.Library.Contains(SoundEnumerator.Current.Key))
                        {
                            // Total++ is a plain statement, so counting happens at run time, and
                            // only sounds found in the library are counted or loaded.
                            LoaderScript.Append(GetVariableName("Total")+"++;" + HED.E);
                            // Every library entry named in SoundsUsed must be a SoundItem, or the
                            // cast throws.
                            SoundItem MySound = (SoundItem)MyMovie.Library[SoundEnumerator.Current.Key];
                            if (!SoundEnumerator.Current.Value)
                            {
                                // A false entry passes a flag for whether an Ogg file exists and a
                                // timeout in milliseconds, so an AudioTimeout of 5 becomes 5000.
                                LoaderScript.Append("B+=\"" + GetFunctionName("LoadSound") + "(\\\"" + SoundEnumerator.Current.Key + "\\\"," + (!string.IsNullOrEmpty(MySound.OggFile)).ToString().ToLower() + ",null,null," + (MyMovie.Loader.AudioTimeout * 1000).ToString() + ");" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                // A true entry passes the MP3 and Ogg URLs and a fixed timeout of
                                // 10000, with the Ogg flag taken from whether OggUrl is set.
                                LoaderScript.Append("B+=\"" + GetFunctionName("LoadSound") + "(\\\"" + SoundEnumerator.Current.Key + "\\\"," + (!string.IsNullOrEmpty(MySound.OggUrl)).ToString().ToLower() + ",\\\"" + MySound.MP3Url + "\\\",\\\"" + MySound.OggUrl + "\\\",10000);" + HED.ER + "\";" + HED.E);
                            }
                        }
                    }
                }
                bool HasSVG = false;
                // Images are counted and started here only when the export is not HTML5; the
                // button-state pass below runs in both cases.
                if (!HED.IsHTML5)
                {
                    while (ImageEnumerator.MoveNext())
                    {
                        if (ImageEnumerator.Current.Value.Preload)
                        {
                            // HasSVG is reset for each item so that the closing brace added below
                            // only closes a guard opened for that same item.
                            HasSVG = false;
                            if (ImageEnumerator.Current.Value.IsShape)
                            {
                                HasSVG = true;
                                // Shapes are counted and loaded only when IE is -1 and HasSVG is
                                // false at run time, so Total stays equal to the loads actually
                                // started.
                                LoaderScript.Append("if(IE==-1&&!HasSVG){" + HED.E);
                            }
                            ILibraryItem MyItem = MyMovie.Library[ImageEnumerator.Current.Key];
                            // Button or SVG details whose library item is neither a bitmap nor a
                            // GIF load the Button_ file; entries in RepeatButtons are skipped
                            // entirely and are not counted.
                            if ((ImageEnumerator.Current.Value.ItemType == LibraryItemTypes.Button || ImageEnumerator.Current.Value.ItemType == LibraryItemTypes.SVG) && (MyItem.Type!=LibraryItemTypes.Bitmap && MyItem.Type!=LibraryItemTypes.GIF))
                            {
                                if (!RepeatButtons.ContainsKey(ImageEnumerator.Current.Key))
                                {
                                    LoaderScript.Append(GetVariableName("Total") + "++;" + HED.E);
                                    // The second argument, Wait, is true, so this load raises
                                    // LoaderIndex when it finishes, matching the Total++ just
                                    // before it.
                                    LoaderScript.Append("B+=\"" + GetFunctionName("LoadImage") + "(MF+\\\"Button_" + GetImageFilename(ImageEnumerator.Current.Key, ImageEnumerator.Current.Value.ImageExport) + "\\\",true,false);" + HED.ER + "\";" + HED.E);
                                }
                            }
                            else
                            {
                                LoaderScript.Append(GetVariableName("Total") + "++;" + HED.E);
                                // Shapes and vectors use a file name prefixed with the item type
                                // and an underscore; GIFs use their own file name.
                                if (HasSVG || ImageEnumerator.Current.Value.ItemType==LibraryItemTypes.Vector)
                                {
                                    LoaderScript.Append("B+=\"" + GetFunctionName("LoadImage") + "(MF+\\\"" + ImageEnumerator.Current.Value.ItemType + "_" + GetImageFilename(ImageEnumerator.Current.Key, ImageEnumerator.Current.Value.ImageExport) + "\\\",true,false);" + HED.ER + "\";" + HED.E);
                                }
                                else if (ImageEnumerator.Current.Value.ItemType == LibraryItemTypes.GIF)
                                {
                                    LoaderScript.Append("B+=\"" + GetFunctionName("LoadImage") + "(MF+\\\"" + GetGIFFilename(ImageEnumerator.Current.Key) + "\\\",true,false);" + HED.ER + "\";" + HED.E);
                                }
                                else
                                {
                                    // The third argument is true only when the movie shows its
                                    // background image on the loader and this image is that
                                    // background, so LoadImage applies it to the page when it
                                    // arrives.
                                    LoaderScript.Append("B+=\"" + GetFunctionName("LoadImage") + "(MF+\\\"" + GetImageFilename(ImageEnumerator.Current.Key, ImageEnumerator.Current.Value.ImageExport) + "\\\",true," + Tools.StringToLower((MyMovie.Loader.ShowBackgroundImage && ImageEnumerator.Current.Value.BackgroundImage).ToString()) + ");" + HED.ER + "\";" + HED.E);
                                }
                            }
                            if (HasSVG)
                            {
                                LoaderScript.Append("}" + HED.E);
                            }
                        }
                    }
                }
                // Second pass over all preloaded button images: their over and press states load
                // with Wait false, so they are neither counted nor waited for.
                ImageEnumerator = ImageDetails.GetEnumerator();
                while (ImageEnumerator.MoveNext())
                {
                    if (ImageEnumerator.Current.Value.Preload)
                    {
                        ILibraryItem MyItem = MyMovie.Library[ImageEnumerator.Current.Key];
                        if ((ImageEnumerator.Current.Value.ItemType == LibraryItemTypes.Button || ImageEnumerator.Current.Value.ItemType== LibraryItemTypes.SVG) && (MyItem.Type != LibraryItemTypes.Bitmap && MyItem.Type != LibraryItemTypes.GIF) && !RepeatButtons.ContainsKey(ImageEnumerator.Current.Key))
                        {
                            if (ImageEnumerator.Current.Value.HasMouseOver)
                            {
                                // The over state is loaded only for images with a mouse-over; the
                                // press state is always loaded.
                                LoaderScript.Append("B+=\"" + GetFunctionName("LoadImage") + "(MF+\\\"ButtonOver_" + GetImageFilename(ImageEnumerator.Current.Key, ImageEnumerator.Current.Value.ImageExport) + "\\\",false,false);" + HED.ER + "\";" + HED.E);
                            }
                            LoaderScript.Append("B+=\"" + GetFunctionName("LoadImage") + "(MF+\\\"ButtonPress_" + GetImageFilename(ImageEnumerator.Current.Key, ImageEnumerator.Current.Value.ImageExport) + "\\\",false,false);" + HED.ER + "\";" + HED.E);
                        }
                    }
                }
                if (HED.ShowErrors)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"LoadingContent\\\";" + HED.ER + "\";" + HED.E);
                }
                // LoaderLoop ends by scheduling the first LoaderWaitLoop run after TimerGap.
                LoaderScript.Append("B+=\"" + GetVariableName("Timer") + "=window.setTimeout(\\\"" + GetFunctionName("LoaderWaitLoop") + "();\\\"," + TimerGap.ToString() + ");" + HED.ER + "\";" + HED.E);
                LoaderScript.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                //Load Image
                LoaderScript.Append("B+=\"function " + GetFunctionName("LoadImage") + "(Filename,Wait,BackgroundImage){" + HED.ER + "\";" + HED.E);
                string LImageError=null;
                if (HED.ShowErrors)
                {
                    // Apostrophes in the translated message are escaped so that, after both levels
                    // of quoting, they do not end the alert's single-quoted text. When ShowErrors
                    // is false, LImageError stays null and adds nothing to the strings below.
                    LImageError = "alert('" + Languages.Lang.Get("ErrorLoadImage").Replace("'", "\\\\'") + " : '+this.src);";
                }
                // For IE versions above 8 the image is also attached to the body as a 1px
                // absolutely positioned element.
                LoaderScript.Append("B+=\"var I=document.createElement(\\\"img\\\");if(IE>8){I.style.cssText=\\\"position:absolute;width:1px;height:1px;display:block;\\\";document.getElementsByTagName(\\\"body\\\")[0].appendChild(I);}" + HED.ER + "\";" + HED.E);
                // The BackgroundImage branch is emitted only when the movie has a background image
                // and shows it on the loader; the else branch opened below is closed again further
                // down.
                if (MyMovie.Loader.ShowBackgroundImage && !string.IsNullOrEmpty(MyMovie.BackgroundImage))
                {
                    LoaderScript.Append("B+=\"if(BackgroundImage){" + HED.ER + "\";" + HED.E);
                    // None and the repeat modes set a CSS background-image, with repeat-x or
                    // repeat-y for the repeat modes; any other scale sets src on the background
                    // element instead.
                    switch (MyMovie.BackgroundImageScale)
                    {
                        case Utilities.BackImageScale.None:
                            LoaderScript.Append("B+=\"if(Wait){I.onload=function(){" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "');\\\";" + GetFunctionName("ResizedBackground") + "();" + GetVariableName("LoaderIndex") + "++;};I.onerror=function(){" + GetVariableName("LoaderIndex") + "++;" + LImageError + "};}" + HED.ER + "\";" + HED.E);
                            break;
                        case Utilities.BackImageScale.RepeatX:
                            LoaderScript.Append("B+=\"if(Wait){I.onload=function(){" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "');background-repeat:repeat-x;\\\";" + GetFunctionName("ResizedBackground") + "();" + GetVariableName("LoaderIndex") + "++;};I.onerror=function(){" + GetVariableName("LoaderIndex") + "++;" + LImageError + "};}" + HED.ER + "\";" + HED.E);
                            break;
                        case Utilities.BackImageScale.RepeatY:
                            LoaderScript.Append("B+=\"if(Wait){I.onload=function(){" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"background-image:url('\\\"+MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "');background-repeat:repeat-y;\\\";" + GetFunctionName("ResizedBackground") + "();" + GetVariableName("LoaderIndex") + "++;};I.onerror=function(){" + GetVariableName("LoaderIndex") + "++;" + LImageError + "};}" + HED.ER + "\";" + HED.E);
                            break;
                        default:
                            LoaderScript.Append("B+=\"if(Wait){I.onload=function(){" + GetVariableName("BackgroundImage") + ".src=MF+\\\"" + GetImageFilename(MyMovie.BackgroundImage, FindExport(MyMovie, MyMovie.BackgroundImage)) + "\\\";" + GetFunctionName("ResizedBackground") + "();" + GetVariableName("LoaderIndex") + "++;};I.onerror=function(){" + GetVariableName("LoaderIndex") + "++;" + LImageError + "};}" + HED.ER + "\";" + HED.E);
                            break;
                    }
                    LoaderScript.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                }
                // onerror raises LoaderIndex too, so a failed image still counts as finished and
                // the loader does not wait on it forever. Images loaded with Wait false get no
                // handlers.
                LoaderScript.Append("B+=\"if(Wait){I.onload=function(){" + GetVariableName("LoaderIndex") + "++;};I.onerror=function(){" + GetVariableName("LoaderIndex") + "++;" + LImageError + "};}" + HED.ER + "\";" + HED.E);
                if (MyMovie.Loader.ShowBackgroundImage && !string.IsNullOrEmpty(MyMovie.BackgroundImage))
                {
                    LoaderScript.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                }
                // src is assigned only after the handlers are attached, so an immediate load still
                // reaches them.
                LoaderScript.Append("B+=\"I.src=Filename;" + HED.ER + "\";" + HED.E);
                LoaderScript.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                //Loader Wait Loop
                LoaderScript.Append("B+=\"function " + GetFunctionName("LoaderWaitLoop") + "(){" + HED.ER + "\";" + HED.E);
                if (HED.ShowErrors)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"LoaderWaitLoop\\\";" + HED.ER + "\";" + HED.E);
                }
                // Plain statement: the progress display code goes into B only when Total is above
                // zero at run time, which also keeps the percentage from dividing by zero.
                LoaderScript.Append("if(" + GetVariableName("Total") + ">0){" + HED.E);
                if (ShowBar || ShowPercent)
                {
                    // Total is inserted into the quoted text as its run-time value. With Total 4
                    // and LoaderIndex 3 the result is 75, and Math.min caps it at 100 if
                    // LoaderIndex ever passes Total.
                    LoaderScript.Append("B+=\"var Percent=Math.round(Math.min(100,(" + GetVariableName("LoaderIndex") + "*100)/\"+" + GetVariableName("Total") + "+\"));" + HED.ER + "\";" + HED.E);
                }
                if (ShowBar)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("LoaderBar") + ".style.width=Percent+\\\"%\\\";" + HED.ER + "\";" + HED.E);
                }
                if (ShowPercent)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("LoaderPercent") + ".innerHTML=Percent+\\\"%\\\";" + HED.ER + "\";" + HED.E);
                }
                // The loader box is shown and placed on every tick only if it has a bar,
                // percentage, text or image to show.
                if (ShowBar || ShowPercent || ShowText || ShowImage)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("Loader") + ".style.display=" + GetVariableName("Visible") + ";" + HED.ER + "\";" + HED.E);
                    // The free space, PageWidth minus the width of L, is scaled by CenterX/100. A
                    // CenterX of 50 gives 0.5, placing the box halfway across that space.
                    LoaderScript.Append("B+=\"" + GetVariableName("Loader") + ".style.left=Math.round((" + GetVariableName("PageWidth") + "-L.clientWidth)*" + ToDoubleString(((int)MyMovie.Loader.CenterX) * 0.01) + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    LoaderScript.Append("B+=\"" + GetVariableName("Loader") + ".style.top=Math.round((" + GetVariableName("PageHeight") + "-L.clientHeight)*" + ToDoubleString(((int)MyMovie.Loader.CenterY) * 0.01) + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                }
                LoaderScript.Append("}" + HED.E);
                // The background is resized on every tick while loading, so it follows page size
                // changes.
                if (MyMovie.Loader.ShowBackgroundImage && !string.IsNullOrEmpty(MyMovie.BackgroundImage))
                {
                    LoaderScript.Append("B+=\"" + GetFunctionName("ResizedBackground") + "();" + HED.ER + "\";" + HED.E);
                }
                // Loading is complete once LoaderIndex reaches the Total count inserted here. With
                // no loads, Total is 0 and playback starts on the first tick.
                LoaderScript.Append("B+=\"if(" + GetVariableName("LoaderIndex") + ">=\"+" + GetVariableName("Total") + "+\"){" + HED.ER + "\";" + HED.E);
                if (ShowBar || ShowText || ShowPercent || ShowImage)
                {
                    LoaderScript.Append("B+=\"" + GetVariableName("Loader") + ".style.display=" + GetVariableName("Hidden") + ";" + HED.ER + "\";" + HED.E);
                }
                // On completion, SetImages runs, LTime records the start time and the movie's
                // OnStart script runs, all before Loop is scheduled.
                LoaderScript.Append("B+=\"" + GetFunctionName("SetImages") + "();" + HED.ER + "\";" + HED.E);
                LoaderScript.Append("B+=\"" + GetVariableName("LTime") + "=new Date();" + HED.ER + "\";" + HED.E);
                if (!string.IsNullOrEmpty(MyMovie.OnStart))
                {
                    AddScriptToB(LoaderScript, MyMovie.OnStart, "~OnStart", HED);
                }
                LoaderScript.Append("B+=\"" + GetVariableName("Timer") + "=window.setTimeout(\\\"" + GetFunctionName("Loop") + "();\\\"," + TimerGap.ToString() + ");" + HED.ER + "\";" + HED.E);
                LoaderScript.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                // Until then, LoaderWaitLoop schedules itself again every TimerGap.
                LoaderScript.Append("B+=\"" + GetVariableName("Timer") + "=window.setTimeout(\\\"" + GetFunctionName("LoaderWaitLoop") + "();\\\"," + TimerGap.ToString() + ");" + HED.ER + "\";" + HED.E);
                // Closes the completion if/else and the LoaderWaitLoop function in B; the next
                // append closes the ShowLoader block.
                LoaderScript.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                LoaderScript.Append("}" + HED.E);
            }
            return LoaderScript.ToString();
        }
    }
}
