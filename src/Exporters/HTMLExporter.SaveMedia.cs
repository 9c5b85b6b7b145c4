/*
 * Scans a project's scene holder before HTML export. It registers every image the page will need
 * into a shared dictionary and switches on static Has flags that decide which scripts and styles
 * get written. SaveMedia handles movie-level settings first, then walks every scene, layer and
 * sprite, looks up each sprite's item in the library and branches on the item's type. Timeline
 * items are handled by calling SaveMedia again on their own scene data, so the flags and the
 * image, font and sound collections grow across the whole nested tree. CanEmbedImage decides
 * whether a loose image name can be embedded by checking that it names a bitmap marked Embed.
 */
using System;
using System.Collections.Generic;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common;
using DalraNia;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        /// <summary>
        /// Fills ImageDetails, GoogleFonts and HED.SoundsUsed in place and only ever sets the
        /// static flags to true, never back to false, so any clearing between exports has to happen
        /// outside this method. ImageFolder, ScriptsUsed, RepeatButtons and Files are only handed
        /// on to the nested timeline call. Fonts and sounds are checked by key before adding, so
        /// repeated names are recorded once.
        /// </summary>
        static void SaveMedia(ISceneHolder SceneHolder, string ImageFolder, Dictionary<string, ExporterImageDetails> ImageDetails, Dictionary<string, bool> GoogleFonts, Dictionary<string, bool> ScriptsUsed, Dictionary<string, string> RepeatButtons, List<string> Files, HTMLExporterDetails HED)
        {

            Button btn = null;
            InputCheckbox checkbox = null;
            ILibraryItem item;
            Sprite sprite;
            // imageRecord holds the entry last returned or created for an image; the background branch and
            // the shape branch read it back, while the cursor branches only capture the result.
            ExporterImageDetails imageRecord;

            //check if we need to add any background images in the library
            if (SceneHolder is Movie)
            {
                // Background, cursor, loader and key handler settings are read only from a Movie,
                // so nested timeline holders skip this block and go straight to the scene walk.
                Movie movie = (Movie)SceneHolder;
                if (!string.IsNullOrEmpty(SceneHolder.BackgroundImage))
                {
                    // The sixth argument, which the bitmap branch below fills from an item's
                    // Preload setting, is true here. Embedding is passed only when CanEmbedImage
                    // finds a bitmap marked Embed under that name. The returned entry can be null,
                    // hence the check before marking it as the background.
                    imageRecord = AddImageEI(movie, null, movie.BackgroundImage, ImageDetails,false,true ,CanEmbedImage(SceneHolder, SceneHolder.BackgroundImage));
                    if (imageRecord != null)
                    {
                        imageRecord.BackgroundImage = true;
                    }
                }

                // A custom cursor needs both the Custom mode and a non-empty image name; with
                // Custom but an empty name nothing is registered and no flag is set.
                if (movie.Cursor == MovieCursors.Custom && !string.IsNullOrEmpty(movie.CustomCursor))
                {
                    imageRecord = AddImageEI(movie, null, movie.CustomCursor, ImageDetails, false, false);
                }
                else if (movie.Cursor == MovieCursors.None)
                {
                    HasCursorNone = true;
                }

                // The loader image is skipped for widgets and registered only when all four
                // conditions hold; for example, an Image loader with ShowLoaderImage off adds
                // nothing. Its fifth argument is true, unlike every other AddImageEI call here.
                if (!HED.IsWidget && movie.Loader.LoaderType == LoaderTypes.Image && movie.Loader.ShowLoaderImage && !string.IsNullOrEmpty(movie.Loader.LoaderImage))
                {
                    imageRecord = AddImageEI(SceneHolder, null, movie.Loader.LoaderImage, ImageDetails,true , false, CanEmbedImage(movie, movie.Loader.LoaderImage));
                }

                // The key handler values are cast to string before the empty test, and either
                // handler alone is enough to turn on keyboard support.
                if (!string.IsNullOrEmpty((string)movie.OnKeyPress) || !string.IsNullOrEmpty((string)movie.OnKeyRelease))
                {
                    HasKeys = true;
                }

            }

            //check if we need to add any images used in the timeline
            Dictionary<Timeline, bool> Timelines = new Dictionary<Timeline, bool>();
            // The Timelines dictionary above is local to this call, so it stops the same timeline
            // being walked twice only within this holder's scenes; each nested call starts with an
            // empty one.
            Scene scene;
            // Scenes are walked forward, but layers and sprites run from the last index to the
            // first, which sets the order in which names first reach the collections.
            for (int s = 0;s <SceneHolder.SceneCount;s ++){
                scene = SceneHolder[s];
                for (int l = scene.LayerCount - 1; l >= 0; l--)
                {
                    for (int i = scene[l].Count - 1; i >= 0; i--)
                    {
                        sprite=scene[l][i];
                        // Sprites with a Count of zero are skipped entirely, and so are sprites
                        // whose ItemName has no library entry; neither adds images nor flags.
                        if (sprite.Count > 0)
                        {
                            item = SceneHolder.Library[sprite.ItemName];
                            if (item != null)
                            {
                                // A sprite driven by states rather than its timeline, with a state
                                // frame and a script id, turns on every transform and style flag
                                // at once, because nothing here inspects which properties the
                                // states change. This runs before the type branch, so it applies
                                // to any item type.
                                if (!sprite.UseTimeline && sprite.StateFrame != null && !string.IsNullOrEmpty(sprite.ScriptId))
                                {
                                    HasStates = true;
                                    HasFlipH = true;
                                    HasFlipV = true;
                                    HasRotate = true;
                                    HasSkew = true;
                                    HasOpacity = true;
                                    HasCustomStyles = true;
                                    HasPivot = true;
                                }
                                if (item.Type == LibraryItemTypes.BitmapItem)
                                {
                                    // The bitmap's own Preload and Embed settings are passed
                                    // through. The cursor check below uses the same item, so one
                                    // bitmap can contribute both its image and a separate cursor
                                    // image.
                                    AddImageEI(SceneHolder, sprite, sprite.ItemName, ImageDetails,false,((BitmapItem)item).Preload, ((BitmapItem)item).Embed);
                                    BitmapItem bitmap = (BitmapItem)item;
                                    if (bitmap.Cursor == MovieCursors.Custom && !string.IsNullOrEmpty(bitmap.CustomCursor))
                                    {
                                        imageRecord = AddImageEI(SceneHolder, null, bitmap.CustomCursor, ImageDetails, false, false);
                                    }
                                    else if (bitmap.Cursor == MovieCursors.None)
                                    {
                                        HasCursorNone = true;
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.GIFItem)
                                {
                                    // GIF items pass Preload but no embed argument, so they take
                                    // whatever default AddImageEI uses for that parameter.
                                    AddImageEI(SceneHolder, sprite, sprite.ItemName, ImageDetails, false, ((GIFItem)item).Preload);
                                    GIFItem gif = (GIFItem)item;
                                    if (gif.Cursor == MovieCursors.Custom && !string.IsNullOrEmpty(gif.CustomCursor))
                                    {
                                        imageRecord = AddImageEI(SceneHolder, null, gif.CustomCursor, ImageDetails, false, false);
                                    }
                                    else if (gif.Cursor == MovieCursors.None)
                                    {
                                        HasCursorNone = true;
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.ImageViewer)
                                {
                                    // Each listed image is looked up on its own. A name that is
                                    // missing or not a bitmap is registered without an embed
                                    // argument, while a bitmap passes its Embed setting. For
                                    // example, a viewer listing a bitmap with Embed set and a GIF
                                    // sends true for the first and the default for the second.
                                    HasImageViewer = true;
                                    ImageViewer viewer = (ImageViewer)item;
                                    ILibraryItem listedItem = null;
                                    for (int idx = 0; idx < viewer.ImageList.Count; idx++)
                                    {
                                        listedItem = SceneHolder.Library[viewer.ImageList[idx].Name];
                                        if (listedItem == null || listedItem.Type != LibraryItemTypes.BitmapItem)
                                        {
                                                AddImageEI(SceneHolder, sprite, viewer.ImageList[idx].Name, ImageDetails,false, true);
                                        }
                                        else
                                        {
                                            AddImageEI(SceneHolder, sprite, viewer.ImageList[idx].Name, ImageDetails,false, true, ((BitmapItem)listedItem).Embed);
                                        }
                                    }
                                    AddSpriteEI(sprite);
                                }
                                else if (item.Type == LibraryItemTypes.ImageSequence)
                                {
                                    // The same per-image rule as the image viewer applies, and the
                                    // sprite itself is registered once after its images.
                                    HasImageSequence = true;
                                    ImageSequence sequence = (ImageSequence)item;
                                    ILibraryItem listedItem = null;
                                    for (int idx = 0; idx < sequence.ImageList.Count; idx++)
                                    {
                                        listedItem = SceneHolder.Library[sequence.ImageList[idx].Name];
                                        if (listedItem == null || listedItem.Type != LibraryItemTypes.BitmapItem)
                                        {
                                                AddImageEI(SceneHolder, sprite, sequence.ImageList[idx].Name, ImageDetails,false, true);
                                        }
                                        else
                                        {
                                            AddImageEI(SceneHolder, sprite, sequence.ImageList[idx].Name, ImageDetails,false, true, ((BitmapItem)listedItem).Embed);
                                        }
                                    }
                                    AddSpriteEI(sprite);
                                }
                                else if (item.Type == LibraryItemTypes.ImageGrid)
                                {
                                    // Grid images go through AddGridImage, and every cell of one
                                    // grid is passed the grid's shared ImageWidth and ImageHeight.
                                    HasImageGrid = true;
                                    ImageGrid grid = (ImageGrid)item;
                                    for (int idx = 0; idx < grid.ImageList.Count; idx++)
                                    {
                                        AddGridImage(SceneHolder, sprite,grid.ImageList[idx].Name, ImageDetails,grid.ImageWidth,grid.ImageHeight);
                                    }
                                    AddSpriteEI(sprite);
                                }
                                else if (item.Type == LibraryItemTypes.Timeline)
                                {
                                    // The timeline is marked as seen before its SceneCount is
                                    // checked, so an empty timeline is also skipped for later
                                    // sprites of this holder. A non-empty one sets HasTimeline and
                                    // recurses with its TimelineData as the holder, sharing all
                                    // collections and HED. Its images, fonts, sounds and flags
                                    // therefore join the same export.
                                    Timeline timeline = (Timeline)item;
                                    if (!Timelines.ContainsKey(timeline))
                                    {
                                        Timelines.Add(timeline, true);
                                        if (timeline.TimelineData.SceneCount > 0)
                                        {
                                            HasTimeline = true;
                                            AddSpriteEI(sprite);
                                            System.Console.WriteLine("save timeline media " + sprite.ItemName);
                                            SaveMedia(timeline.TimelineData, ImageFolder, ImageDetails, GoogleFonts, ScriptsUsed,RepeatButtons, Files,HED);
                                        }
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.HotSpot)
                                {
                                    // A hot spot registers no image of its own; it only turns on
                                    // button support and may add a cursor image.
                                    HasButton = true;
                                    HotSpot hot = (HotSpot)item;
                                    if (hot.Cursor == MovieCursors.Custom && !string.IsNullOrEmpty(hot.CustomCursor))
                                    {
                                        imageRecord = AddImageEI(SceneHolder, null, hot.CustomCursor, ImageDetails, false, false);
                                    }
                                    else if (hot.Cursor == MovieCursors.None)
                                    {
                                        HasCursorNone = true;
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.Button || item.Type == LibraryItemTypes.Toggle)
                                {
                                    // Toggles are read through the Button type and share all the
                                    // button handling; they only add HasToggle on top.
                                    if (item.Type == LibraryItemTypes.Toggle)
                                    {
                                        HasToggle = true;
                                    }
                                    HasButton = true;
                                    btn = (Button)item;                                 
                                    if (btn.Cursor == MovieCursors.Custom && !string.IsNullOrEmpty(btn.CustomCursor)){
                                        imageRecord = AddImageEI(SceneHolder, null,  btn.CustomCursor, ImageDetails, false, false);
                                    }else if (btn.Cursor == MovieCursors.None){
                                        HasCursorNone = true;
                                    }
                                    // System fill registers no image. Images fill registers the
                                    // normal and press images, and the over image only when
                                    // UseMouseOver is set, each embedded only if CanEmbedImage
                                    // agrees. Any other fill registers the sprite's own item name
                                    // with the button's Embed setting.
                                    if (btn.FillType != ButtonFillTypes.System)
                                    {
                                        if (btn.FillType != ButtonFillTypes.Images)
                                        {
                                                AddImageEI(SceneHolder, sprite, sprite.ItemName, ImageDetails,false, true, btn.Embed);
                                        }
                                        else
                                        {
                                            AddImageEI(SceneHolder, sprite, btn.Image, ImageDetails,false,true, CanEmbedImage(SceneHolder,btn.Image));
                                            if (btn.UseMouseOver)
                                            {
                                                AddImageEI(SceneHolder, sprite, btn.OverImage, ImageDetails,false, true, CanEmbedImage(SceneHolder, btn.OverImage));
                                            }
                                            AddImageEI(SceneHolder, sprite, btn.PressImage, ImageDetails, false,true, CanEmbedImage(SceneHolder, btn.PressImage));
                                        }
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.InputCheckbox || item.Type == LibraryItemTypes.InputRadio)
                                {
                                    // Checkboxes and radios are both read as InputCheckbox and
                                    // both turn on key handling; an image is registered only when
                                    // the native style is off.
                                    HasCheckbox = true;
                                    HasKeys = true;
                                    checkbox = (InputCheckbox)item;
                                    if (!checkbox.UseNativeStyle)
                                    {
                                        AddImageEI(SceneHolder, sprite, sprite.ItemName, ImageDetails,false, true, checkbox.Embed);
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.Text)
                                {
                                    HasText = true;
                                    AddSpriteEI(sprite);
                                }
                                else if (item.Type == LibraryItemTypes.TextBlock)
                                {
                                    Text text = (Text)item;
                                    // A Google font is recorded once by name regardless of the
                                    // text's other settings, so a text block converted to an image
                                    // still adds its font.
                                    if (text.Font.FontType == FontTypes.GoogleFont && !GoogleFonts.ContainsKey(text.Font.GoogleFont))
                                    {
                                        GoogleFonts.Add(text.Font.GoogleFont, true);
                                    }
                                    // Converted text goes out as an image and does not set
                                    // HasText; otherwise the block is handled as a text sprite.
                                    if (text.ConvertToImage)
                                    {
                                        AddImageEI(SceneHolder, sprite, sprite.ItemName, ImageDetails,false, true, text.Embed);
                                    }
                                    else
                                    {
                                        HasText = true;
                                        AddSpriteEI(sprite);
                                    }
                                }

                                else if (item.Type == LibraryItemTypes.TextBox)
                                {
                                    TextBox text = (TextBox)item;
                                    if (text.Font.FontType == FontTypes.GoogleFont && !GoogleFonts.ContainsKey(text.Font.GoogleFont))
                                    {
                                        GoogleFonts.Add(text.Font.GoogleFont, true);
                                    }
                                    HasText = true;
                                    AddSpriteEI(sprite);
                                }
                                else if (item.Type == LibraryItemTypes.InputText || item.Type == LibraryItemTypes.InputPassword || item.Type == LibraryItemTypes.InputTextArea)
                                {
                                    HasText = true;
                                    HasKeys = true;
                                    InputText text = (InputText)item;
                                    if (text.Font.FontType == FontTypes.GoogleFont && !GoogleFonts.ContainsKey(text.Font.GoogleFont))
                                    {
                                        GoogleFonts.Add(text.Font.GoogleFont, true);
                                    }
                                    // The placeholder flag needs empty content and a non-empty
                                    // placeholder; a field that has content keeps the flag off
                                    // even if it also has a placeholder.
                                    if (string.IsNullOrEmpty(text.GetContent()) && !string.IsNullOrEmpty(text.PlaceHolder))
                                    {
                                        HasPlaceHolder = true;
                                    }
                                    // Either focus or hover styling turns on both the focus and
                                    // outer border support.
                                    if (text.UseFocus || text.UseMouseOver)
                                    {
                                        HasFocus = true;
                                        HasOuterBorder = true;
                                    }
                                    AddSpriteEI(sprite);
                                }
                                else if (item.Type == LibraryItemTypes.InputSelect)
                                {
                                    HasText = true;
                                    HasKeys = true;
                                    InputSelect selectBox = (InputSelect)item;
                                    if (selectBox.Font.FontType == FontTypes.GoogleFont && !GoogleFonts.ContainsKey(selectBox.Font.GoogleFont))
                                    {
                                        GoogleFonts.Add(selectBox.Font.GoogleFont, true);
                                    }
                                    if (selectBox.UseFocus || selectBox.UseMouseOver)
                                    {
                                        HasFocus = true;
                                        HasOuterBorder = true;
                                    }
                                    AddSpriteEI(sprite);
                                }
                                else if (item is Shape || item is Shapes)
                                {
                                    // Every shape gets an ImageDetails entry under the sprite's
                                    // item name. An existing entry is reused, so several sprites
                                    // of the same shape share one, and that entry is then passed
                                    // with the sprite to the overload of AddImageEI.
                                    HasSVG = true;
                                    if (ImageDetails.ContainsKey(sprite.ItemName))
                                    {
                                        imageRecord = ImageDetails[sprite.ItemName];
                                    }
                                    else
                                    {
                                        imageRecord = new ExporterImageDetails();
                                        ImageDetails.Add(sprite.ItemName, imageRecord);
                                    }
                                    AddImageEI(SceneHolder, imageRecord, sprite);
                                }
                                else if (item.Type == LibraryItemTypes.YouTubeItem)
                                {
                                    HasYouTube = true;
                                }
                                else if (item.Type == LibraryItemTypes.Video)
                                {
                                    HasVideo = true;
                                    Video vid = (Video)item;
                                    // The preview image is only checked for presence in the
                                    // library; the name registered is the sprite's own item name,
                                    // not the PreviewImage name.
                                    if (!string.IsNullOrEmpty(vid.PreviewImage) && SceneHolder.Library.Contains(vid.PreviewImage))
                                    {
                                        AddImageEI(SceneHolder, sprite, sprite.ItemName, ImageDetails,false, true);
                                    }
                                    // Each non-empty source URL sets its own flag, independently
                                    // of the others.
                                    if (!string.IsNullOrEmpty(vid.MP4Url))
                                    {
                                        HasMp4Url = true;
                                    }
                                    if (!string.IsNullOrEmpty(vid.OggUrl))
                                    {
                                        HasOggUrl = true;
                                    }
                                    if (!string.IsNullOrEmpty(vid.WebMUrl))
                                    {
                                        HasWebMUrl = true;
                                    }
                                }
                                else if (item.Type == LibraryItemTypes.VimeoItem)
                                {
                                    HasVimeo = true;
                                }
                                else if (item.Type == LibraryItemTypes.Page)
                                {
                                    HasPage = true;
                                }
                                else if (item.Type == LibraryItemTypes.Sound || item.Type == LibraryItemTypes.SoundLink)
                                {
                                    // The flag depends on the holder: when its ChangeName is
                                    // ISceneNames.Scene the sound sets HasMovieTimelineSounds,
                                    // otherwise HasTimelineSounds.
                                    if (SceneHolder.ChangeName == ISceneNames.Scene)
                                    {
                                        HasMovieTimelineSounds = true;
                                    }
                                    else
                                    {
                                        HasTimelineSounds = true;
                                    }
                                    // SoundsUsed keeps the first IsLink value seen for each item
                                    // name, and the Ogg check runs only on that first sighting. A
                                    // linked sound needs OggUrl and a file sound needs OggFile;
                                    // for example, a file sound with only OggUrl set does not set
                                    // HasOggAudio.
                                    if (!HED.SoundsUsed.ContainsKey(sprite.ItemName))
                                    {
                                        SoundItem sound = (SoundItem)item;
                                        HED.SoundsUsed.Add(sprite.ItemName, sound.IsLink);
                                        if (sound.IsLink && !string.IsNullOrEmpty(sound.OggUrl))
                                        {
                                            HasOggAudio = true;
                                        }
                                        else if (!sound.IsLink && !string.IsNullOrEmpty(sound.OggFile))
                                        {
                                            HasOggAudio = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other item type only registers the sprite, with no media
                                    // and no flags.
                                    AddSpriteEI(sprite);
                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Returns true only when the name resolves to a library item of type BitmapItem whose
        /// Embed is set. A missing name, a GIF or any other type gives false, so button state
        /// images or backgrounds pointing at such items are not embedded.
        /// </summary>
        static bool CanEmbedImage(ISceneHolder SceneHolder, string Name)
        {
            ILibraryItem item = SceneHolder.Library[Name];
            return (item != null && item.Type == LibraryItemTypes.BitmapItem && ((BitmapItem)item).Embed);
        }
    }
}
