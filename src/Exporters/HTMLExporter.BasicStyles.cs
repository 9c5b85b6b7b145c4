/*
 * Builds script text that appends a stylesheet to B, one quoted string per statement. A fixed
 * block of base element rules is followed by a body rule chosen by MovieScale and an optional
 * fullscreen background. An optional loader animation comes next, then button and image viewer
 * rules, then the per-object styles from GetStyles. Last comes a VML rule for browsers with IE
 * below 9, and the style tag is closed.
 */
using System.Collections.Generic;
using System.Linq;

using Drarevex.Core;
using Drarevex.Common;
using Drarevex.Common.Animation;

namespace DalraNia.Exporters
{
    internal partial class HTMLExporter
    {
        #region Logic

        /// <summary>
        /// Outputs the basic CSS styles.
        /// </summary>
        private static string BasicStyles(Drarevex.Common.Animation.Movie MyMovie, Dictionary<string, string> RepeatStyle, ref string ObjectList, HTMLExporterDetails HED)
        {
            HCStringBuilder strout = new HCStringBuilder();

            // Start the style tag.
            strout.Append("B+=\"<style type=\\\"text/css\\\">" + HED.ER + "\";" + HED.E);

            // Basic styles.
            strout.Append("B+=\"div,input,textarea,video,object,select{display:none;position:absolute;padding:0;margin:0;}" +
                "table,svg,img,iframe{border-collapse:collapse;table-layout:fixed;display:none;position:absolute;background-color:transparent;padding:0;margin:0;border-style:none;-webkit-user-select: none;-webkit-touch-callout: none;}" +
                "td,tr,form{padding:0;margin:0;border-style:none;}img,image,v:image,svg:image{background-repeat:no-repeat;}" +
                "html{-webkit-backface-visibility: hidden;}.Background{position:relative;display:block;}" +
                "table{pointer-events:none;}");

            // It stays null unless HasFullscreen is set. Concatenating null in C# adds nothing, so
            // the body rule below needs no separate branch for it.
            string strFullscreen = null;

            if (HasFullscreen)
            {
                strFullscreen = "html:fullscreen{background-color:" + BackgroundColor + ";}html:-moz-full-screen{background-color:" + BackgroundColor + ";}html:-webkit-full-screen{background-color:" + BackgroundColor + ";}";
            }

            // Vertical scaling hides only horizontal overflow, so the page can scroll down.
            // Horizontal scaling hides only vertical overflow, and any other scale hides both.
            if (MyMovie.Scale == MovieScale.vertical)
            {
                strout.Append("body{margin:0;overflow-x:hidden;background-color:" + BackgroundColor + ";}" + strFullscreen + HED.ER + "\";" + HED.E);
            }
            else if (MyMovie.Scale == MovieScale.horizontal)
            {
                strout.Append("body{margin:0;overflow-y:hidden;background-color:" + BackgroundColor + ";}" + strFullscreen + HED.ER + "\";" + HED.E);
            }
            else // None
            {
                strout.Append("body{margin:0;overflow:hidden;background-color:" + BackgroundColor + ";}" + strFullscreen + HED.ER + "\";" + HED.E);
            }

            // A little animation that shows while loading the movie. Disappears for IE's benefit.
            // Also doesn't belong on the widget page.
            if (!HED.IsWidget && MyMovie.Loader.LoaderType != LoaderTypes.DrarevexLogo && MyMovie.Loader.LoaderType != LoaderTypes.LeafCutter)
            {
                strout.Append("if(ShowLoader){" + HED.E);
                // With a transparent movie background, the loader gets light gray instead of the
                // movie's BackColor.
                if (MyMovie.TransparentBackground)
                {
                    strout.Append("B+=\"" + HTMLExportItems.LoaderToCSS(MyMovie.Loader, MyMovie.Library, HCColors.LightGray, new HCSize(MyMovie.Width, MyMovie.Height)) + HED.ER + "\";" + HED.E);
                }
                else
                {
                    strout.Append("B+=\"" + HTMLExportItems.LoaderToCSS(MyMovie.Loader, MyMovie.Library, MyMovie.BackColor, new HCSize(MyMovie.Width, MyMovie.Height)) + HED.ER + "\";" + HED.E);
                }
                strout.Append("}" + HED.E);
            }

            if (HasCheckbox)
            {
                strout.Append("B+=\".Button{cursor:pointer;}" + HED.ER + "\";" + HED.E);
            }

            if (HasImageViewer || HasImageSequence)
            {
                strout.Append("B+=\".ViewImg{position:absolute;display:none;overflow:hidden;}.ViewInner{display:block;overflow:hidden;}" + HED.ER + "\";" + HED.E);
            }

            // A new, empty dictionary is passed on each call. ObjectList is passed by ref, so
            // changes GetStyles makes to it reach the caller.
            Dictionary<string, bool> ObjectLibrary = new Dictionary<string, bool>();

            strout.Append(GetStyles(MyMovie, null, ObjectLibrary, RepeatStyle, ref ObjectList, HED));

            // This bit is IE and VML specific, so only output it if we're using VML.
            // If we're using HTML 5, then we don't need special CSS to put <v> tags behind fake IE tags.
            if (!HED.IsHTML5)
            {
                strout.Append("if(IE>-1&&IE<9){" + HED.E);

                // VML. Regular HTML and VML settings can't share the same style block here,
                // so the VML rules are written separately.
                strout.Append("B+=\"v\\\\:*{behavior:url(#default#VML);position:absolute;display:none;}" + HED.ER + "\";" + HED.E);

                strout.Append("}" + HED.E);
            }

            // The style tag is closed last, after all rules, including the conditional IE block.
            strout.Append("B+=\"</style>" + HED.ER + "\";" + HED.E);

            return strout.ToString();
        }
        #endregion
    }
}
