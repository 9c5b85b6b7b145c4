/*
 * Writes every media file an HTML5 export needs into the output folder, and builds a block of
 * script text that carries embedded images. One static method does all of it. It walks the
 * image-details dictionary, looks up each key in the scene's library and branches on the item's
 * type: bitmaps are rescaled and saved or base64-encoded, GIF and cursor streams are copied byte
 * for byte, and text, video, control, shape and drawing items are rendered through PNGRender.
 * Buttons and checkboxes that look the same as one already saved are mapped to it instead of being
 * rendered again. A second loop then writes the sound files, and both loops advance the export
 * dialog's progress counter.
 */
using System;
using System.IO;
using Drarevex.Common.Animation;
using Drarevex.Common.Utilities;

using System.Collections.Generic;
using Drarevex.Core;

namespace DalraNia.Exporters
{
    internal partial class HTMLExporter
    {
        #region SaveMediaFiles
        /// <summary>
        /// Side effects flow back through the collections passed in: Files collects output names,
        /// RepeatButtons and RepeatCheckboxes map duplicate controls to the key whose images they
        /// reuse, EmbeddedImages receives the script text, and ExporterImageDetails values may have
        /// Preload cleared. ImageFolder is joined to file names by plain concatenation, so it must
        /// already end with a path separator.
        /// </summary>
        private static void SaveMediaFiles(HCForm NewParent, ISceneHolder SceneHolder, string ImageFolder, Dictionary<string, ExporterImageDetails> ImageDetails, Dictionary<string, bool> GoogleFonts, Dictionary<string, bool> ScriptsUsed, Dictionary<string, string> RepeatButtons, Dictionary<string, string> RepeatCheckboxes, List<string> Files, HTMLExporterDetails HED, ref string EmbeddedImages)
        {
            // AV.swf is written only when plugins are enabled and either sounds are used or video
            // needs it.
            if (HED.UsePlugins)
            {
                // Video counts when an MP4 URL exists, or when neither a WebM nor an Ogg URL
                // exists. A video with only a WebM URL and no sounds writes no AV.swf.
                if ((HasVideo && (HasMp4Url || (!HasWebMUrl && !HasOggUrl))) || HED.SoundsUsed.Count > 0)
                {
                    HCIO.SaveResourceContent("DalraNia.AudioVideo.AV.swf", ImageFolder + "AV.swf");
                }
            }

            // Both the .cur and .png forms of the blank cursor are written, so the page has either
            // format available.
            if (HasCursorNone)
            {
                HCIO.SaveResourceContent("DalraNia.Images.CursorNone.cur", ImageFolder + "CursorNone.cur");
                HCIO.SaveResourceContent("DalraNia.Images.CursorNone.png", ImageFolder + "CursorNone.png");
            }

            // These hold the first button and the first checkbox of each distinct look seen during
            // this call. They are local, so matching never spans two exports.
            Dictionary<string, Button> SavedButtons = new Dictionary<string, Button>();
            Dictionary<string, InputCheckbox> SavedCheckboxes = new Dictionary<string, InputCheckbox>();

            ILibraryItem I;
            Button B = null;
            InputCheckbox C = null;

            // The total grows by one per image entry and one per sound. Each pass of the two loops
            // below adds one to the progress, so with 10 images and 3 sounds the total rises by 13
            // and progress climbs 13 times.
            if (NewParent != null)
            {
                NewParent.DialogExportTotal += ImageDetails.Count + HED.SoundsUsed.Count;
            }

            // All embedded script text is gathered here and handed to EmbeddedImages only after
            // the loop ends.
            Dictionary<string, ExporterImageDetails>.Enumerator Enumerator = ImageDetails.GetEnumerator();
            HCStringBuilder EmbeddedBuilder = new HCStringBuilder();
            while (Enumerator.MoveNext())
            {
                // A key that is not itself in the library but ends in "_Thumb" stands for a
                // thumbnail of another item, so the trailing "_Thumb" is removed to find the source:
                // "Logo_Thumb" looks up "Logo". Any other key must exist in the library as
                // written.
                if (SceneHolder.Library.Items.ContainsKey(Enumerator.Current.Key) == false && Enumerator.Current.Key.EndsWith("_Thumb"))
                {
                    I = SceneHolder.Library.Items[Enumerator.Current.Key.Substring(0, Enumerator.Current.Key.Length - "_Thumb".Length)];
                }
                else
                {
                    I = SceneHolder.Library.Items[Enumerator.Current.Key];
                }

                // Bitmap images split into a JPEG path and a path for every other ImageExport
                // format. Both share the same sizing rule and the same embed layout.
                if (I.Type == LibraryItemTypes.Image)
                {
                    HCImage M = (HCImage)I.Value;

                    // A scale of 1 keeps the image at its own size. Background images always keep
                    // it, because the two limit checks below are skipped for them.
                    float ImageScale = 1.0f;

                    // The JPEG path uses quality ImageQuality / 100, so a setting of 80 passes 0.8
                    // to the encoder.
                    if (Enumerator.Current.Value.ImageExport == ImageExport.Jpeg)
                    {
                        // Each side of a non-background image is capped at 100 * MaxZoom pixels,
                        // and the aspect ratio is kept. Images already inside the cap are not
                        // enlarged.
                        if (!Enumerator.Current.Value.BackgroundImage)
                        {
                            // Worked example: with MaxZoom 2 the cap is 200. A 400x300 image
                            // exceeds it in width, so the scale becomes 200/400 = 0.5.
                            if (M.Width > 100 * Enumerator.Current.Value.MaxZoom)
                            {
                                ImageScale = (float)(100 * Enumerator.Current.Value.MaxZoom) / M.Width;
                            }

                            // The height is tested after the width scale has been applied. A
                            // 100x500 image with cap 200 keeps scale 1 from the width test, then
                            // 500 > 200 sets the scale to 0.4, which gives 40x200.
                            if (M.Height * ImageScale > 100 * Enumerator.Current.Value.MaxZoom)
                            {
                                ImageScale = (float)(100 * Enumerator.Current.Value.MaxZoom) / M.Height;
                            }
                        }

                        // Rounding up keeps each side at least one pixel when the scale is tiny:
                        // 333 * 0.6 = 199.8 becomes 200.
                        HCSize ImageSize = new HCSize((int)Math.Ceiling(M.Width * ImageScale), (int)Math.Ceiling(M.Height * ImageScale));

                        HCImage NewImage;

                        // A MaxZoom of 0 would make the cap zero. Instead of scaling, a 1x1 image
                        // is produced, so the file or variable still exists under the item's
                        // expected name.
                        if (Enumerator.Current.Value.MaxZoom == 0)
                        {
                            // This branch draws nothing onto the 1x1 image.
                            NewImage = new HCImage(1, 1);

                            if (Enumerator.Current.Value.Embed)
                            {
                                // ExporterImageDetails must be a reference type, since its
                                // property is set through the enumerator's Value. The cleared
                                // Preload flag therefore stays on the dictionary entry for later
                                // export steps to read.
                                Enumerator.Current.Value.Preload = false;

                                // In Loader mode the base64 literal is declared directly in the
                                // script, and the text appended to B only refers to that variable.
                                // In the other mode the literal sits inside the text appended to
                                // B.
                                if (Enumerator.Current.Value.Loader)
                                {
                                    // A bare quote is passed to Base64ToString here because this
                                    // literal lies directly in script, not inside another string.
                                    EmbeddedBuilder.Append("var " + GetBase64VariableName(Enumerator.Current.Key) + "=\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Jpeg(NewImage, Enumerator.Current.Value.ImageQuality / 100f), "\"") + "\";" + HED.E);
                                    // The text appended to B rebuilds the statement var Name="..."
                                    // at run time by joining the variable's current value between
                                    // escaped quotes.
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"\"+" + GetBase64VariableName(Enumerator.Current.Key) + "+\"\\\";" + HED.ER + "\";" + HED.E);
                                }
                                else
                                {
                                    // An escaped quote is passed here because the base64 text is
                                    // nested inside the B string literal.
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Jpeg(NewImage, Enumerator.Current.Value.ImageQuality / 100f), "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                                }
                            }
                            else
                            {
                                // The unembedded placeholder is saved straight to disk as a JPEG,
                                // without the background fill used for full-size images.
                                NewImage.Save(ImageFolder + GetImageFilename(Enumerator.Current.Key, Enumerator.Current.Value.ImageExport), HCImageFormats.Jpeg);
                            }

                            NewImage.Dispose();
                        }
                        else
                        {
                            // The source is redrawn into a bitmap of the computed size. VerySmooth
                            // is set before drawing so the resample uses its smoothing settings.
                            NewImage = new HCImage(ImageSize.Width, ImageSize.Height);
                            HCGraphics G2 = HCGraphics.FromImage(NewImage);
                            // The graphics object is disposed as soon as drawing ends, which
                            // leaves NewImage free to be encoded or copied below.
                            G2.VerySmooth();
                            G2.DrawImage(M, 0, 0, NewImage.Width, NewImage.Height);
                            G2.Dispose();

                            // Embedded JPEG data is taken from NewImage directly, with no
                            // background fill, unlike the file saved in the else branch.
                            if (Enumerator.Current.Value.Embed)
                            {
                                Enumerator.Current.Value.Preload = false;

                                if (Enumerator.Current.Value.Loader)
                                {
                                    EmbeddedBuilder.Append("var " + GetBase64VariableName(Enumerator.Current.Key) + "=\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Jpeg(NewImage, Enumerator.Current.Value.ImageQuality / 100f), "\"") + "\";" + HED.E);
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"\"+" + GetBase64VariableName(Enumerator.Current.Key) + "+\"\\\";" + HED.ER + "\";" + HED.E);
                                }
                                else
                                {
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Jpeg(NewImage, Enumerator.Current.Value.ImageQuality / 100f), "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                                }
                            }
                            else
                            {
                                // JPEG has no alpha channel, so the scaled image is composited
                                // over a solid background before saving. Without this, transparent
                                // pixels would not take the page's background colour.
                                HCImage NewExportImage = new HCImage(NewImage.Width, NewImage.Height);
                                HCGraphics G1 = HCGraphics.FromImage(NewExportImage);
                                // When the holder is not a Scene, it is treated as TimelineData
                                // and the parent movie supplies the colour. Any other non-scene
                                // holder type would fail this cast.
                                ISceneHolder Background = SceneHolder;
                                if (Background.ChangeName != ISceneNames.Scene)
                                {
                                    Background = ((TimelineData)Background).ParentMovie;
                                }
                                // The clear must come before the image is drawn, or it would wipe
                                // the picture.
                                G1.Clear(Background.BackColor);
                                G1.DrawImage(NewImage, 0, 0, NewImage.Width, NewImage.Height);
                                G1.Dispose();
                                // The file is written to ImageFolder plus the item's image file
                                // name, at the same ImageQuality / 100 quality used for embedding.
                                ImageCompress.SaveJpeg(NewExportImage, ImageFolder + GetImageFilename(Enumerator.Current.Key, Enumerator.Current.Value.ImageExport), Enumerator.Current.Value.ImageQuality / 100f);

                                NewExportImage.Dispose();
                            }

                            NewImage.Dispose();
                        }

                        // The file name is recorded even when the image was embedded and no file
                        // was written.
                        Files.Add(GetImageFilename(Enumerator.Current.Key, Enumerator.Current.Value.ImageExport));
                    }
                    else
                    {
                        // This is the same cap rule as the JPEG path, applied to PNG and the other
                        // export formats.
                        if (!Enumerator.Current.Value.BackgroundImage)
                        {
                            if (M.Width > 100 * Enumerator.Current.Value.MaxZoom)
                            {
                                ImageScale = (float)(100 * Enumerator.Current.Value.MaxZoom) / M.Width;
                            }

                            if (M.Height * ImageScale > 100 * Enumerator.Current.Value.MaxZoom)
                            {
                                ImageScale = (float)(100 * Enumerator.Current.Value.MaxZoom) / M.Height;
                            }
                        }

                        HCSize ImageSize = new HCSize((int)Math.Ceiling(M.Width * ImageScale), (int)Math.Ceiling(M.Height * ImageScale));

                        HCImage NewImage;

                        // The 1x1 placeholder case again. The unembedded file is always saved as
                        // PNG here, whatever ImageExport asks for.
                        if (Enumerator.Current.Value.MaxZoom == 0)
                        {
                            NewImage = new HCImage(1, 1);

                            if (Enumerator.Current.Value.Embed)
                            {
                                Enumerator.Current.Value.Preload = false;

                                if (Enumerator.Current.Value.Loader)
                                {
                                    EmbeddedBuilder.Append("var " + GetBase64VariableName(Enumerator.Current.Key) + "=\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Image(NewImage, Enumerator.Current.Value.ImageExport), "\"") + "\";" + HED.E);
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"\"+" + GetBase64VariableName(Enumerator.Current.Key) + "+\"\\\";" + HED.ER + "\";" + HED.E);
                                }
                                else
                                {
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Image(NewImage, Enumerator.Current.Value.ImageExport), "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                                }
                            }
                            else
                            {
                                NewImage.Save(ImageFolder + GetImageFilename(Enumerator.Current.Key, Enumerator.Current.Value.ImageExport), HCImageFormats.Png);
                            }

                            NewImage.Dispose();
                        }
                        else
                        {
                            // Scaling mirrors the JPEG path, but there is no background fill, so
                            // transparency survives in formats that support it.
                            NewImage = new HCImage(ImageSize.Width, ImageSize.Height);
                            HCGraphics G2 = HCGraphics.FromImage(NewImage);
                            G2.VerySmooth();
                            G2.DrawImage(M, 0, 0, NewImage.Width, NewImage.Height);
                            G2.Dispose();

                            if (Enumerator.Current.Value.Embed)
                            {
                                Enumerator.Current.Value.Preload = false;

                                if (Enumerator.Current.Value.Loader)
                                {
                                    EmbeddedBuilder.Append("var " + GetBase64VariableName(Enumerator.Current.Key) + "=\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Image(NewImage, Enumerator.Current.Value.ImageExport), "\"") + "\";" + HED.E);
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"\"+" + GetBase64VariableName(Enumerator.Current.Key) + "+\"\\\";" + HED.ER + "\";" + HED.E);
                                }
                                else
                                {
                                    EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(ImageCompress.SaveBase64Image(NewImage, Enumerator.Current.Value.ImageExport), "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                                }
                            }
                            else
                            {
                                // SaveHCImage returns the extension it actually wrote, which can
                                // differ from png for the requested format.
                                string Ext = ImageCompress.SaveHCImage(NewImage, ImageFolder + GetImageFilename(Enumerator.Current.Key, Enumerator.Current.Value.ImageExport), Enumerator.Current.Value.ImageExport, true);
                                // Only a non-png extension is recorded in MyChangeExtension, keyed
                                // by the item. Plain png files need no entry.
                                if (Ext != "png")
                                {
                                    MyChangeExtension.Add(Enumerator.Current.Key, Ext);
                                }
                            }

                            NewImage.Dispose();
                        }

                        // Files keeps the name built from the requested format, whatever extension
                        // was actually written.
                        Files.Add(GetImageFilename(Enumerator.Current.Key, Enumerator.Current.Value.ImageExport));
                    }
                }
                else if (I.Type == LibraryItemTypes.GIF)
                {
                    // GIFs are copied byte for byte rather than re-encoded.
                    GIFItem M = (GIFItem)I;

                    int Count = 0;

                    FileStream W = HCIO.FileOpenWrite(ImageFolder + GetGIFFilename(Enumerator.Current.Key));

                    byte[] Data = new byte[1024];

                    // The stream is rewound first, because an earlier read may have left its
                    // position at the end. Without this the copy could be empty.
                    M.Data.Position = 0;

                    // Copying runs in 1024-byte chunks until Read returns 0. The final Write of
                    // zero bytes adds nothing.
                    do
                    {
                        Count = M.Data.Read(Data, 0, 1024);
                        W.Write(Data, 0, Count);
                    }
                    while (Count > 0);

                    W.Close();
                }
                else if (I.Type == LibraryItemTypes.Cursor)
                {
                    CursorItem M = (CursorItem)I;

                    int Count = 0;

                    // The ".cur" suffix is appended to the key before GetCursorFilename is called.
                    // The copy loop below matches the GIF loop.
                    FileStream W = HCIO.FileOpenWrite(ImageFolder + GetCursorFilename(Enumerator.Current.Key + ".cur"));

                    byte[] Data = new byte[1024];

                    M.Data.Position = 0;

                    do
                    {
                        Count = M.Data.Read(Data, 0, 1024);
                        W.Write(Data, 0, Count);
                    }
                    while (Count > 0);

                    W.Close();
                }
                else if (I.Type == LibraryItemTypes.Text)
                {
                    // Text is rendered by PNGRender.Text at the entry's zoom limits, and the value
                    // it returns is what gets embedded.
                    ISceneHolder Document = SceneHolder;
                    Text T = (Text)I;
                    string Name = Enumerator.Current.Key;
                    double MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                    double MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                    double MaxZoom = Enumerator.Current.Value.MaxZoom;

                    string FileName = PNGRender.Text(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, ImageFolder);

                    // For text, embedding follows the Text item's own Embed flag, not the Embed
                    // setting in ImageDetails. Preload is cleared only when the text is embedded.
                    if (((Text)I).Embed)
                    {
                        Enumerator.Current.Value.Preload = false;
                        EmbeddedBuilder.Append("B+=\"var " + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileName, "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                    }

                    // Rendered items are listed with their type name as a prefix, so a text item
                    // "Title" is listed as "Text_" plus its PNG file name.
                    Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                }
                else if (I.Type == LibraryItemTypes.Video)
                {
                    ISceneHolder Document = SceneHolder;
                    Video T = (Video)I;
                    string Name = Enumerator.Current.Key;
                    double MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                    double MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                    double MaxZoom = Enumerator.Current.Value.MaxZoom;

                    // Each video gets two renders: this first one with false, then a second with
                    // true stored under the key plus "_Play". Both appear in Files.
                    string FileName = PNGRender.Video(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, ImageFolder, false);

                    // For video, Preload is cleared whether or not the item is embedded.
                    Enumerator.Current.Value.Preload = false;

                    if (((Video)I).Embed)
                    {
                        // Video embeds use only the direct script variable, never the B+= form
                        // used for other items.
                        EmbeddedBuilder.Append("var " + GetBase64VariableName(Enumerator.Current.Key) + "=\"" + HTMLExportItems.Base64ToString(FileName, "\"") + "\";" + HED.E);
                    }

                    Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));

                    // These reassignments reload the same values as above. Only the final argument
                    // to PNGRender.Video changes.
                    Document = SceneHolder;
                    T = (Video)I;
                    Name = Enumerator.Current.Key;
                    MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                    MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                    MaxZoom = Enumerator.Current.Value.MaxZoom;

                    FileName = PNGRender.Video(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, ImageFolder, true);

                    Enumerator.Current.Value.Preload = false;

                    if (((Video)I).Embed)
                    {
                        // The second render's variable is named from the key plus "_Play",
                        // matching the file name listed below.
                        EmbeddedBuilder.Append("var " + GetBase64VariableName(Enumerator.Current.Key + "_Play") + "=\"" + HTMLExportItems.Base64ToString(FileName, "\"") + "\";" + HED.E);
                    }

                    Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key + "_Play", ImageExport.Png));
                }
                else if (I.Type == LibraryItemTypes.Button || I.Type == LibraryItemTypes.ToggleButton)
                {
                    B = (Button)I;

                    // Buttons are compared against those already saved in this call, in the order
                    // they were added. The first match wins.
                    Dictionary<string, Button>.Enumerator Enumerator2 = SavedButtons.GetEnumerator();
                    string RepeatButton = null;

                    while (Enumerator2.MoveNext())
                    {
                        // A repeat needs the same Content and matching normal, over and press
                        // styles, so two buttons with the same look but different captions are
                        // each rendered.
                        if (Enumerator2.Current.Value.Content == B.Content && Enumerator2.Current.Value.MatchesStyle(B) && Enumerator2.Current.Value.MatchesOverStyle(B) && Enumerator2.Current.Value.MatchesPressStyle(B))
                        {
                            RepeatButton = Enumerator2.Current.Key;
                            break;
                        }
                    }

                    // Only the first button of each look is saved and rendered. A later match adds
                    // no images of its own.
                    if (RepeatButton == null)
                    {
                        SavedButtons.Add(Enumerator.Current.Key, B);

                        ISceneHolder Document = SceneHolder;
                        Button T = B;
                        string Name = Enumerator.Current.Key;
                        double MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                        double MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                        double MaxZoom = Enumerator.Current.Value.MaxZoom;
                        double AveRatio = Enumerator.Current.Value.AveRatio;

                        // PNGRender.Button returns file names in the order normal, press, over,
                        // which the indices below rely on. Fewer names mean fewer states are
                        // embedded.
                        List<string> FileNames = PNGRender.Button(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, AveRatio, ImageFolder);

                        // Embedded button states are named Button_, ButtonPress_ and ButtonOver_
                        // plus the variable name, and each goes into the B string.
                        if (B.Embed)
                        {
                            Enumerator.Current.Value.Preload = false;

                            if (FileNames.Count > 0)
                            {
                                EmbeddedBuilder.Append("B+=\"var Button_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[0], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            if (FileNames.Count > 1)
                            {
                                EmbeddedBuilder.Append("B+=\"var ButtonPress_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[1], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            if (FileNames.Count > 2)
                            {
                                EmbeddedBuilder.Append("B+=\"var ButtonOver_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[2], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }
                        }

                        // Files lists the normal and press images always, and the over image only
                        // when UseMouseOver is set, whatever count PNGRender returned.
                        Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));

                        if (B.UseMouseOver)
                        {
                            Files.Add(I.Type + "Over_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                        }

                        Files.Add(I.Type + "Press_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                    }
                    else
                    {
                        // A repeat maps its key to the saved button's key, for example "Btn2" to
                        // "Btn1", so the page can reuse the first button's images. Keys come from
                        // a dictionary, so Add never meets a duplicate here.
                        RepeatButtons.Add(Enumerator.Current.Key, RepeatButton);
                    }
                }
                else if (I.Type == LibraryItemTypes.Checkbox || I.Type == LibraryItemTypes.RadioButton)
                {
                    C = (InputCheckbox)I;

                    Dictionary<string, InputCheckbox>.Enumerator Enumerator2 = SavedCheckboxes.GetEnumerator();
                    string RepeatCheckbox = null;

                    while (Enumerator2.MoveNext())
                    {
                        // Unlike buttons, checkboxes are matched on normal, over and focus styles
                        // only, with no content check.
                        if (Enumerator2.Current.Value.MatchesStyle(C) && Enumerator2.Current.Value.MatchesOverStyle(C) && Enumerator2.Current.Value.MatchesFocusStyle(C))
                        {
                            RepeatCheckbox = Enumerator2.Current.Key;
                            break;
                        }
                    }

                    if (RepeatCheckbox == null)
                    {
                        SavedCheckboxes.Add(Enumerator.Current.Key, C);

                        ISceneHolder Document = SceneHolder;
                        InputCheckbox T = C;
                        string Name = Enumerator.Current.Key;
                        double MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                        double MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                        double MaxZoom = Enumerator.Current.Value.MaxZoom;
                        double AveRatio = Enumerator.Current.Value.AveRatio;

                        // The returned list is read as normal, focus, over, checked, focus-checked
                        // and over-checked, at indices 0 to 5.
                        List<string> FileNames = PNGRender.Checkbox(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, AveRatio, ImageFolder);

                        if (C.Embed)
                        {
                            Enumerator.Current.Value.Preload = false;

                            if (FileNames.Count > 0)
                            {
                                EmbeddedBuilder.Append("B+=\"var Checkbox_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[0], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            // Focus and over states are embedded only when the checkbox uses them,
                            // even if PNGRender returned those files. The checked states at index
                            // 3 are embedded whenever they exist.
                            if (FileNames.Count > 1 && C.UseFocus)
                            {
                                EmbeddedBuilder.Append("B+=\"var CheckboxFocus_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[1], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            if (FileNames.Count > 2 && C.UseMouseOver)
                            {
                                EmbeddedBuilder.Append("B+=\"var CheckboxOver_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[2], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            if (FileNames.Count > 3)
                            {
                                EmbeddedBuilder.Append("B+=\"var CheckboxChecked_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[3], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            if (FileNames.Count > 4 && C.UseFocus)
                            {
                                EmbeddedBuilder.Append("B+=\"var CheckboxFocusChecked_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[4], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }

                            if (FileNames.Count > 5 && C.UseMouseOver)
                            {
                                EmbeddedBuilder.Append("B+=\"var CheckboxOverChecked_" + GetBase64VariableName(Enumerator.Current.Key) + "=\\\"" + HTMLExportItems.Base64ToString(FileNames[5], "\\\"") + "\\\";" + HED.ER + "\";" + HED.E);
                            }
                        }

                        // Files gets the normal image plus over and focus images when those flags
                        // are set. Checked-state images are not listed.
                        Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));

                        if (C.UseMouseOver)
                        {
                            Files.Add(I.Type + "Over_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                        }

                        if (C.UseFocus)
                        {
                            Files.Add(I.Type + "Focus_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                        }
                    }
                    else
                    {
                        // A repeat checkbox maps to the first checkbox with the same look, in the
                        // same way as repeat buttons.
                        RepeatCheckboxes.Add(Enumerator.Current.Key, RepeatCheckbox);
                    }
                }
                else if (I is Shape)
                {
                    // Shapes are picked by a type test on the item, not by its Type value. They
                    // are rendered at the entry's zoom limits and average ratio.
                    ISceneHolder Document = SceneHolder;
                    Shape T = (Shape)I;
                    string Name = Enumerator.Current.Key;
                    double MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                    double MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                    double MaxZoom = Enumerator.Current.Value.MaxZoom;
                    double AveRatio = Enumerator.Current.Value.AveRatio;

                    // The shape's return value is unused and shapes are never embedded. Only the
                    // Files entry records the file.
                    PNGRender.Shape(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, AveRatio, ImageFolder);

                    Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                }
                else if (I.Type == LibraryItemTypes.Drawing)
                {
                    ISceneHolder Document = SceneHolder;
                    Drawing T = (Drawing)I;
                    string Name = Enumerator.Current.Key;
                    double MaxZoomX = Enumerator.Current.Value.MaxZoomX;
                    double MaxZoomY = Enumerator.Current.Value.MaxZoomY;
                    double MaxZoom = Enumerator.Current.Value.MaxZoom;
                    double AveRatio = Enumerator.Current.Value.AveRatio;

                    // Drawings follow the same render-and-list steps as shapes, and are never
                    // embedded.
                    PNGRender.Drawing(Document, T, Name, MaxZoomX, MaxZoomY, MaxZoom, AveRatio, ImageFolder);

                    Files.Add(I.Type + "_" + GetImageFilename(Enumerator.Current.Key, ImageExport.Png));
                }

                // Progress advances once per entry, even for item types that matched no branch.
                if (NewParent != null)
                {
                    NewParent.DialogExportProgress++;
                }
            }

            // All image, text, video and control embeds are handed back at once. The sound loop
            // adds nothing to this text.
            EmbeddedImages = EmbeddedBuilder.ToString();

            // Each sound in SoundsUsed takes one step of progress, including entries that are
            // skipped.
            Dictionary<string, bool>.Enumerator SoundEnumerator = HED.SoundsUsed.GetEnumerator();
            while (SoundEnumerator.MoveNext())
            {
                // Sound names missing from the library are skipped without error.
                if (SceneHolder.Library.Contains(SoundEnumerator.Current.Key))
                {
                    // Only entries whose flag is false are written out.
                    if (SoundEnumerator.Current.Value == false)
                    {
                        I = SceneHolder.Library.Items[SoundEnumerator.Current.Key];

                        if (I.Type == LibraryItemTypes.Sound)
                        {
                            SoundItem SI = (SoundItem)I;

                            // The raw sound bytes are written to a temporary file first, because
                            // the compressor works from a file path.
                            byte[] M = (byte[])SI.Value;

                            string FileLocation = ImageFolder + "Sound_" + SoundEnumerator.Current.Key + "Temp.mp3";

                            // Each stage has its own catch. A failed save is ignored, and
                            // compression is still attempted on whatever file exists; a failed
                            // compression only removes the temporary file.
                            try
                            {
                                HCIO.SaveBytes(FileLocation, M);
                            }
                            catch { }

                            try
                            {
                                string MP3FileLocation = ImageFolder + "Sound_" + SoundEnumerator.Current.Key + ".mp3";

                                // The output is re-encoded at the sound's ExportQuality into
                                // Sound_ plus the key plus ".mp3".
                                Lame.CompressMP3(FileLocation, MP3FileLocation, SI.ExportQuality);

                                // The MP3 is listed in Files only when compression returns
                                // without throwing. The temporary file is removed either way.
                                File.Delete(FileLocation);

                                Files.Add("Sound_" + SoundEnumerator.Current.Key + ".mp3");
                            }
                            catch
                            {
                                try
                                {
                                    File.Delete(FileLocation);
                                }
                                catch { }
                            }

                            // When the sound names a companion Ogg item, its bytes are written
                            // unchanged beside the MP3, so the page has a second audio format.
                            if (!string.IsNullOrEmpty(SI.OggFile))
                            {
                                // This lookup uses the library's own indexer, and the result is
                                // checked with a type test before it is cast.
                                ILibraryItem OI = SceneHolder.Library[SI.OggFile];

                                if (OI is OggItem)
                                {
                                    FileLocation = ImageFolder + "Sound_" + SoundEnumerator.Current.Key + ".ogg";

                                    // Ogg bytes are saved without re-encoding and are not added to
                                    // Files.
                                    M = (byte[])((OggItem)OI).Value;

                                    try
                                    {
                                        HCIO.SaveBytes(FileLocation, M);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }

                // Progress advances even for skipped sounds, so the count matches the total set
                // before the image loop.
                if (NewParent != null)
                {
                    NewParent.DialogExportProgress++;
                }
            }
        }
        #endregion
    }
}
