/*
 * Builds the loader screen for a web export as two strings: LoaderToHTML writes table markup and
 * LoaderToCSS writes the matching class rules. Both decide whether to show the bar, percentage,
 * text and image with the same four tests, so the markup and the styles stay in step. The markup
 * escapes its quotes with backslashes and breaks out around script variables, so it is meant to be
 * placed inside a double-quoted script string. GetWaveData keeps waveform draw data for each sound
 * in a shared dictionary. CollectWaveData fills that dictionary on a background thread, and
 * entries are removed when a sound is disposed. Base64ToString shortens long runs of one character
 * with script expressions.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using System.Collections.Generic;
using Drarevex.Common.Utilities;

namespace DalraNia.Exporters
{
    class HTMLExportItems
    {
        /// <summary>
        /// Parses a loader to html code
        /// </summary>
        public static string LoaderToHTML(Movie MyMovie, Loader MyLoader, Library Lib, HTMLExporterDetails HED)
        {
            HCStringBuilder SB = new HCStringBuilder();

            // For a custom loader the bar shows only when enabled and at least 5 by 5 pixels, so a
            // 200 by 4 bar is hidden; a wait loader always shows it. LoaderToCSS repeats these
            // four tests, so any change must be made in both methods.
            bool showLoaderBar = ((MyLoader.ShowLoaderBar && MyLoader.LoaderType == LoaderTypes.Custom && (MyLoader.LoaderBarSize.X >= 5 && MyLoader.LoaderBarSize.Y >= 5)) || MyLoader.LoaderType == LoaderTypes.Wait);
            bool showLoaderPercentage = (MyLoader.ShowLoaderPercentage && MyLoader.LoaderType == LoaderTypes.Custom);
            bool showLoaderText = (MyLoader.ShowLoaderText && MyLoader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyLoader.LoaderText));
            // ShowDrarevex forces the built-in image whatever the loader type. A custom image also
            // needs a non-empty name that the library contains, which keeps the later library
            // lookup from missing.
            bool showLoaderImage = (Loader.ShowDrarevex || (MyLoader.ShowLoaderImage && MyLoader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyLoader.LoaderImage) && Lib.Contains(MyLoader.LoaderImage)));

            // When nothing is visible, no table is written and the method returns an empty string.
            if (showLoaderBar || showLoaderPercentage || showLoaderText || showLoaderImage)
            {
                // Quotes are written as backslash-quote so the markup stays valid inside a
                // double-quoted script string.
                SB.Append("<table id=\\\"L\\\" class=\\\"Loader\\\">");

                if (showLoaderText)
                {
                    // The text is HTML-encoded so characters such as < or & show as text rather
                    // than markup.
                    SB.Append("<tr><td class=\\\"LoaderText\\\">" + Tools.HtmlEncode(MyLoader.LoaderText) + "</td></tr>");
                }

                if (showLoaderImage)
                {
                    if (Loader.ShowDrarevex)
                    {
                        //HIPPODROME IMAGE

                        if (!MyMovie.TransparentBackground && ((MyMovie.BackColor.R + MyMovie.BackColor.G + MyMovie.BackColor.B) / 3 < 128))
                        {
                            // The background counts as dark when it is not transparent and the
                            // mean of R, G and B is below 128; for example (20+30+40)/3 = 30. The
                            // 44 pixel left padding centres the 32 pixel image in the default 120
                            // pixel width: (120-32)/2 = 44.
                            SB.Append("<tr><td ><img src=\\\"data:image/png;base64," + "iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAYAAABzenr0AAAAB3RJTUUH3wMbCTccZNNp4AAAAAlwSFlzAAAOwgAADsIBFShKgAAAAARnQU1BAACxjwv8YQUAAAJfSURBVHja7ZXPaxNREMe7L8nmIqShwWx+WbGSHhTxD1BvXiooVEE86kWvtp70Iogg2r/AqzcFBUW9qNiDKEgvouDPKMQk5lB0U43kx2b9vLAJ65LKvk1jLxkYdnbem5nvzLz3ZmJiTGPaZNL8biwWi4dCodAl27YN+EG9Xl/I5/O1/wKA4HuEEC81TdN7OkDczGQyxzccAI6FaZqTjUajH6zdbp8j+KJna4u9O8PhcNNPoGg02ozFYj/w0xkIoFwuT/O5CB/GcZyNvtvjh/Bp4/I7fE/GSaVSX/oASqXSfhbuIk5uZNB/kAkfSafTy1qlUtkKuDcoEopO2tIO4HHkbQFArNLm3QInZwME/9DpdHZxCPeSxTTyKfxYij6mdF1fEAhzqtDJ+kw2m31P607Ay05vbwTwMydUyyczbbVazx0HV+EDiJfRP1MFgE1OtiCsaCe4etsd+Tb28lrdAcgOVQDdHCjhGsZbFJHfp/fz2DWRdQ7yDGpZgbiin7VAABx6J59kJ+ixgD5qquV30yxBZ33s+w2HYH3AWlUMAcAPrXDVDMuyZIsq3kUq+GikAAjwMJFI1HK53FfeiheetV9M16VRV6A/eDxDqMl0PWkYRmHUALwVseCniPsYRrekbphD6CV5Da8zut+SXXdERyKRb64KLNKG07ygq26jYa5hLys5Zq+Q0QW+tqr9ui3A72d4nmdXnuCjcGGdrfJROh8kuKSBLSBwg+f2YDKZ/OSoCtVq9RXlfU2g6F8l1LRrQavXq8BP+SS6Gd1jV/Au8f+RzxPPPhMAK8MAGNOYNp3+AFYzG5s8vT3pAAAAAElFTkSuQmCC" + "\\\"" + " style=\\\"width:" + 32 + "px;height:" + 32 + "px;position:relative;padding-bottom:" + 8 + "px;display:block;padding-left:" + 44 + "px\\\" /></td></tr>");
                        }
                        else
                        {
                            // Used for transparent or light backgrounds, with the same size and
                            // padding as the dark-background image.
                            SB.Append("<tr><td ><img src=\\\"data:image/png;base64," + "iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAYAAABzenr0AAAAB3RJTUUH3wMbDyoZ71iNwQAAAAlwSFlzAAAOwgAADsIBFShKgAAAAARnQU1BAACxjwv8YQUAAAJfSURBVHja7ZXLa1NBFMbvnUiDoNCikW60ooIQJa+1unNTQUEFcaku7E5sXemmIIJY/wK34kqooFg3KnZRdHPJy4aoMboQ1EDR9iohrxt/Y2/LNKRyZ2roJgc+zty5M+f75px5WFbf+rbJZgcdGI/HTwghbtIcBjOu646XSqWljQrYEmRQMpmM4aZt2x7wuy5tx/DnepEBEY1GB/ErZFY4HL4G+YQ6qN1uN2q12gGa9YBc9UKh8BPvdRXAKkdwk+AkGIIwcHmCGILbuB/gied5k9ls9vOqgFQqdRT3GAz+T9J/iFkEpzKZzKwdi8V2hUKheRa8UzNIEzfvZ2uPgYgFSnhYQH7VgPxDq9U6lE6nE2CE74ugpRMDzh3srXFBY1RXPXPGcrnc+0QicZ7yzVJTWdv7unGwUYFyrfTJlVYqlde+kDu4Y9wPt+ifMxCwW1gB7wLFRCQS2eu3pyH2EPII7DMQYAvtGcvHc4q7YoD6X2EjbUXEA/rGDARYNuffJeY23YmQvgMzzB3i86xhjCXd9KuZOCgRgKSKCynXuGrftUugaQ6P1nCz2dyPkK9d/j/vqQCO5zP5Yubz+S98vunIzG+E3e2pANK++vDI06K06+ACwsq9LsEak3cIeAWO8A48lH3Gm7BL8DlwDxQt/4luNBrflGxMVKvVy8VicWFNlkyPoUIsn9nb3Ak35Kfu/HVLQNxPuNOsQu7gM6C8ztCnkF83IZfWtQSQ1bjfjzuO89HvKpOpHP1vyVa4Y/iUafZWMvCLwK4K+l4o5H+NVZZwLzvGLvIsOxsR0Le+bbr9AdSwQAbXDReKAAAAAElFTkSuQmCC" + "\\\"" + " style=\\\"width:" + 32 + "px;height:" + 32 + "px;position:relative;padding-bottom:" + 8 + "px;display:block;padding-left:" + 44 + "px\\\" /></td></tr>"); ;
                        }
                    }
                    else
                    {
                        //CUSTOM IMAGE
                        HCImage Img = null;
                        // The zoom stays 1 unless a bitmap is found.
                        float ImgZoom = 1;
                        if (showLoaderImage)
                        {
                            ILibraryItem LoaderItem = Lib[MyLoader.LoaderImage];
                            // Only image items add a row; other item types produce no image.
                            if (LoaderItem.Type == LibraryItemTypes.Image)
                            {
                                BitmapItem ImageItem = (BitmapItem)LoaderItem;

                                // The file name is worked out before the embed test, but only the
                                // linked branch uses it.
                                string Filename = GetImageFilename(MyLoader.LoaderImage, ImageItem.Export);
                                if (ImageItem.Bitmap != null)
                                {
                                    Img = ImageItem.Bitmap;

                                    int W = 120;
                                    // The default 120 matches the default width in LoaderToCSS;
                                    // when the bar is visible, the bar width is used instead.
                                    if (showLoaderBar) W = (int)MyLoader.LoaderBarSize.X;
                                    // The image is scaled to LoaderImageSize percent of that
                                    // width. With W=200 and size 50, ScaledWidth=100; a 400 by 300 bitmap
                                    // gets ImgZoom 0.25, so it shows at 100 by 75, and
                                    // padding-left (200-100)/2 = 50 centres it.
                                    float ScaledWidth = W * MyLoader.LoaderImageSize.Value * 0.01F;
                                    ImgZoom = ScaledWidth / Img.Width;

                                    ILibraryItem LItem = Lib[MyLoader.LoaderImage];

                                    // An embedded image takes its source from the script variable
                                    // named by HTMLExporter.GetBase64VariableName. The string
                                    // literal is closed before the variable and reopened after it.
                                    if (LItem != null && LItem.Type == LibraryItemTypes.Image && ((BitmapItem)LItem).Embed)
                                    {
                                        SB.Append("<tr><td ><img src=\\\"\"+" + HTMLExporter.GetBase64VariableName(MyLoader.LoaderImage) + "+\"" +
                                              "\\\" style=\\\"width:" + (int)Math.Round(Img.Width * ImgZoom) + "px;" +
                                              "height:" + (int)Math.Round(Img.Height * ImgZoom) + "px;position:relative;padding-bottom:" + MyLoader.LoaderImageBorderWidth + "px;" +
                                              "padding-left:" + (W - ScaledWidth) / 2 + "px;display:block;\\\" " + "/></td></tr>");
                                    }
                                    else
                                    {
                                        // For a linked image, the literal is broken to put a
                                        // script variable in front of the attribute-encoded file
                                        // name from GetImageFilename.
                                        SB.Append("<tr><td ><img src=\\\"\"+MF+\"" +
                                            Tools.AttEncode(Filename) + "\\\" style=\\\"width:" + (int)Math.Round(Img.Width * ImgZoom) +
                                            "px;height:" + (int)Math.Round(Img.Height * ImgZoom) + "px;position:relative;padding-bottom:" + MyLoader.LoaderImageBorderWidth + "px;" +
                                            "padding-left:" + (W - ScaledWidth) / 2 + "px;display:block;\\\" " + "/></td></tr>");
                                    }
                                }
                            }
                        }
                    }
                }
                if (showLoaderBar)
                {
                    // The bar is an empty div inside a bordered cell; the .LoaderBar rule from
                    // LoaderToCSS gives it its width and height.
                    SB.Append("<tr><td class=\\\"LoaderBorder\\\"><div id=\\\"LB\\\" class=\\\"LoaderBar\\\"></div></td></tr>");
                }
                if (showLoaderPercentage)
                {
                    // The percentage cell starts out showing 0%.
                    SB.Append("<tr><td id=\\\"LP\\\" class=\\\"LoaderPercent\\\">0%</td></tr>");
                }
                SB.Append("</table>");
            }
            return SB.ToString();
        }

        /// <summary>
        /// Parses a loader to css code.
        /// </summary>
        public static string LoaderToCSS(Loader MyLoader, Library Lib, HCColor BackColor, HCSize MaxSize)
        {
            HCStringBuilder SB = new HCStringBuilder();
            // The 1 by 1 image exists only to get a graphics object for measuring text; both are
            // disposed before the method returns.
            HCImage Bmp = new HCImage(1, 1);
            HCGraphics GR = HCGraphics.FromImage(Bmp);

            // These tests must match LoaderToHTML so that every class written there gets a rule
            // here.
            bool showLoaderBar = ((MyLoader.ShowLoaderBar && MyLoader.LoaderType == LoaderTypes.Custom && (MyLoader.LoaderBarSize.X >= 5 && MyLoader.LoaderBarSize.Y >= 5)) || MyLoader.LoaderType == LoaderTypes.Wait);
            bool showLoaderPercentage = (MyLoader.ShowLoaderPercentage && MyLoader.LoaderType == LoaderTypes.Custom);
            bool showLoaderText = (MyLoader.ShowLoaderText && MyLoader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyLoader.LoaderText));
            bool showLoaderImage = (Loader.ShowDrarevex || (MyLoader.ShowLoaderImage && MyLoader.LoaderType == LoaderTypes.Custom && !string.IsNullOrEmpty(MyLoader.LoaderImage) && Lib.Contains(MyLoader.LoaderImage)));

            int Height = 0;
            // A wait loader ignores its size settings and uses the defaults of 120 wide and 18
            // high. Custom bar sizes are rounded to whole pixels.
            int Width = 120;
            int BarHeight = 18;
            if (showLoaderBar && MyLoader.LoaderType == LoaderTypes.Custom)
            {
                Width = (int)Math.Round(MyLoader.LoaderBarSize.X);
                BarHeight = (int)Math.Round(MyLoader.LoaderBarSize.Y);
            }
            // The clamp keeps 20 pixels free inside the maximum size and applies to the defaults
            // too. For example, MaxSize 300 wide with a 400 bar gives 280.
            if (Width > MaxSize.Width - 20)
            {
                Width = MaxSize.Width - 20;
            }
            if (BarHeight > MaxSize.Height - 20)
            {
                BarHeight = MaxSize.Height - 20;
            }
            if (showLoaderBar)
            {
                Height += BarHeight;
            }

            HCImage Img = null;
            float ImgZoom = 1;
            if (showLoaderImage)
            {
                if (Loader.ShowDrarevex)
                {
                    // The built-in image adds its fixed 32 pixels plus the image border width.
                    Height += 32 + MyLoader.LoaderImageBorderWidth;
                }
                else
                {
                    ILibraryItem LoaderItem = Lib[MyLoader.LoaderImage];
                    if (LoaderItem.Type == LibraryItemTypes.Image)
                    {
                        BitmapItem ImageItem = (BitmapItem)LoaderItem;
                        if (ImageItem.Bitmap != null)
                        {
                            Img = ImageItem.Bitmap;

                            // Uses the same scaling as LoaderToHTML, but from the rounded and
                            // clamped Width.
                            float ScaledWidth = Width * MyLoader.LoaderImageSize.Value * 0.01F;
                            ImgZoom = ScaledWidth / Img.Width;
                            Height += (int)(ImgZoom * Img.Height) + MyLoader.LoaderImageBorderWidth;
                        }
                    }
                }
            }
            int TextHeight = 0;
            HCFont Font = null;
            if (showLoaderText)
            {
                // Left alignment is the default, so text-align is written only for other
                // alignments.
                SB.Append(".LoaderText{" + MyLoader.LoaderTextFont.ToFontCSS() + "color:" + Tools.FromColor(MyLoader.LoaderTextColor) + ";");

                Font = new HCFont(MyLoader.LoaderTextFont.GetFontName(), MyLoader.LoaderTextFont.FontSize, MyLoader.LoaderTextFont.GetFontStyle());
                // The text is measured wrapped to Width, so long text counts all its lines.
                HCSizeD TextSize = GR.MeasureString(MyLoader.LoaderText, Font, Width, Art.SFormat);
                if (MyLoader.LoaderTextFont.Align != HAligns.Left)
                {
                    SB.Append("text-align:" + Tools.StringToLower(MyLoader.LoaderTextFont.Align.ToString()) + ";");
                }
                SB.Append("font-size:" + MyLoader.LoaderTextFont.FontSize + "px;");
                // The text is pinned to the top of its cell, and the cell height stands in for
                // vertical alignment. Top uses one measured height, center two and bottom three,
                // so 16 pixel text that is centred gets a 32 pixel cell. Any other value leaves
                // the height at 0.
                switch (MyLoader.LoaderTextFont.VerticalAlign)
                {
                    case VAligns.Top:
                        TextHeight = (int)TextSize.Height;
                        break;
                    case VAligns.Center:
                        TextHeight = (int)(TextSize.Height * 2);
                        break;
                    case VAligns.Bottom:
                        TextHeight = (int)(TextSize.Height * 3);
                        break;
                }
                SB.Append("vertical-align:top;padding:0;");
                SB.Append("width:" + Width + "px;height:" + TextHeight + "px;}");

                Height += TextHeight;
            }
            int PercentHeight = 0;
            HCFont PercentFont = null;
            if (showLoaderPercentage)
            {
                SB.Append(".LoaderPercent{" + MyLoader.LoaderPercentageFont.ToFontCSS() + "color:" + Tools.FromColor(MyLoader.LoaderPercentageColor) + ";");

                PercentFont = new HCFont(MyLoader.LoaderPercentageFont.GetFontName(), MyLoader.LoaderPercentageFont.FontSize, MyLoader.LoaderPercentageFont.GetFontStyle());
                // "100%" is measured as the widest value the cell will show, so every percentage
                // fits.
                HCSizeD PercentSize = GR.MeasureString("100%", PercentFont, Width, Art.SFormat);
                if (MyLoader.LoaderPercentageFont.Align != HAligns.Left)
                {
                    SB.Append("text-align:" + Tools.StringToLower(MyLoader.LoaderPercentageFont.Align.ToString()) + ";");
                }
                SB.Append("font-size:" + MyLoader.LoaderPercentageFont.FontSize + "px;");
                // This mirrors the text rule with the content pinned to the bottom, so Bottom uses
                // one height and Top uses three.
                switch (MyLoader.LoaderPercentageFont.VerticalAlign)
                {
                    case VAligns.Bottom:
                        PercentHeight = (int)PercentSize.Height;
                        break;
                    case VAligns.Center:
                        PercentHeight = (int)(PercentSize.Height * 2);
                        break;
                    case VAligns.Top:
                        PercentHeight = (int)(PercentSize.Height * 3);
                        break;
                }
                SB.Append("vertical-align:bottom;padding:0;");
                SB.Append("width:" + Width + "px;height:" + PercentHeight + "px;}");
                Height += PercentHeight;
            }
            if (showLoaderBar)
            {
                HCColor LoaderBarBorderColor = MyLoader.LoaderBarBorderColor;
                HCColor LoaderBarColor = MyLoader.LoaderBarColor;
                HCColor LoaderBarBackColor = MyLoader.LoaderBarBackColor;
                // A wait loader ignores the configured colours and derives them from the
                // background. On a dark background (mean below 128) the back colour is adjusted by
                // -20, the border by +60 and the bar by +30; on a light background the signs flip.
                if (MyLoader.LoaderType == LoaderTypes.Wait)
                {
                    if ((BackColor.R + BackColor.G + BackColor.B) / 3 < 128)
                    {
                        LoaderBarBackColor = Art.Adjust(BackColor, -20);
                    }
                    else
                    {
                        LoaderBarBackColor = Art.Adjust(BackColor, 20);
                    }
                    if ((BackColor.R + BackColor.G + BackColor.B) / 3 < 128)
                    {
                        LoaderBarBorderColor = Art.Adjust(BackColor, 60);
                    }
                    else
                    {
                        LoaderBarBorderColor = Art.Adjust(BackColor, -60);
                    }
                    if ((BackColor.R + BackColor.G + BackColor.B) / 3 < 128)
                    {
                        LoaderBarColor = Art.Adjust(BackColor, 30);
                    }
                    else
                    {
                        LoaderBarColor = Art.Adjust(BackColor, -30);
                    }
                }

                SB.Append(".LoaderBorder{width:" + Width + "px;height:" + BarHeight + "px;background-color:" + Tools.FromColor(LoaderBarBackColor) + ";");
                // A wait loader always gets a 2 pixel border; a custom loader gets one only when
                // its border width is above 0, and then uses that width.
                if (MyLoader.LoaderType == LoaderTypes.Wait || MyLoader.LoaderBarBorderWidth > 0)
                {
                    int BorderWidth = 2;
                    if (MyLoader.LoaderType == LoaderTypes.Custom) BorderWidth = MyLoader.LoaderBarBorderWidth;

                    SB.Append("border:" + BorderWidth + "px solid " + Tools.FromColor(LoaderBarBorderColor) + ";padding:0;font-size:1px;");
                }
                // The bar starts at 0% width and fills the full height of its cell.
                SB.Append("}.LoaderBar{position:relative;background-color:" + Tools.FromColor(LoaderBarColor) + ";font-size:1px;width:0%;height:100%;margin:0;display:block;}");
            }
            // The loader table gets the same width as the bar and the text cells, so the rows line
            // up.
            SB.Append(".Loader{width:" + Width + "px;}");

            if (Font != null) Font.Dispose();
            if (PercentFont != null) PercentFont.Dispose();
            GR.Dispose();
            Bmp.Dispose();

            return SB.ToString();
        }

        private static string GetImageFilename(string Filename, ImageExport Export)
        {
            // Double quotes are stripped so the name cannot end a quoted attribute; for example
            // my"pic becomes mypic.png. JPG exports get .jpg and all others get .png.
            if (Export == ImageExport.JPG) return Filename.Replace("\"", "") + ".jpg";
            return Filename.Replace("\"", "") + ".png";
        }

        /// <summary>
        /// Maps each sound to its draw data. A null value means collection is still pending or has
        /// failed. Both GetWaveData and the worker thread use this dictionary.
        /// </summary>
        static Dictionary<SoundItem, List<int>> MySounds = new Dictionary<SoundItem, List<int>>();

        /// <summary>
        /// Gets wave data to parse a html waveform.
        /// </summary>
        public static List<int> GetWaveData(SoundItem Item)
        {
            lock (typeof(HTMLExportItems))
            {
                // Repeat calls return the stored list, which is null while collection is pending.
                if (MySounds.ContainsKey(Item))
                {
                    return MySounds[Item];
                }
                // The placeholder is added before the thread starts, so later calls do not start a
                // second collection.
                MySounds.Add(Item, null);
            }

            // The first call returns null at once, so callers must ask again later.
            HCSafeThread.Start(new VObject(CollectWaveData), Item);

            return null;
        }

        /// <summary>
        /// Registered by CollectWaveData so that a disposed sound's entry is dropped from the
        /// cache.
        /// </summary>
        static void SoundOnDisposed(object Obj)
        {
            SoundItem Item = (SoundItem)Obj;
            // Uses the same lock as the collection step, so removing an entry cannot overlap with
            // storing one.
            lock (typeof(HTMLExportItems))
            {
                if (MySounds.ContainsKey(Item))
                {
                    MySounds.Remove(Item);
                }
            }
        }

        /// <summary>
        /// Collects the drawdata from a SoundItem (usually called inside a thread).
        /// </summary>
        public static void CollectWaveData(object Obj)
        {
            SoundItem Item = (SoundItem)Obj;
            // If Value is null nothing is done and the entry stays null.
            byte[] SoundData = (byte[])Item.Value;

            if (SoundData != null)
            {
                Item.OnDisposed += new VObject(SoundOnDisposed);

                try
                {
                    double Seconds = Item.Seconds;
                    // Every call uses the same two temp file names; the lock below makes saving,
                    // converting and reading happen one call at a time.
                    string TempFolder = SystemInformation.TempFolder + System.IO.Path.DirectorySeparatorChar;
                    string TempFile = TempFolder + "Temp.mp3";
                    string TempFileWav = TempFolder + "Temp.wav";
                    lock (typeof(HTMLExportItems))
                    {
                        HCIO.SaveBytes(TempFile, SoundData);
                        Lame.MP3ToWav(TempFile, TempFileWav);
                        WaveFile Wav = new WaveFile(TempFileWav);
                        // GetDrawData may change Seconds through the ref argument, and the new
                        // value is written back to the item.
                        List<int> WaveData = Wav.GetDrawData(ref Seconds);
                        Item.Seconds = Seconds;
                        MySounds[Item] = WaveData;
                    }
                }
                catch (Exception E)
                {
                    // Failures are only written to the console. The entry stays null, and because
                    // the key is still present GetWaveData will not start a new collection.
                    Console.WriteLine(E);
                }
                // Runs after both success and failure.
                GlobalChange.ChangeThreadValue(Item, "WaveImage");
            }
        }

        /// <summary>
        /// Splits Source into runs of one repeated character. Runs of 30 or fewer are copied as
        /// they are. A longer run is replaced by Quote, then a script expression, then Quote again,
        /// which closes and reopens the surrounding string. new Array(n+1).join(c) gives n copies
        /// of c, so 40 'A's become Quote+"+new Array(41).join('A')+"+Quote. An empty Source gives
        /// an empty string.
        /// </summary>
        public static string Base64ToString(string Source, string Quote)
        {
            HCStringBuilder SB = new HCStringBuilder();
            HCStringBuilder Run = new HCStringBuilder();
            // If Source starts with this character, Run is still empty and the character simply
            // begins the first run.
            char RunChar = '?';
            for (int T = 0; T < Source.Length; T++)
            {
                char SourceChar = Source[T];
                if (SourceChar != RunChar)
                {
                    if (Run.Length > 0)
                    {
                        if (Run.Length > 30)
                        {
                            SB.Append(Quote + "+new Array(" + (Run.Length + 1) + ").join('" + RunChar + "')+" + Quote);
                        }
                        else SB.Append(Run);
                        Run.Length = 0;
                    }
                    RunChar = SourceChar;
                }
                Run.Append(SourceChar);
            }
            // The last run has no following character to trigger it, so it is flushed here under
            // the same 30-character rule.
            if (Run.Length > 0)
            {
                if (Run.Length > 30)
                {
                    SB.Append(Quote + "+new Array(" + (Run.Length + 1) + ").join('" + RunChar + "')+" + Quote);
                }
                else SB.Append(Run);
                Run.Length = 0;
            }
            return SB.ToString();
        }

    }
}
