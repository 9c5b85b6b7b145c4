/*
 * Generates browser script text, returned as lines of the form B+="..."; that append fragments to
 * a script variable B. When the movie has a background image, a separate function is emitted
 * first. It resets the image element's inline style, then positions and sizes the image from the
 * page size and the image's own pixel size, according to the movie's fit mode. A second function
 * then calls that background function, sizes the page-sized layer when needed, redraws the current
 * scene, optionally picks a frame rate, calls the movie's own resize handler if one is defined,
 * and clears the resized flag last. Image dimensions are written into the script as fixed numbers
 * at export time, while page dimensions are read from script variables when the function runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using System.Runtime.Remoting.Messaging;

namespace DalraNia.Exporters
{
  partial class HTMLExporter
  {
    #region Resize

    /// <summary>
    /// Builds and returns the script text, reading MyMovie and HED without changing them. Every
    /// function and variable name is produced by GetFunctionName or GetVariableName rather than
    /// written literally, so a rename there applies to all of this output. Each emitted statement
    /// carries HED.ER inside the string literal and is followed by HED.E after it.
    /// </summary>
    private static string Resized(Movie MyMovie, HTMLExporterDetails HED)
    {
      HCStringBuilder SB = new HCStringBuilder();
      // The background function is emitted only when an image name is set. The same test guards
      // the call to it inside the resize function, so that call never names a function that was
      // not emitted.
      if (!string.IsNullOrEmpty(MyMovie.BackgroundImage))
      {
        SB.Append("B+=\"function " + GetFunctionName("ResizedBackground") + "(){" + HED.ER + "\";" + HED.E);
        // If the name is missing from the library, or the item holds no image, the switch is
        // skipped. The function is still opened and closed, so an empty but valid function is
        // emitted and the later call to it still works.
        ILibraryItem LI = MyMovie.Library[MyMovie.BackgroundImage];
        if (LI != null)
        {
          HCImage Im = (HCImage)LI.Value;
          if (Im != null)
          {
            // Assigning cssText replaces the whole inline style, so left, top, width and height
            // from an earlier resize are cleared before the case below writes only the properties
            // its mode needs. A mode that sets only left therefore leaves top with no inline
            // value. The three repeat modes skip this reset and set display alone in their own
            // case, which keeps any other inline style they already had.
            if (MyMovie.BackgroundImageScale != BackImageScale.Repeat && MyMovie.BackgroundImageScale != BackImageScale.RepeatY && MyMovie.BackgroundImageScale != BackImageScale.RepeatX) SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.cssText=\\\"display:block;\\\";" + HED.ER + "\";" + HED.E);
            // Modes not listed here emit only the style reset above. The cases differ in two ways:
            // whether and how BIZoom is computed, and which of left and top they write. Horizontal
            // placement is either (page - image)/2 for centred or page - image for the right edge,
            // and vertical placement follows the same pattern.
            switch (MyMovie.BackgroundImageScale)
            {
              // Unscaled image, centred on both axes. Example: page 1000x500 and image 800x600
              // give left (1000-800)/2 = 100px and top (500-600)/2 = -50px, so an image taller
              // than the page overhangs equally above and below.
              case BackImageScale.NormalCentered:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-" + Im.Width.ToString() + ")/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-" + Im.Height.ToString() + ")/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Math.max takes the larger scale factor, so the image covers the page on both axes
              // and overflows on one, centred. Example: page 1000x500 and image 800x600 give
              // BIZoom = max(1.25, 0.833) = 1.25, size 1000x750, left 0 and top (500-750)/2 =
              // -125px.
              case BackImageScale.MaxCentered:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Math.min takes the smaller factor, so the whole image fits inside the page with
              // gaps on one axis. Example: page 1000x500 and image 800x600 give BIZoom = 0.833,
              // size about 667x500, left about 167px and top 0.
              case BackImageScale.MinCentered:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Stretches the image to exactly the page size, ignoring its aspect ratio. The
              // image's own width and height are not used here.
              case BackImageScale.FitFully:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=" + GetVariableName("PageWidth") + "+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=" + GetVariableName("PageHeight") + "+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Instead of the cssText reset, display is set to the value held in the Visible
              // script variable, and the element is sized to the page. No position is written in
              // these modes.
              case BackImageScale.Repeat:
              case BackImageScale.RepeatX:
              case BackImageScale.RepeatY:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.display=" + GetVariableName("Visible") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=" + GetVariableName("PageWidth") + "+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=" + GetVariableName("PageHeight") + "+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image, centred horizontally only. Because of the reset, top has no inline
              // value.
              case BackImageScale.NormalDocked:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-" + Im.Width.ToString() + ")/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image with its right edge on the page's right edge: left = page width
              // minus image width, for example 1000 - 800 = 200px. An image wider than the page
              // gets a negative left.
              case BackImageScale.NormalyDocked:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-" + Im.Width.ToString() + "))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image with its right edge on the page edge and centred vertically, for
              // example top (500-600)/2 = -50px.
              case BackImageScale.NormalyCornered:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-" + Im.Width.ToString() + "))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-" + Im.Height.ToString() + ")/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image placed in the bottom-right corner: both left and top are the page
              // size minus the image size.
              case BackImageScale.NormalyCorneredX:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-" + Im.Width.ToString() + "))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-" + Im.Height.ToString() + "))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image centred horizontally with its bottom edge on the page's bottom
              // edge.
              case BackImageScale.NormalDockedX:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-" + Im.Width.ToString() + ")/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-" + Im.Height.ToString() + "))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image with its bottom edge on the page bottom. No left is written, so
              // after the reset there is no inline left.
              case BackImageScale.NormalXCornered:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-" + Im.Height.ToString() + "))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Unscaled image centred vertically only, with no inline left.
              case BackImageScale.NormalXDocked:
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-" + Im.Height.ToString() + ")/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Scales by the fit-inside factor but writes no position, so only width and height
              // change and the image keeps whatever position the stylesheet gives it.
              case BackImageScale.NormalXBottomCornered:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale, centred horizontally, with no top written.
              case BackImageScale.NormalXTopCornered:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale with the right edge on the page edge. Example: page 1000x500 and
              // image 800x600 give width about 667 and left 1000 - 667 = about 333px.
              case BackImageScale.MinXCorneredY:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale, right-aligned and centred vertically. When the height limits the
              // zoom, as in the 1000x500 example, top works out to 0.
              case BackImageScale.NormalXRightCornered:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale placed in the bottom-right corner.
              case BackImageScale.MinRightBottom:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale, centred horizontally with its bottom edge on the page bottom.
              case BackImageScale.MinXCenteredY:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale with its bottom edge on the page bottom. No left is written.
              case BackImageScale.NormalXLeftCornered:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Fit-inside scale, centred vertically, with no left written.
              case BackImageScale.MinCenteredX:
                SB.Append("B+=\"var BIZoom=Math.min(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale with only width and height set and no position written.
              case BackImageScale.Max:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale, centred horizontally only. In the 1000x500 example the width already
              // equals the page width, so left is (1000-1000)/2 = 0.
              case BackImageScale.MaxCentereredX:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale with the right edge on the page edge and no top written.
              case BackImageScale.MaxCorneredY:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale, right-aligned and centred vertically. In the 1000x500 example left is
              // 0 and top is -125px.
              case BackImageScale.MaxRightCentered:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale in the bottom-right corner. In the 1000x500 example top is 500 - 750 =
              // -250px, so the overflow is all above the page.
              case BackImageScale.MaxRightBottom:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale, centred horizontally with its bottom edge on the page bottom.
              case BackImageScale.MaxBottomCentered:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.left=((" + GetVariableName("PageWidth") + "-(BIZoom*" + Im.Width.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale with its bottom edge on the page bottom and no left written.
              case BackImageScale.MaxCorneredX:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + ")))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
              // Cover scale, centred vertically only, with no left written.
              case BackImageScale.MaxCentereredY:
                SB.Append("B+=\"var BIZoom=Math.max(" + GetVariableName("PageWidth") + "/" + Im.Width.ToString() + ", " + GetVariableName("PageHeight") + "/" + Im.Height.ToString() + ");" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.top=((" + GetVariableName("PageHeight") + "-(BIZoom*" + Im.Height.ToString() + "))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.width=(BIZoom*" + Im.Width.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                SB.Append("B+=\"" + GetVariableName("BackgroundImage") + ".style.height=(BIZoom*" + Im.Height.ToString() + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                break;
            }
          }
        }
        // Closes the background function. This is emitted even when the library lookup failed, so
        // the function is always complete.
        SB.Append("B+=\"}" + HED.ER + "\";" + HED.E);
      }
      // Opens the function that does the per-resize work. It is emitted for every movie, whether
      // or not it has a background image.
      SB.Append("B+=\"function " + GetFunctionName("ResizedLoop") + "(){" + HED.ER + "\";" + HED.E);
      // Places the background before the scene is redrawn below.
      if (!string.IsNullOrEmpty(MyMovie.BackgroundImage)) SB.Append("B+=\"" + GetFunctionName("ResizedBackground") + "();" + HED.ER + "\";" + HED.E);
      // Sizes the page-sized layer when there is a background image or any click, move or release
      // handler. The handlers are cast to string, so a non-string value would throw
      // InvalidCastException during export. Assigning cssText here replaces the layer's whole
      // inline style with, for example, width:1000px;height:500px;.
      if (!string.IsNullOrEmpty(MyMovie.BackgroundImage) || !string.IsNullOrEmpty((string)MyMovie.OnClick) || !string.IsNullOrEmpty((string)MyMovie.OnMove) || !string.IsNullOrEmpty((string)MyMovie.OnRelease)) SB.Append("B+=\"" + GetVariableName("Background") + ".style.cssText=\\\"width:\\\"+" + GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" + GetVariableName("PageHeight") + "+\\\"px;\\\";" + HED.ER + "\";" + HED.E);
      // Redraws the scene held in the current-scene variable at the new size. The second argument
      // is the lowercased text of MyMovie.Clip, written into the script as a literal.
      SB.Append("B+=\"" + GetFunctionName("ShowScene") + "(" + GetVariableName("CurrentScene") + "," + Tools.StringToLower(MyMovie.Clip.ToString()) + ");" + HED.ER + "\";" + HED.E);
      // A Rate of -1 makes the script choose the frame rate at run time. Any other value emits
      // nothing here and leaves the frame rate as it was set elsewhere.
      if (HED.Rate == -1)
      {
        // The thresholds are strict greater-than tests, checked widest first. A screen width of
        // 1280 gives 1, 800 gives 40 and 500 gives 60; 400 or less gives 80. Exactly 1024 falls to
        // 40 and exactly 600 falls to 60.
        SB.Append("B+=\"if(screen.width>1024){" + GetVariableName("FrameRate") + "=1;}else if(screen.width>600){" + GetVariableName("FrameRate") + "=40;}else if(screen.width>400){" + GetVariableName("FrameRate") + "=60;}else{" + GetVariableName("FrameRate") + "=80;}" + HED.ER + "\";" + HED.E);
      }
      // The movie's own resize handler runs only when one is defined, and only after the built-in
      // layout and redraw, so it sees the new sizes and the redrawn scene.
      if (!string.IsNullOrEmpty((string)MyMovie.OnResize)) SB.Append("B+=\"" + GetFunctionName("Resize") + "();" + HED.ER + "\";" + HED.E);
      // Clearing the flag is the last step, so it keeps its value until everything above has run.
      SB.Append("B+=\"" + GetVariableName("Resized") + "=false;" + HED.ER + "\";" + HED.E);
      // Closes the resize function.
      SB.Append("B+=\"}" + HED.ER + "\";" + HED.E);
      // Returns the statements as one string; nothing is written into a script until the caller
      // uses it.
      return SB.ToString();
    }
    #endregion
  }
}
