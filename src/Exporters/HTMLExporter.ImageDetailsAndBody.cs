/*
 * Builds the HTML export's image-size and effect records and the page markup. The AddImageEI
 * overloads and AddGridImage keep one ExporterImageDetails per library item name, or per name plus
 * "_Thumb" for grid thumbnails, in the caller's dictionary. They grow each record's largest zoom
 * and sum its average size from sprite frames, scene size or loader size. While walking frames
 * they also set class-wide effect flags such as HasRotate and HasFlipH. SaveIcon writes the two
 * icon files and returns their link tags. GetBody returns script lines that append the body markup
 * to B piece by piece.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common.Exporters;
using Drarevex.Common.Utilities;
using Drarevex.Core.Utilities;
using Drarevex.Common;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        #region Exporter Methods
        /// <summary>
        /// Walks every frame of the sprite and folds its zoom into ImageRecord. It also raises the effect
        /// flags: per image and class-wide for opacity and rotation, class-wide only for skew,
        /// pivot and flips. Button and checkbox items are both cast to Button, so a checkbox item
        /// must be a Button instance.
        /// </summary>
        static void AddImageEI(ISceneHolder SceneHolder, ExporterImageDetails ImageRecord, Sprite MySprite)
        {
            ImageRecord.ItemType = SceneHolder.Library[MySprite.ItemName].Type;
            ILibraryItem Item = SceneHolder.Library[MySprite.ItemName];
            if (Item is Shape || Item is Shapes) ImageRecord.IsShape = true;

            if (Item.Type == LibraryItemTypes.Button ||
                Item.Type == LibraryItemTypes.Checkbox)
            {
                ImageRecord.HasMouseOver = ((Button)Item).UseMouseOver;
            }

            for (int a = 0; a < MySprite.Count; a++)
            {
                Frame MyFrame = MySprite[a];
                if (MyFrame.Opacity < 100)
                {
                    HasOpacity = true;
                    ImageRecord.HasOpacity = true;
                }
                // A frame needs rotation support if it has any angle or at least one full
                // rotation.
                if ((double)MyFrame.Angle != 0f || MyFrame.Rotations > 0)
                {
                    HasRotate = true;
                    ImageRecord.HasRotate = true;
                }
                if ((double)MyFrame.SkewX != 0f || (double)MyFrame.SkewY != 0f) HasSkew = true;
                if (MyFrame.CRadius > 0f) HasPivot = true;

                // Fixed export sizes take priority over frame zoom: sizes are in hundredths, so an
                // ExportWidth of 150 and ExportHeight of 80 give MaxZoomX 1.5, MaxZoomY 0.8 and
                // MaxZoom 1.5. These values are assigned, not compared, and the same size is added
                // to the average once per frame.
                if ((Item.Type == LibraryItemTypes.Button ||
                    Item.Type == LibraryItemTypes.Checkbox) &&
                    ((Button)Item).ExportSize == ExportSizeTypes.Zoom)
                {
                    Button ButtonItem = (Button)Item;
                    ImageRecord.MaxZoom = Math.Max((double)ButtonItem.ExportWidth * .01, (double)ButtonItem.ExportHeight * .01);
                    ImageRecord.MaxZoomX = (double)ButtonItem.ExportWidth * .01;
                    ImageRecord.MaxZoomY = (double)ButtonItem.ExportHeight * .01;
                    ImageRecord.AddAverageSize((double)ButtonItem.ExportWidth * .01, (double)ButtonItem.ExportHeight * .01);
                }
                else if (Item.Type == LibraryItemTypes.Bitmap && ((BitmapItem)Item).ExportSize == ImageExportSizeTypes.Zoom)
                {
                    BitmapItem ImageItem = (BitmapItem)Item;
                    ImageRecord.MaxZoom = Math.Max((double)ImageItem.ExportWidth * .01, (double)ImageItem.ExportHeight * .01);
                    ImageRecord.MaxZoomX = (double)ImageItem.ExportWidth * .01;
                    ImageRecord.MaxZoomY = (double)ImageItem.ExportHeight * .01;
                    ImageRecord.AddAverageSize((double)ImageItem.ExportWidth * .01, (double)ImageItem.ExportHeight * .01);
                }
                else if (Item.Type == LibraryItemTypes.Bitmap && ((BitmapItem)Item).ExportSize == ImageExportSizeTypes.Original)
                {
                    BitmapItem ImageItem = (BitmapItem)Item;
                    ImageRecord.MaxZoom = Math.Max((double)ImageItem.Size.X * .01, (double)ImageItem.Size.Y * .01);
                    ImageRecord.MaxZoomX = (double)ImageItem.Size.X * .01;
                    ImageRecord.MaxZoomY = (double)ImageItem.Size.Y * .01;
                    ImageRecord.AddAverageSize((double)ImageItem.Size.X * .01, (double)ImageItem.Size.Y * .01);
                }
                else
                {
                    // Negative zoom is a flip, so the maxima use magnitudes while the average
                    // receives the signed values. ZoomX -1.5 and ZoomY 0.8 raise MaxZoom and
                    // MaxZoomX to at least 1.5 and MaxZoomY to at least 0.8, and then HasFlipH is
                    // set below.
                    if ((double)Math.Abs(MyFrame.ZoomX) > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)Math.Abs(MyFrame.ZoomX);
                    if ((double)Math.Abs(MyFrame.ZoomY) > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)Math.Abs(MyFrame.ZoomY);

                    if ((double)Math.Abs(MyFrame.ZoomX) > ImageRecord.MaxZoomX) ImageRecord.MaxZoomX = (double)Math.Abs(MyFrame.ZoomX);
                    if ((double)Math.Abs(MyFrame.ZoomY) > ImageRecord.MaxZoomY) ImageRecord.MaxZoomY = (double)Math.Abs(MyFrame.ZoomY);
                    ImageRecord.AddAverageSize((double)MyFrame.ZoomX, (double)MyFrame.ZoomY);
                }
                if (MyFrame.ZoomX < 0) HasFlipH = true;
                // A vertical flip also turns on the class-wide rotate flag, but not ImageRecord.HasRotate.
                if (MyFrame.ZoomY < 0)
                {
                    HasFlipV = true;
                    HasRotate = true;
                }
            }
        }

        /// <summary>
        /// Same as the seven-argument form with Embed left false.
        /// </summary>
        static ExporterImageDetails AddImageEI(ISceneHolder SceneHolder, Sprite MySprite, string ItemName, Dictionary<string, ExporterImageDetails> ImageDetails, bool InLoader, bool Preload)
        {
            return AddImageEI(SceneHolder, MySprite, ItemName, ImageDetails, InLoader, Preload, false);
        }
        /// <summary>
        /// Returns the shared record for ItemName, creating it on first use, then adds size data
        /// from MySprite, or from the scene or loader when MySprite is null. If the name is empty or not in the
        /// library, only the sprite's effect flags are recorded and null is returned.
        /// </summary>
        static ExporterImageDetails AddImageEI(ISceneHolder SceneHolder, Sprite MySprite, string ItemName, Dictionary<string, ExporterImageDetails> ImageDetails, bool InLoader, bool Preload, bool Embed)
        {
            ExporterImageDetails ImageRecord = null;
            if (!string.IsNullOrEmpty(ItemName) && SceneHolder.Library.Contains(ItemName))
            {
                // On reuse, Preload and Embed can only be switched on, never back off, so any one
                // caller asking for preload or embedding keeps it for the item.
                if (ImageDetails.ContainsKey(ItemName))
                {
                    ImageRecord = ImageDetails[ItemName];
                    if (Preload) ImageRecord.Preload = true;
                    if (Embed) ImageRecord.Embed = true;
                }
                else
                {
                    ImageRecord = new ExporterImageDetails();
                    ImageRecord.Preload = Preload;
                    ImageRecord.Embed = Embed;
                    ILibraryItem Item = SceneHolder.Library[ItemName];
                    // Only bitmaps carry export format and JPEG quality; other items keep the
                    // record's defaults.
                    if (Item is BitmapItem)
                    {
                        ImageRecord.ImageExport = ((BitmapItem)Item).Export;
                        ImageRecord.ImageQuality = (int)((BitmapItem)Item).JpegQuality;
                    }
                    ImageDetails.Add(ItemName, ImageRecord);
                }
                if (MySprite == null) AddImageEI(SceneHolder, ImageRecord, InLoader);
                else AddImageEI(SceneHolder, ImageRecord, MySprite);
            }
            else if (MySprite != null) AddSpriteEI(MySprite);
            return ImageRecord;
        }

        /// <summary>
        /// Thumbnails are stored under the name plus "_Thumb" so they get their own size record,
        /// separate from the full image. An existing thumbnail record is returned untouched. MySprite must
        /// be non-null and name an ImageGrid in the library, because its item is cast to that type.
        /// </summary>
        static ExporterImageDetails AddGridImage(ISceneHolder SceneHolder, Sprite MySprite, string ItemName, Dictionary<string, ExporterImageDetails> ImageDetails, int Width, int Height)
        {
            ExporterImageDetails ImageRecord = null;
            if (!string.IsNullOrEmpty(ItemName) && SceneHolder.Library.Contains(ItemName))
            {
                if (ImageDetails.ContainsKey(ItemName + "_Thumb")) ImageRecord = ImageDetails[ItemName + "_Thumb"];
                else
                {
                    ImageRecord = new ExporterImageDetails();

                    ILibraryItem Item = SceneHolder.Library[ItemName];
                    if (Item is BitmapItem)
                    {
                        ImageRecord.ImageExport = ((BitmapItem)Item).Export;
                        ImageRecord.ImageQuality = (int)((BitmapItem)Item).JpegQuality;
                        ImageRecord.Embed = ((BitmapItem)Item).Embed;
                    }
                    ImageRecord.Preload = false;
                    ImageDetails.Add(ItemName + "_Thumb", ImageRecord);

                    // The thumbnail size comes from the grid cell: ImageWidth 80 and ImageHeight
                    // 60 give MaxZoom 0.8, MaxZoomX 0.8 and MaxZoomY 0.6. Preload follows the grid
                    // setting, replacing the false set just above.
                    ImageGrid GridItem = (ImageGrid)SceneHolder.Library[MySprite.ItemName];
                    ImageRecord.Preload = GridItem.Preload;
                    if ((double)GridItem.ImageWidth * .01 > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)GridItem.ImageWidth * .01;
                    if ((double)GridItem.ImageHeight * .01 > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)GridItem.ImageHeight * .01;

                    if ((double)GridItem.ImageWidth * .01 > ImageRecord.MaxZoomX) ImageRecord.MaxZoomX = (double)GridItem.ImageWidth * .01;
                    if ((double)GridItem.ImageHeight * .01 > ImageRecord.MaxZoomY) ImageRecord.MaxZoomY = (double)GridItem.ImageHeight * .01;
                    ImageRecord.AddAverageSize((double)GridItem.ImageWidth * .01, (double)GridItem.ImageHeight * .01);
                }
            }
            return ImageRecord;
        }

        /// <summary>
        /// Sizes an image that has no sprite. Loader images in a Scene are sized to the loader bar
        /// width, or to 120 when no bar is shown, so 120 gives 1.2. Any other image is sized to the
        /// whole scene, such as 800 by 600 giving 8.0 and 6.0.
        /// </summary>
        static void AddImageEI(ISceneHolder SceneHolder, ExporterImageDetails ImageRecord, bool InLoader)
        {
            if (InLoader && SceneHolder.ChangeName == ISceneNames.Scene)
            {
                int Size = 120;
                // The loader branch assumes a Scene holder is a Movie, because it reads Loader
                // from the cast.
                Movie MyMovie = (Movie)SceneHolder;
                if (MyMovie.Loader.ShowLoaderBar)
                    Size = (int)MyMovie.Loader.LoaderBarSize.X;
                if ((double)Size * .01 > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)Size * .01;
                if ((double)Size * .01 > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)Size * .01;

                if ((double)Size * .01 > ImageRecord.MaxZoomX) ImageRecord.MaxZoomX = (double)Size * .01;
                if ((double)Size * .01 > ImageRecord.MaxZoomY) ImageRecord.MaxZoomY = (double)Size * .01;
                // Marks the record as a loader image; other branches never clear this flag.
                ImageRecord.Loader = true;
            }
            else
            {
                if ((double)SceneHolder.Width * .01 > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)SceneHolder.Width * .01;
                if ((double)SceneHolder.Height * .01 > ImageRecord.MaxZoom) ImageRecord.MaxZoom = (double)SceneHolder.Height * .01;

                if ((double)SceneHolder.Width * .01 > ImageRecord.MaxZoomX) ImageRecord.MaxZoomX = (double)SceneHolder.Width * .01;
                if ((double)SceneHolder.Height * .01 > ImageRecord.MaxZoomY) ImageRecord.MaxZoomY = (double)SceneHolder.Height * .01;
            }
        }
        /// <summary>
        /// Flag-only version of the frame walk, used when the sprite's item has no image record.
        /// </summary>
        static void AddSpriteEI(Sprite MySprite)
        {
            for (int a = 0; a < MySprite.Count; a++)
            {
                Frame MyFrame = MySprite[a];
                if (MyFrame.Opacity < 100) HasOpacity = true;
                if ((double)MyFrame.Angle != 0f || MyFrame.Rotations > 0) HasRotate = true;
                if ((double)MyFrame.SkewX != 0f || (double)MyFrame.SkewY != 0f) HasSkew = true;
                if (MyFrame.CRadius > 0f) HasPivot = true;

                if (MyFrame.ZoomX < 0) HasFlipH = true;
                if (MyFrame.ZoomY < 0)
                {
                    HasFlipV = true;
                    HasRotate = true;
                }
            }
        }
        #endregion


        #region Static Methods
        /// <summary>
        /// Renders the library icon centred into a 16x16 ICO and a 144x144 PNG. Files are written
        /// under ImageFolder, while the hrefs use the relative ImageFolderName. Returns the two
        /// link tags, or null when no icon is set or it is not a loaded bitmap.
        /// </summary>
        static string SaveIcon(Movie MyMovie, string ImageFolder, HTMLExporterDetails HED)
        {
            if (!string.IsNullOrEmpty(MyMovie.Icon))
            {
                string ImageFolderName = HED.ImageFolderName;
                ILibraryItem Icon = MyMovie.Library[MyMovie.Icon];
                if (Icon is BitmapItem && Icon.Value != null)
                {
                    HCStringBuilder Builder = new HCStringBuilder();
                    // The slash is added only to a non-empty folder name, so an empty name yields
                    // a bare file name in the href.
                    if (!string.IsNullOrEmpty(ImageFolderName)) ImageFolderName += "/";
                    HCImage SmallIcon = new HCImage(16, 16);
                    HCGraphics G = HCGraphics.FromImage(SmallIcon);
                    Art.DrawImageInCentre(G, (HCImage)Icon.Value, new HCRectangle(0, 0, 16, 16));
                    // Each Graphics is disposed before the image is saved, so drawing is complete
                    // first.
                    G.Dispose();
                    try
                    {
                        SmallIcon.SaveICO(ImageFolder + "Icon16.ico");
                    }
                    finally
                    {
                        SmallIcon.Dispose();
                    }
                    Builder.Append("<link rel=\"shortcut icon\" href=\"" + Tools.AttEncode(ImageFolderName + "Icon16.ico") + "\" />" + HED.E);

                    HCImage LargeIcon = new HCImage(144, 144);
                    G = HCGraphics.FromImage(LargeIcon);
                    Art.DrawImageInCentre(G, (HCImage)Icon.Value, new HCRectangle(0, 0, 144, 144));
                    G.Dispose();
                    try
                    {
                        ImageCompress.SaveHCImage(LargeIcon, ImageFolder + "Icon144.png", ImageExport.Normal, false);
                    }
                    finally
                    {
                        LargeIcon.Dispose();
                    }
                    Builder.Append("<link rel=\"apple-touch-icon\" href=\"" + Tools.AttEncode(ImageFolderName + "Icon144.png") + "\" />" + HED.E);
                    return Builder.ToString();
                }
            }
            return null;
        }
        /// <summary>
        /// Returns script text, not HTML. Every markup piece is a B+="..." statement, so quotes are
        /// escaped twice: \\\" in C# becomes \" in the script and a plain quote in the final HTML.
        /// Parts wrapped in if(...) are chosen in the browser at run time.
        /// </summary>
        static string GetBody(Movie MyMovie, Dictionary<string, string> RepeatStyle, Dictionary<string, string> RepeatButtons, Dictionary<string, string> RepeatCheckboxes, Dictionary<string, ExporterImageDetails> ImageDetails, string Name, HTMLExporterDetails HED)
        {
            HCStringBuilder Builder = new HCStringBuilder();

            Dictionary<ILibraryItem, string> Added = new Dictionary<ILibraryItem, string>();

            // With error display on, onload calls ErrorCheck, which wraps Load in try/catch.
            // Otherwise a movie with a loader delays Load by 100 ms, and widgets or loader-less
            // movies call Load straight away.
            if (HED.ShowErrors)
            {
                Builder.Append("B+=\"<body onload=\\\"window.setTimeout('" + GetFunctionName("ErrorCheck") + "();', 100);\\\"");
            }
            else if (!HED.IsWidget && MyMovie.Loader.LoaderType != LoaderTypes.None)
            {
                Builder.Append("B+=\"<body onload=\\\"window.setTimeout('" + GetFunctionName("Load") + "();', 100);\\\"");
            }
            else
            {
                Builder.Append("B+=\"<body onload=\\\"" + GetFunctionName("Load") + "();\\\"");
            }
            // One handler serves both resize and orientation change.
            Builder.Append(" onresize=\\\"" + GetFunctionName("OnResize") + "();\\\" onorientationchange=\\\"" + GetFunctionName("OnResize") + "();\\\" ondragstart=\\\"return false;\\\" style=\\\"cursor:" + Library.GetCSSCursor(MyMovie.Cursor, MyMovie.CustomCursor) + ";\\\"");

            // MouseUp, MouseDown and MouseMove are script variables joined into the attribute
            // names, so the event names are picked in the browser. With UseRelease, OnRelease owns
            // mouse-up and OnClick moves to mouse-down below. Without UseRelease, OnClick fires on
            // mouse-up.
            if (!string.IsNullOrEmpty((string)MyMovie.OnRelease) && MyMovie.UseRelease)
            {
                Builder.Append(" \"+MouseUp+\"=\\\"var m=" + GetFunctionName("GetMouse") +
                    "(event);var X=m.X,Y=m.Y,MouseButton=" + GetFunctionName("GetButton") +
                    "(event);" + GetMouseButtonFunction("Movie_OnRelease", MyMovie.OnRelease) + "\\\"");
            }
            else if (!MyMovie.UseRelease && !string.IsNullOrEmpty((string)MyMovie.OnClick))
            {
                Builder.Append(" \"+MouseUp+\"=\\\"var m=" + GetFunctionName("GetMouse") +
                    "(event);var X=m.X,Y=m.Y,MouseButton=" + GetFunctionName("GetButton") +
                    "(event);" + GetMouseButtonFunction("Movie_OnClick", MyMovie.OnClick) + "\\\"");
            }

            // Stays null when gestures are allowed, so joining it into the handlers adds nothing.
            // When gestures are off, each handler ends by returning StopBubble(event).
            string GestureStopper = null;
            if (MyMovie.AllowGestures == Gestures.Off)
            {
                GestureStopper = "return " + GetFunctionName("StopBubble") + "(event);";
            }
            // When the movie uses keys, the mouse-down handler calls focus() first. Apart from
            // that, the two branches are the same.
            if (HasKeys)
            {
                if (MyMovie.UseRelease && !string.IsNullOrEmpty((string)MyMovie.OnClick))
                {
                    Builder.Append(" \"+MouseDown+\"=\\\"focus();var m=" + GetFunctionName("GetMouse") +
                        "(event);var X=m.X,Y=m.Y,MouseButton=" + GetFunctionName("GetButton") +
                        "(event);" + GetMouseButtonFunction("Movie_OnClick", MyMovie.OnClick) +
                        GestureStopper + "\\\"");
                }
                else
                {
                    Builder.Append(" \"+MouseDown+\"=\\\"focus();var m=" + GetFunctionName("GetMouse") +
                        "(event);" + GestureStopper + "\\\"");
                }
            }
            else
            {
                if (MyMovie.UseRelease && !string.IsNullOrEmpty((string)MyMovie.OnClick))
                {
                    Builder.Append(" \"+MouseDown+\"=\\\"var m=" + GetFunctionName("GetMouse") +
                        "(event);var X=m.X,Y=m.Y,MouseButton=" + GetFunctionName("GetButton") +
                        "(event);" + GetMouseButtonFunction("Movie_OnClick", MyMovie.OnClick) +
                        GestureStopper + "\\\"");
                }
                else
                {
                    Builder.Append(" \"+MouseDown+\"=\\\"var m=" + GetFunctionName("GetMouse") +
                        "(event);" + GestureStopper + "\\\"");
                }
            }

            // OnMove gets a full handler. Otherwise the mouse position is still tracked when
            // HasMouseButton is set, and failing that only the gesture stopper is attached.
            if (!string.IsNullOrEmpty((string)MyMovie.OnMove))
            {
                Builder.Append(" \"+MouseMove+\"=\\\"var m=" + GetFunctionName("GetMouse") +
                    "(event);var X=m.X,Y=m.Y,MouseButton=" + GetFunctionName("GetButton") +
                    "(event);" + GetMouseButtonFunction("Movie_OnMove", MyMovie.OnMove) +
                    GestureStopper + "\\\"");
            }
            else if (HasMouseButton)
            {
                Builder.Append(" \"+MouseMove+\"=\\\"var m=" + GetFunctionName("GetMouse") +
                    "(event);" + GestureStopper + "\\\"");
            }
            else if (GestureStopper != null)
            {
                Builder.Append(" \"+MouseMove+\"=\\\"" + GestureStopper + "\\\"");
            }

            if (!string.IsNullOrEmpty((string)MyMovie.OnOver))
            {
                Builder.Append(" onmouseover=\\\"" + GetButtonFunction("Movie_OnOver", MyMovie.OnOver, true) + "\\\"");
            }
            if (!string.IsNullOrEmpty((string)MyMovie.OnOut))
            {
                Builder.Append(" onmouseout=\\\"" + GetButtonFunction("Movie_OnOut", MyMovie.OnOut, true) + "\\\"");
            }
            if (!string.IsNullOrEmpty((string)MyMovie.OnKeyPress))
            {
                Builder.Append(" onkeydown=\\\"var Key=GetKey(event);" + GetKeyButtonFunction("Movie_OnKeyPress", MyMovie.OnKeyPress, false) + "\\\"");
            }
            if (!string.IsNullOrEmpty((string)MyMovie.OnKeyRelease))
            {
                Builder.Append(" onkeyup=\\\"var Key=GetKey(event);" + GetKeyButtonFunction("Movie_OnKeyRelease", MyMovie.OnKeyRelease, false) + "\\\"");
            }

            if (MyMovie.DisableMenu)
            {
                Builder.Append(" oncontextmenu=\\\"return false;\\\"");
            }

            // Closes the body start tag and the string statement. Everything after this adds child
            // elements.
            Builder.Append(">" + HED.ER + "\";" + HED.E);
            if (HED.ShowErrors)
            {
                // The closing script tag is split as "<"+"/script>" so that, when this text sits
                // inside a script block, the HTML parser does not end that block early.
                Builder.Append("B+=\"<script type=\\\"text/javascript\\\">function " + GetFunctionName("ErrorCheck")
                    + "(){try{" + GetFunctionName("Load") + "();}catch(err){alert(\\\"" + Lang.Get("ErrorHTMLLoad") + "\\\");}}<\"+\"/script>" + HED.ER + "\";" + HED.E);
            }
            // Sound elements are written only without plugins. For each sound, the script adds
            // nothing when Web Audio exists, an audio element when MP3 or Ogg playback works, and
            // otherwise a 1-pixel plugin object. That object gets a classid form when IE>-1 and a
            // type/data form for other browsers.
            if (HED.SoundsUsed.Count > 0)
            {
                if (!HED.UsePlugins)
                {
                    foreach (KeyValuePair<string, bool> Pair in HED.SoundsUsed)
                    {
                        Builder.Append("if(HasWebAudio){}else if(HasMp3Audio||HasOggAudio){" + HED.E);
                        Builder.Append("B+=\"<audio id=\\\"Sound_" + Pair.Key
                            + "\\\" preload=\\\"auto\\\" autobuffer=\\\"true\\\" ></audio>" + HED.ER + "\";" + HED.E);
                        Builder.Append("}else{" + HED.E);
                        Builder.Append("if(IE>-1){" + HED.E);
                        Builder.Append("B+=\"<object classid=\\\"clsid:d27cdb6e-ae6d-11cf-96b8-444553540000\\\"" + HED.ER + "\";" + HED.E);
                        Builder.Append("}else{" + HED.E);
                        Builder.Append("B+=\"<object type=\\\"application/x-shockwave-flash\\\" data=\\\"\"+MF+\"AV.swf\\\"" + HED.ER + "\";" + HED.E);
                        Builder.Append("}" + HED.E);
                        // The object's attributes and params are shared by both branches above, so
                        // the open tag is finished here. The variable name derived from the sound
                        // key is passed in through FlashVars.
                        Builder.Append("B+=\" id=\\\"Sound_" + Pair.Key + "\\\" style=\\\"display:block;width:1px;height:1px;top:-1px;\\\" ><param name=\\\"movie\\\" value=\\\"\"+MF+\"AV.swf\\\" /><param name=\\\"wmode\\\" value=\\\"window\\\" /><param name=\\\"allowScriptAccess\\\" value=\\\"always\\\" /><param name=\\\"FlashVars\\\" value=\\\"DetailsId=" + GetVariableName(Pair.Key) + "&BaseUrl=\"+escape(document.location)+\"\\\" />" + HED.ER + "\";" + HED.E);
                        Builder.Append("B+=\"</object>" + HED.ER + "\";" + HED.E);
                        Builder.Append("}" + HED.E);
                    }
                }
            }

            // Without a background image, the Background div is needed only when a movie-level
            // click, move or release handler exists.
            if (string.IsNullOrEmpty(MyMovie.BackgroundImage))
            {
                if (!string.IsNullOrEmpty((string)MyMovie.OnClick) ||
                    !string.IsNullOrEmpty((string)MyMovie.OnMove) ||
                    !string.IsNullOrEmpty((string)MyMovie.OnRelease))
                {
                    Builder.Append("B+=\"<div id=\\\"Background\\\" class=\\\"Background\\\"></div>" + HED.ER + "\";" + HED.E);
                }
            }
            if (!string.IsNullOrEmpty(MyMovie.BackgroundImage))
            {
                Builder.Append("B+=\"<div id=\\\"Background\\\" class=\\\"Background\\\">" + HED.ER + "\";" + HED.E);
                // Stretch, scale-fit and tile use a div, presumably so the image can be drawn as a
                // CSS background. Any other scale mode uses a plain img.
                switch ((BackImageScale)MyMovie.BackgroundImageScale)
                {
                    case BackImageScale.StretchFit:
                    case BackImageScale.ScaleFit:
                    case BackImageScale.Tile:
                        Builder.Append("B+=\"<div id=\\\"BackgroundI\\\" ></div>" + HED.ER + "\";" + HED.E);
                        break;
                    default:
                        Builder.Append("B+=\"<img id=\\\"BackgroundI\\\" />" + HED.ER + "\";" + HED.E);
                        break;
                }
                Builder.Append("B+=\"</div>" + HED.ER + "\";" + HED.E);
            }

            // Loader markup is written for non-widgets whose loader shows in the movie, and it is
            // added only if ShowLoader is true when the page runs.
            if (!HED.IsWidget &&
                MyMovie.Loader.LoaderType != LoaderTypes.NoShowInMovie &&
                MyMovie.Loader.LoaderType != LoaderTypes.None)
            {
                Builder.Append("if(ShowLoader){" + HED.E);
                Builder.Append("B+=\"" + HTMLExportItems.LoaderToHTML(MyMovie, MyMovie.Loader, MyMovie.Library, HED) + HED.ER + "\";" + HED.E);
                Builder.Append("}" + HED.E);
            }

            // Count and Added start fresh here and are filled as GetSceneHolderBody works through
            // the movie.
            int Count = 0;
            Builder.Append(GetSceneHolderBody(MyMovie, null, RepeatStyle, RepeatButtons, RepeatCheckboxes, Added, ImageDetails, ref Count, HED));

            if (!string.IsNullOrEmpty((string)MyMovie.Body))
            {
                AddHTMLToB(Builder, (string)MyMovie.Body, HED);
            }
            if (Debug)
            {
                Builder.Append("B+=\"<div id=\\\"Debug\\\" style=\\\"display:block;color:#00FF00;\\\">Debug</div>" + HED.ER + "\";" + HED.E);
            }
            // "</"+"body>" is split the same way as the script tag above.
            Builder.Append("B+=\"</\"+\"body></html>" + HED.ER + "\";" + HED.E);
            return Builder.ToString();
        }
        #endregion
    }
}
