/*
 * Produces, as text, a browser script for the exported page: first a mobile check, then a function
 * that tests the browser's features and builds the page's full markup in a script variable B, one
 * `B+=` line at a time. Clear resets the shared static Has flags and name lists, which must be set
 * for the current movie before CreateMovie reads them to decide which checks and helpers to emit.
 * CreateMovie appends the output of many helpers in a fixed order: styles, shared functions,
 * audio, images, scripts, the Load function, loader, resize and loop functions, and finally the
 * body. Linked stylesheets are also written to disk as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace DalraNia.Exporters
{
    /// <summary>
    /// Exporter to HTML
    /// </summary>
    internal partial class HTMLExporter
    {
        /// <summary>
        /// Clear out any saved values
        /// </summary>
        private static void Clear()
        {
            // Empties the function and variable name lists and the extension map, so nothing from
            // the previous export carries into the next one.
            MyFuncNames.Clear();
            MyVarNames.Clear();
            MyChangeExtension.Clear();

            // Reset Has
            HasFullscreen = false;
            // Every feature flag goes back to false. CreateMovie and its helpers emit
            // feature-specific script only when a flag is true, so a stale true value would add
            // checks for a feature the new movie doesn't use.
            HasStates = false;
            HasTimeline = false;
            HasImageGrid = false;
            HasImageSequence = false;
            HasImageViewer = false;
            HasPage = false;
            HasVimeo = false;
            HasYouTube = false;
            HasVideo = false;
            HasOpacity = false;
            HasRotate = false;
            HasSkew = false;
            HasScenes = false;
            HasPivot = false;
            HasCustomStyles = false;
            HasSVG = false;
            HasButton = false;
            HasCheckbox = false;
            HasText = false;
            HasFlipH = false;
            HasFlipV = false;
            HasMovieTimelineSounds = false;
            HasFrameScripts = false;
            HasTimelineSounds = false;
            HasToggle = false;
            HasCursorNone = false;
            HasFocus = false;
            HasOuterBorder = false;
            HasKeys = false;
            HasPlaceHolder = false;
            HasMouseButton = false;
            HasMp4Url = false;
            HasWebMUrl = false;
            HasOggUrl = false;
            HasOggAudio = false;
        }

        /// <summary>
        /// Writes the Create Move function
        /// </summary>
        /// <param name="MyMovie">Movie to use</param>
        /// <param name="Name">Name</param>
        /// <param name="Folder">File path</param>
        /// <param name="ImageFolder">Folder for images</param>
        /// <param name="ImageDetails">Dictionary of image file details</param>
        /// <param name="ButtonScripts">Common button script functions</param>
        /// <param name="ScriptsUsed">Dictionary of all scripts used</param>
        /// <param name="RepeatButtons">Cache of the Repeat Button values that may have been cleared</param>
        /// <param name="RepeatCheckboxes">Cache of the Repeat Button values that may have been cleared</param>
        /// <param name="GoogleFonts">Dictionary of google fonts</param>
        /// <param name="EmbeddedImages">Embedded images</param>
        /// <param name="Orientation">"" for None, "Landscape", or "Portrait"</param>
        /// <param name="HED">HTML Exporter Details</param>
        private static string CreateMovie(Movie MyMovie, string Name, string Folder, string ImageFolder, Dictionary<string, ExporterImageDetails> ImageDetails, string ButtonScripts,
            Dictionary<string, bool> ScriptsUsed, Dictionary<string, string> RepeatButtons, Dictionary<string, string> RepeatCheckboxes, Dictionary<string, bool>  GoogleFonts,
            string EmbeddedImages, string Orientation, HTMLExporterDetails HED)
        {
            // B is the C# builder for the generated script. The generated script also has its own
            // variable named B, which holds the page markup.
            HCStringBuilder B = new HCStringBuilder();

            // Mob sits outside the generated function and is true when sessionStorage.mobile is
            // set or when the user agent matches one of the listed mobile names.
            B.Append("var Mob=((sessionStorage&&sessionStorage.mobile)!=undefined)||(navigator.userAgent.match(/iPad|iPhone|iPod|Android|Blackberry|Nokia|Mobi/i) != null);" + HED.E);

            if (HED.IsWidget || HED.UsePlugins)
            {
                // Android stays -1 unless the user agent has no "Trident" and contains "Android
                // x.y". parseInt keeps only the major number, so "Android 4.4.2" gives 4.
                B.Append("var Android=-1;if(navigator.userAgent.indexOf(\"Trident\")==-1){" +
                    "var match = navigator.userAgent.match(/Android\\s([0-9\\.]*)/);if(match){Android=parseInt(match[1]);}}" + HED.E);
            }

            // At run time, ShowLoader decides whether Load runs the loader loop or starts playback
            // directly.
            B.Append("function " + GetFunctionName("CreateMovie") + "(ShowLoader){" + HED.E);

            B.Append("var UA=navigator.userAgent;" + HED.E);

            // IE, Firefox, Safari, Chrome
            if (HasSVG || HED.SoundsUsed.Count > 0 || HasVideo)
            {
                // Browser versions are parsed only when SVG, sounds or video need them. Otherwise
                // only IE is declared, because the lines below always read IE.
                B.Append("var IE=-1,Firefox=-1,Safari=-1,Chrome=-1;" + HED.E);

                // Each version is parsed from three characters after the marker. "Firefox/45.0"
                // reads "45." and gives 45, and "Chrome/120.0" gives 120. Chrome is tested before
                // Safari because Chrome user agents also contain "Safari".
                B.Append("if(UA.indexOf(\"Firefox/\")>-1){var FV=UA.indexOf(\"Firefox/\");if(FV>-1){Firefox=parseFloat(UA.substr(FV+8,3));}}" + HED.E);
                B.Append("if(Firefox==-1&&UA.indexOf(\"Chrome/\")>-1){var CV=UA.indexOf(\"Chrome/\");if(CV>-1){Chrome=parseFloat(UA.substr(CV+7,3));}}" + HED.E);
                // Safari takes its number from "Version/", so "Version/5.1.7" gives 5.1.
                B.Append("if(Firefox==-1&&Chrome==-1&&UA.indexOf(\"Safari\")>-1){var V=UA.indexOf(\"Version/\");if(V>-1){Safari=parseFloat(UA.substr(V+8,3));}}" + HED.E);
            }
            else
            {
                B.Append("var IE=-1;" + HED.E);
            }

            // RegExp.$1 holds the first group of the last match, so "MSIE 8.0" sets IE to 8. A
            // user agent with "Trident" but no "MSIE" is given 10.
            B.Append("if(UA.indexOf(\"MSIE\")>-1){var RE=new RegExp(\"MSIE ([0-9]{1,}[\\.0-9]{0,})\");if(RE.exec(UA)!=null){IE=parseFloat(RegExp.$1);}}" + HED.E);
            B.Append("if(IE==-1&&UA.indexOf(\"Trident\")>-1){IE=10;}" + HED.E);
            

            if (HasSVG)
            {
                if (!HED.IsHTML5)
                {
                    // Non-HTML5 output trusts the version thresholds, or DOM feature support for
                    // SVG 1.1 when the browser is unknown. HTML5 output assumes SVG.
                    B.Append("var HasSVG=IE>=9||Firefox>=4||Safari>=5.1||Chrome>=16||document.implementation.hasFeature(\"http://www.w3.org/TR/SVG11/feature#BasicStructure\", \"1.1\");" + HED.E);
                }
                else
                {
                    B.Append("var HasSVG=true;" + HED.E);
                }
            }

            if (HasPlaceHolder) 
            {
                // Support for placeholders is taken from whether a new input element has a
                // placeholder property.
                B.Append("var TestPH=document.createElement(\"input\");" + HED.E);
                B.Append("var " + GetVariableName("HasPlaceHolders") + "=TestPH.placeholder!=undefined;" + HED.E);
            }
            
            if (HasVideo)
            {
                B.Append("var TestVideo=document.createElement(\"video\");" + HED.E);
                // Mobile browsers always count as having video. Elsewhere canPlayType must exist
                // and at least one format the movie uses must return a non-empty answer.
                B.Append("var HasVideo=Mob||(((TestVideo.canPlayType)? true : false)&&(");

                bool HasCriteria = false;

                // MP4 is also tested when neither WebM nor Ogg is used, so the bracket is never
                // left empty. With only WebM and Ogg, the result is webm!=""||ogg!="".
                if (HasMp4Url || (!HasWebMUrl && !HasOggUrl))
                {
                    B.Append("TestVideo.canPlayType(\"video/mp4\")!=\"\"");
                    HasCriteria = true;
                }
                if (HasWebMUrl)
                {
                    // HasCriteria puts "||" only between tests, never before the first one.
                    if (HasCriteria)
                    {
                        B.Append("||");
                    }
                    B.Append("TestVideo.canPlayType(\"video/webm\")!=\"\"");
                    HasCriteria = true;
                }
                if (HasOggUrl)
                {
                    if (HasCriteria)
                    {
                        B.Append("||");
                    }
                    B.Append("TestVideo.canPlayType(\"video/ogg\")!=\"\"");
                    HasCriteria = true;
                }

                B.Append("));" + HED.E);
            }

            // Audio checks are made only for native audio. The Safari variable they read always
            // exists here, because sounds in use also trigger the version block above.
            if (HED.SoundsUsed.Count > 0 && !HED.UsePlugins)
            {
                B.Append("var TestAudio=document.createElement(\"audio\");" + HED.E);
                // On mobile Safari above 6, HasWebAudio is true, and that forces both HasMp3Audio
                // and HasOggAudio to false.
                B.Append("var HasWebAudio=(Safari>6&&UA.indexOf(\"Mobile\")>-1);" + HED.E);
                // The checks reject both "no" and "" from canPlayType, so only "maybe" or
                // "probably" count as support.
                B.Append("var HasMp3Audio=(!HasWebAudio)&&(Mob||( ((TestAudio.canPlayType)? true : false)&&\"no\"!=TestAudio.canPlayType(\"audio/mpeg\")&&\"\"!=TestAudio.canPlayType(\"audio/mpeg\") ));" + HED.E);
                if (HasOggAudio)
                {
                    B.Append("var HasOggAudio=(!HasWebAudio)&&((TestAudio.canPlayType)? true : false)&&\"no\"!=TestAudio.canPlayType(\"audio/ogg\")&&\"\"!=TestAudio.canPlayType(\"audio/ogg\");" + HED.E);
                }
                else
                {
                    // HasOggAudio is still declared as false, so generated code that reads it
                    // finds a defined value.
                    B.Append("var HasOggAudio=false;" + HED.E);
                }
            }

            // Touch needs a mobile device or a screen width of at most 480, and the document must
            // also support ontouchstart.
            B.Append("var HasTouch=(Mob|| screen.width <= 480)&&('ontouchstart' in document.documentElement);" + HED.E);

            // These hold event attribute names for later markup. On touch devices, MouseOver and
            // MouseOut hold code that calls the element's own mouse handlers, because touch
            // doesn't fire those handlers itself.
            B.Append("var MouseDown,MouseUp,MouseMove,MouseOver=\"\",MouseOut=\"\";" +
                "if(HasTouch){MouseDown=\"ontouchstart\";MouseUp=\"ontouchend\";MouseMove=\"ontouchmove\";" +
                "MouseOver=\"if(this.onmouseover){this.onmouseover();}\";MouseOut=\"if(this.onmouseout){this.onmouseout();}\";}else{MouseDown=\"onmousedown\";MouseUp=\"onmouseup\";MouseMove=\"onmousemove\";}" + HED.E);

            if (MyMovie.TransparentBackground)
            {
                // BackgroundColor is a shared static field that helpers called later read.
                BackgroundColor = "transparent";
            }
            else
            {
                BackgroundColor = Tools.FromColor(MyMovie.BackColor);
            }

            // Image Folder Name
            if (string.IsNullOrEmpty(HED.ImageFolderName))
            {
                B.Append("var MF=\"\";" + HED.E);
            }
            else
            {
                // MF is the folder prefix for page resources. A folder named "img" gives "img/",
                // and no folder gives an empty prefix.
                B.Append("var MF=\"" + HED.ImageFolderName + "/\";" + HED.E);
            }

            // For use with Stack Trace
            B.Append("var B=\"\";" + HED.E);

            // The doctype is written as "<!DOC"+"TYPE". Plugin exports always get the HTML5
            // doctype. Other exports choose it in the browser: HTML5 when audio elements have
            // canPlayType, otherwise XHTML 1.0 Transitional.
            if (HED.UsePlugins)
            {
                B.Append("B+=\"<!DOC\"+\"TYPE html>" + HED.ER + "\";" + HED.E);
            }
            else
            {
                B.Append("if(document.createElement(\"audio\").canPlayType){" + HED.E);
                B.Append("B+=\"<!DOC\"+\"TYPE html>" + HED.ER + "\";" + HED.E);
                B.Append("}else{" + HED.E);
                B.Append("B+=\"<!DOC\"+\"TYPE html PUBLIC \\\"-//W3C//DTD XHTML 1.0 Transitional//EN\\\" \\\"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\\\">" + HED.ER + "\";" + HED.E);
                B.Append("}" + HED.E);
            }

            if (!HED.IsHTML5)
            {
                // For non-HTML5 output, IE below 9 gets a root element with the VML namespace. The
                // else branch opened here is closed by the matching IsHTML5 test below.
                B.Append("if(IE>-1&&IE<9){" + HED.E);
                B.Append("B+=\"<html xmlns=\\\"http://www.w3.org/1999/xhtml\\\" xmlns:v=\\\"VML\\\" >" + HED.ER + "\";" + HED.E);
                B.Append("}else{" + HED.E);
            }

            // Manifest file For cache
            string Manifest = null;
            if (HED.AllowCacheOffline)
            {
                // With offline caching, the root element gets a manifest attribute named after the
                // export, such as "Demo_Cache.appcache".
                Manifest = " manifest=\\\"" + Name + "_Cache.appcache\\\"";
            }

            B.Append("B+=\"<html xmlns=\\\"http://www.w3.org/1999/xhtml\\\" xmlns:svg=\\\"http://www.w3.org/2000/svg\\\"" + Manifest + " >" + HED.ER + "\";" + HED.E);
            if (!HED.IsHTML5)
            {
                B.Append("}" + HED.E);
            }

            B.Append("B+=\"<head>" + HED.ER + "\";" + HED.E);
            // The title falls back to the export name, and either value is HTML-encoded.
            if (string.IsNullOrEmpty(MyMovie.Title))
            {
                B.Append("B+=\"<title>" + Tools.HtmlEncode(Name) + "</title>" + HED.ER + "\";" + HED.E);
            }
            else
            {
                B.Append("B+=\"<title>" + Tools.HtmlEncode(MyMovie.Title) + "</title>" + HED.ER + "\";" + HED.E);
            }
            B.Append("B+=\"<meta http-equiv=\\\"Content-Type\\\" content=\\\"text/html; charset=UTF-8\\\" />" + HED.ER + "\";" + HED.E);
            
            if (!HED.IsHTML5)
            {
                B.Append("if(IE>-1&&IE<9){" + HED.E);
                B.Append("B+=\"<meta http-equiv=\\\"X-UA-Compatible\\\" content=\\\"IE=EmulateIE7\\\" />" + HED.ER + "\";" + HED.E);
                B.Append("}" + HED.E);
            }
            
            // Add Transparent BG
            Dictionary<string, string> BackCSS = new Dictionary<string, string>();

            // Add Custom Styles
            string CustomStyleName = null;

            // BasicStyles fills BackCSS and sets CustomStyleName by reference. BasicFunctions,
            // Loop and GetBody read both of them later, so this call must come first.
            B.Append(BasicStyles(MyMovie, BackCSS, ref CustomStyleName, HED));

            if (!HED.IsHTML5)
            {
                B.Append("if(IE>-1&&IE<9){" + HED.E);
                B.Append("B+=\"<xml:namespace ns=\\\"urn:schemas-microsoft-com:vml\\\" prefix=\\\"v\\\" />" + HED.ER + "\";" + HED.E);
                B.Append("}" + HED.E);
            }

            if (HED.ShowErrors)
            {
                // The handler shows the translated "Error" word, the current StackTrace step, the
                // message and the line number, and returns true to stop the browser's default
                // handling. Apostrophes in the translation are escaped so they survive both layers
                // of quoting.
                B.Append("B+=\"<script type=\\\"text/javascript\\\">var " + GetVariableName("StackTrace") + "=\\\"Initialize\\\";" +
                "try{window.onerror=function(message,url,lineNo){alert('" + Lang.Get("Error").Replace("'", "\\\\'") + " ('+" + GetVariableName("StackTrace") + "+') : '+message+' '+lineNo);return true;}} catch (e) {}<\"+\"/script>" + HED.ER + "\";" + HED.E);
            }

            foreach (KeyValuePair<string, bool> TypeFace in GoogleFonts)
            {
                // One stylesheet link is made per font key, and the bool values are not used. A
                // page opened from file: uses http: for the font service.
                B.Append("B+=\"<link href=\\\"\"+document.location.protocol.replace('file:','http:')+\"//fonts.googleapis.com/css?family=" + Tools.AttEncode(TypeFace.Key) + "&v1\\\" rel=\\\"stylesheet\\\" type=\\\"text/css\\\" />" + HED.ER + "\";" + HED.E);
            }

            Dictionary<string, ScriptFile> Scripts = MyMovie.Library.GetScriptFiles();
            foreach (KeyValuePair<string, ScriptFile> Pair in Scripts)
            {
                // Linked script files are referenced by key under the MF folder.
                if (Pair.Value.LinkFile == LinkFileTypes.Linked)
                {
                    B.Append("B+=\"<script src=\\\"\"+MF+\"" + Pair.Key + ".js\\\" type=\\\"text/javascript\\\" ><\"+\"/script>" + HED.ER + "\";" + HED.E);
                }
            }

            Dictionary<string, CSSFile> CSSFiles = MyMovie.Library.GetCSSFiles();
            foreach (KeyValuePair<string, CSSFile> Pair in CSSFiles)
            {
                if (Pair.Value.LinkFile == LinkFileTypes.Linked)
                {
                    // The stylesheet is saved by joining ImageFolder and the key directly, so
                    // ImageFolder must already end with a path separator.
                    HCIO.Save(ImageFolder + Pair.Key + ".css", Pair.Value.CSS);
                    B.Append("B+=\"<link href=\\\"\"+MF+\"" + Pair.Key + ".css\\\" rel=\\\"stylesheet\\\" type=\\\"text/css\\\" />" + HED.ER + "\";" + HED.E);
                }
                else if (Pair.Value.LinkFile == LinkFileTypes.Embedded)
                {
                    B.Append("B+=\"<style type=\\\"text/css\\\">" + HED.ER + "\";" + HED.E);
                    // An embedded stylesheet is copied into the page between style tags through
                    // AddScriptToB.
                    AddScriptToB(B, Pair.Value.CSS, Pair.Key, HED);
                    B.Append("B+=\"</style>" + HED.ER + "\";" + HED.E);
                }
            }

            // This opens the page's main inline script. Everything up to the matching closing tag
            // below becomes script code in the page.
            B.Append("B+=\"<" + "script type=\\\"text/javascript\\\">" + HED.ER + "\";" + HED.E);
            
            B.Append(EmbeddedImages);

            // Loader
            bool ShowLoaderBar = (MyMovie.Loader.ShowLoaderBar && MyMovie.Loader.LoaderType == LoaderTypes.Custom && MyMovie.Loader.LoaderBarSize.X >= 1 && MyMovie.Loader.LoaderBarSize.Y >= 1) || MyMovie.Loader.LoaderType == LoaderTypes.HTML5;
            bool ShowLoaderPercent = MyMovie.Loader.ShowLoaderPercentage && MyMovie.Loader.LoaderType == LoaderTypes.Custom;
            bool ShowLoaderText = MyMovie.Loader.ShowLoaderText && MyMovie.Loader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyMovie.Loader.LoaderText);
            // The loader image also appears whenever Loader.ShowDrarevex is set, whatever the
            // loader type.
            bool ShowLoaderImage = Loader.ShowDrarevex || (MyMovie.Loader.ShowLoaderImage && MyMovie.Loader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyMovie.Loader.LoaderImage) && MyMovie.Library.Contains(MyMovie.Loader.LoaderImage));
            bool HasLoader = ShowLoaderBar || ShowLoaderPercent || ShowLoaderText || ShowLoaderImage;

            if (!HED.IsWidget)
            {
                if (HasLoader)
                {
                    B.Append("B+=\"var " + GetVariableName("Loader"));
                    if (ShowLoaderBar)
                    {
                        B.Append("," + GetVariableName("LoaderBar"));
                    }
                    if (ShowLoaderPercent)
                    {
                        B.Append("," + GetVariableName("LoaderPercent"));
                    }
                    B.Append(";" + HED.ER + "\";" + HED.E);
                }
            }

            // Background
            if (string.IsNullOrEmpty(MyMovie.BackgroundImage))
            {
                // The Background variable is declared only when there is a background image or the
                // movie has click, move or release script. The same test is used in Load, so
                // declaration and assignment stay in step.
                if (!string.IsNullOrEmpty(MyMovie.OnClick) || !string.IsNullOrEmpty(MyMovie.OnMove) || !string.IsNullOrEmpty(MyMovie.OnRelease))
                {
                    B.Append("B+=\"var " + GetVariableName("Background") + ";" + HED.ER + "\";" + HED.E);
                }
            }
            else
            {
                B.Append("B+=\"var " + GetVariableName("Background") + "," + GetVariableName("BackgroundImage") + ";" + HED.ER + "\";" + HED.E);
            }
            
            // Focus
            if (HasFocus)
            {
                B.Append("B+=\"var CurrentFocus;" + HED.ER + "\";" + HED.E);
            }
            
            // BasicFunctions is told whether any scripts are used, and Loop is told the same. The
            // audio variable declarations here pair with the AddAudioObjects call inside Load.
            B.Append(BasicFunctions(MyMovie, CustomStyleName, HED, (ScriptsUsed.Count > 0)));

            B.Append(AddAudioVarObjects(HED));

            Dictionary<string, bool> HasEmbeddedGeneralFunction = new Dictionary<string, bool>();
            B.Append(DynamicFunctions(MyMovie, null, ImageDetails, HasEmbeddedGeneralFunction, HED));
            B.Append(SetImages(MyMovie, RepeatButtons, RepeatCheckboxes, ImageDetails, HED));
            B.Append(AddScripts(ScriptsUsed, MyMovie, HED));

            // Button scripts come first, then the movie's General script, then embedded script
            // files in library order.
            B.Append(ButtonScripts);
            AddScriptToB(B, MyMovie.General, "~General", HED);

            foreach (KeyValuePair<string, ScriptFile> Pair in Scripts)
            {
                if (Pair.Value.LinkFile == LinkFileTypes.Embedded)
                {
                    AddScriptToB(B, Pair.Value.Script, Pair.Key, HED);
                }
            }

            // Load is the page function that looks up elements, sets up audio, starts the loader
            // or playback, and is closed by the "}" after the start code.
            B.Append("B+=\"function " + GetFunctionName("Load") + "(){" + HED.ER + "\";" + HED.E);

            if (HED.ShowErrors)
            {
                // Setting StackTrace to "Load" lets the error alert show which step failed.
                B.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"Load\\\";" + HED.ER + "\";" + HED.E);
            }

            if (HasLoader)
            {
                // All the loader element lookups are emitted together on one page line.
                B.Append("B+=\"" + GetVariableName("Loader") + "=" + GetFunctionName("GetElement") + "(\\\"L\\\");");
                if (ShowLoaderBar)
                {
                    B.Append(GetVariableName("LoaderBar") + "=" + GetFunctionName("GetElement") + "(\\\"LB\\\");");
                }
                if (ShowLoaderPercent)
                {
                    B.Append(GetVariableName("LoaderPercent") + "=" + GetFunctionName("GetElement") + "(\\\"LP\\\");");
                }
                B.Append(HED.ER + "\";" + HED.E);
            }
            if (string.IsNullOrEmpty(MyMovie.BackgroundImage))
            {
                if (!string.IsNullOrEmpty(MyMovie.OnClick) || !string.IsNullOrEmpty(MyMovie.OnMove) || !string.IsNullOrEmpty(MyMovie.OnRelease))
                {
                    B.Append("B+=\"" + GetVariableName("Background") + "=" + GetFunctionName("GetElement") + "(\\\"Background\\\");" + HED.ER + "\";" + HED.E);
                }
            }
            else
            {
                B.Append("B+=\"" + GetVariableName("Background") + "=" + GetFunctionName("GetElement") + "(\\\"Background\\\");" + HED.ER + "\";" + HED.E);
                B.Append("B+=\"" + GetVariableName("BackgroundImage") + "=" + GetFunctionName("GetElement") + "(\\\"BackgroundI\\\");" + HED.ER + "\";" + HED.E);
            }

            B.Append("B+=\"" + GetElements(MyMovie, null, HED) + HED.ER + "\";" + HED.E);

            B.Append(AddAudioObjects(HED));
            // Both stored sizes are reset to -1 before OnResize is called once.
            B.Append("B+=\"" + GetVariableName("LastWidth") + "=-1;" + GetVariableName("LastHeight") + "=-1;" + GetFunctionName("OnResize") + "();" + HED.ER + "\";" + HED.E);

            // The if on ShowLoader is evaluated when CreateMovie runs in the browser, not inside
            // Load. With a non-instant loader and ShowLoader true, Load schedules LoaderLoop after
            // 100 ms. Otherwise the else branch writes the direct start.
            if (!HED.IsWidget && MyMovie.Loader.LoaderType != LoaderTypes.Instant)
            {
                B.Append("if(ShowLoader){" + HED.E);
                B.Append("B+=\"" + GetVariableName("Timer") + "=window.setTimeout(\\\"" + GetFunctionName("LoaderLoop") + "();\\\",100);" + HED.ER + "\";" + HED.E);
                B.Append("}else{" + HED.E);
            }
            else if (HED.SoundsUsed.Count > 0)
            {
                // With no loader to load sounds, each sound is loaded here. Keys missing from the
                // library are skipped, and the cast expects every remaining key to be a sound.
                foreach (KeyValuePair<string, bool> Pair in HED.SoundsUsed)
                {
                    if (MyMovie.Library.Contains(Pair.Key))
                    {
                        SoundItem Sound = (SoundItem)MyMovie.Library[Pair.Key];
                        if (!Pair.Value)
                        {
                            // Local sounds pass nulls as the URLs and use AudioTimeout converted
                            // to milliseconds, so 5 becomes 5000. Sounds flagged true pass their
                            // MP3 and Ogg URLs and always use 10000.
                            B.Append("B+=\"" + GetFunctionName("LoadSound") + "(\\\"" + Pair.Key + "\\\"," + (!string.IsNullOrEmpty(Sound.OggFile)).ToString().ToLower() + ",null,null," + (MyMovie.Loader.AudioTimeout * 1000).ToString() + ");" + HED.ER + "\";" + HED.E);
                        }
                        else
                        {
                            B.Append("B+=\"" + GetFunctionName("LoadSound") + "(\\\"" + Pair.Key + "\\\"," + (!string.IsNullOrEmpty(Sound.OggUrl)).ToString().ToLower() + ",\\\"" + Sound.MP3Url + "\\\",\\\"" + Sound.OggUrl + "\\\",10000);" + HED.ER + "\";" + HED.E);
                        }
                    }
                }
            }

            B.Append("B+=\"" + GetFunctionName("SetImages") + "();" + HED.ER + "\";" + HED.E);
            // LTime records the start time for the loop.
            B.Append("B+=\"" + GetVariableName("LTime") + "=new Date();" + HED.ER + "\";" + HED.E);
            if (!string.IsNullOrEmpty(MyMovie.OnStart))
            {
                AddScriptToB(B, MyMovie.OnStart, "~OnStart", HED);
            }

            if (!HED.IsWidget && MyMovie.Loader.LoaderType != LoaderTypes.Instant)
            {
                // The closing brace ends the else branch opened before the loader timer. In this
                // branch Loop starts after 5 ms instead of being called at once.
                B.Append("B+=\"" + GetVariableName("Timer") + "=window.setTimeout(\\\"" + GetFunctionName("Loop") + "();\\\",5);" + HED.ER + "\";" + HED.E);
                B.Append("}" + HED.E);
            }
            else
            {
                B.Append("B+=\"" + GetFunctionName("Loop") + "();" + HED.ER + "\";" + HED.E);
            }
            B.Append("B+=\"}" + HED.ER + "\";" + HED.E);

            // The remaining page functions are appended after Load and inside the same inline
            // script.
            B.Append(ShowHideSprite(MyMovie, Name, HED));
            B.Append(LoaderLoop(MyMovie, Name, ImageDetails, RepeatButtons, HED));
            B.Append(Resized(MyMovie, HED));
            B.Append(Loop(MyMovie, BackCSS, (ScriptsUsed.Count > 0), HED));

            // Replace turns the escaped quotes into plain ones, so the emitted line becomes
            // B+="<"+"/script>…", which splits the closing tag like the other script tags.
            B.Append("B+=\"<\\\"+\\\"/script>".Replace("\\\"", "\"") + HED.ER + "\";" + HED.E);
            

            if (!string.IsNullOrEmpty(MyMovie.Header))
            {
                // The movie's own header HTML goes after the main script and before the head is
                // closed.
                AddHTMLToB(B, MyMovie.Header, HED);
            }

            B.Append("B+=\"</\"+\"head>" + HED.ER + "\";" + HED.E);
            
            // GetBody receives the BackCSS built by BasicStyles and the same image and repeat
            // caches that were used for the script.
            B.Append(GetBody(MyMovie, BackCSS, RepeatButtons, RepeatCheckboxes, ImageDetails, Name, HED));

            return B.ToString();
        }
    }
}
