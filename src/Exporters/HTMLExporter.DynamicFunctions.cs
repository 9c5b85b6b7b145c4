/*
 * Builds one string of browser script that holds runtime state and update functions for the
 * interactive library items in every scene of a scene holder. Each scene, layer and sprite walk
 * forms a sprite id from ParentId plus C, L and S indices. Per-sprite variables are that id plus a
 * suffix such as Toggle, FontSize, Checked or Details, and the emitted functions read them back
 * through window[Id+"Details"]. Update functions are keyed by library item name, so sprites
 * sharing an item share one function. Timelines recurse into their own scenes with the sprite id
 * as ParentId, while SizeImg helpers are collected per call and appended at the end.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace DalraNia.Exporters
{
    internal partial class HTMLExporter
    {
        /// <summary>
        /// Appends code for the sprites of MySceneHolder. ParentId prefixes every generated id so
        /// nested timelines get distinct names. ImageDetails is passed unchanged into recursive
        /// calls. RepeatItem is shared across the whole recursion and marks helpers that have
        /// already been emitted. HED supplies SoundsUsed and IsHTML5, and also the pieces appended
        /// after every fragment.
        /// </summary>
        private static string DynamicFunctions(ISceneHolder MySceneHolder, string ParentId, Dictionary<string, ExporterImageDetails> ImageDetails, Dictionary<string, bool> RepeatItem, HTMLExporterDetails HED)
        {
            // Every emitted line has one shape: a statement B+="..." whose quoted body is a
            // fragment of the final script. A quote meant for the final script is written as \\\"
            // in the C# source. That becomes \" in the statement and a plain quote once B is
            // assembled.
            HCStringBuilder MyCode = new HCStringBuilder();

            // Scratch variables reused by each section below. Every section reassigns them before
            // use, so nothing carries over from one section to the next.
            Sprite MySprite;
            ILibraryItem MyLibraryItem;

            ImageViewer MyImageViewer;
            ImageSequence MyImageSequence;
            ImageGrid MyImageGrid;

            // SizeImg helper names needed at this recursion level. The loop at the end emits one
            // definition per key, so several items with the same ImageScale share one helper.
            Dictionary<string, bool> MyRepeatFunctions = new Dictionary<string, bool>();
            // Maps from item name to library item. The first sprite found for a name wins, and
            // each entry later yields one update function named after its key.
            Dictionary<string, ImageViewer> MyImageViewers = new Dictionary<string, ImageViewer>();
            Dictionary<string, ImageSequence> MyImageSequences = new Dictionary<string, ImageSequence>();
            Dictionary<string, ImageGrid> MyImageGrids = new Dictionary<string, ImageGrid>();
            Dictionary<string, Timeline> MyTimelines = new Dictionary<string, Timeline>();

            string MyName = null;

            Scene MyScene;
            int CurrentSceneIndex;
            int CurrentLayerIndex;
            int CurrentSpriteIndex;
            Timeline MyTimeline;
            Frame MyFrame;

            // Each ButtonToggle sprite gets a global flag that starts false and is named after its
            // sprite id. For ParentId X, scene 0, layer 2 and sprite 1, the variable is
            // XC0L2S1Toggle.
            if (HasToggle)
            {
                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    // Layers and sprites are walked from the highest index down, but ids keep
                    // their real indices. Walk order therefore only affects the order of the
                    // declarations and, for option groups, the order of the group members.
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            // A sprite with no frames, no item name, or a name missing from the
                            // library is skipped. The same guard opens every per-sprite walk in
                            // this method.
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.ButtonToggle)
                                {
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Toggle=false;" + HED.ER + "\";" + HED.E);
                                }
                            }
                        }
                    }
                }
            }

            // TextBox and Link items both get a FontSize variable, seeded at export time with the
            // font size stored on the library item.
            if (HasText)
            {
                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.TextBox)
                                {
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "FontSize=" + ((TextBox)MyLibraryItem).Font.FontSize + ";" + HED.ER + "\";" + HED.E);
                                }
                                else if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.Link)
                                {
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "FontSize=" + ((Link)MyLibraryItem).Font.FontSize + ";" + HED.ER + "\";" + HED.E);
                                }
                            }
                        }
                    }
                }
            }

            // Radio and checkbox inputs share one path. InputCheckbox is the cast for both types.
            if (HasCheckbox)
            {
                // Option groups are rebuilt for each scene because the dictionary is cleared at
                // the start of every scene. A group name used in two scenes therefore yields two
                // separate arrays and two uncheck functions, each tagged with its scene index.
                Dictionary<string, List<string>> MyOptionGroups = new Dictionary<string, List<string>>();
                List<string> MyOptionGroup = null;
                InputCheckbox MyCheckbox;

                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    MyOptionGroups.Clear();
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && (MyLibraryItem.Type == LibraryItemTypes.CheckboxInput || MyLibraryItem.Type == LibraryItemTypes.RadioInput))
                                {
                                    MyCheckbox = (InputCheckbox)MyLibraryItem;
                                    // Native-style inputs get no state variables here. Only
                                    // custom-drawn ones track Checked, seeded from the item's
                                    // Checked value, and, when UseFocus is set, a Focused flag
                                    // that starts false.
                                    if (!MyCheckbox.UseNativeStyle)
                                    {
                                        MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Checked=" + (MyCheckbox.Checked ? "true" : "false") + ";" + HED.ER + "\";" + HED.E);
                                        if (MyCheckbox.UseFocus)
                                        {
                                            MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Focused=false;" + HED.ER + "\";" + HED.E);
                                        }
                                        // Only options with a non-empty group name join a group.
                                        // The list stores full sprite ids, which are the same
                                        // strings used as prefixes for the Checked variables.
                                        if (MyCheckbox.Option && !String.IsNullOrEmpty(MyCheckbox.OptionGroup))
                                        {
                                            if (MyOptionGroups.ContainsKey(MyCheckbox.OptionGroup))
                                            {
                                                MyOptionGroup = MyOptionGroups[MyCheckbox.OptionGroup];
                                            }
                                            else
                                            {
                                                MyOptionGroup = new List<string>();
                                                MyOptionGroups.Add(MyCheckbox.OptionGroup, MyOptionGroup);
                                            }
                                            MyOptionGroup.Add(ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Each group becomes an array of member ids plus an uncheck function. With
                    // members XC0L3S0 and XC0L1S2 in group G, calling the function with XC0L3S0
                    // resets only XC0L1S2.
                    if (MyOptionGroups.Count > 0)
                    {
                        foreach (KeyValuePair<string, List<string>> MyPair in MyOptionGroups)
                        {
                            // The array and function names pass through GetVariableName and
                            // GetFunctionName. The array name includes ParentId; the function name
                            // includes only the scene index and group key.
                            MyCode.Append("B+=\"var " + GetVariableName(ParentId + "C" + CurrentSceneIndex + "_Group_" + MyPair.Key) + "=new Array(");
                            for (int i = 0; i < MyPair.Value.Count; i++)
                            {
                                if (i > 0)
                                {
                                    MyCode.Append(",");
                                }
                                MyCode.Append("\\\"" + MyPair.Value[i] + "\\\"");
                            }
                            MyCode.Append(");" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"function " + GetFunctionName("C" + CurrentSceneIndex + "_UnCheck_" + MyPair.Key) + "(Option){" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"var ID;" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"for(var i=0;i<" + GetVariableName(ParentId + "C" + CurrentSceneIndex + "_Group_" + MyPair.Key) + ".length;i++){" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"ID=" + GetVariableName(ParentId + "C" + CurrentSceneIndex + "_Group_" + MyPair.Key) + "[i];" + HED.ER + "\";" + HED.E);
                            // The member passed as Option is left untouched. Every other member
                            // has its element src replaced by its alt and its window[ID+"Checked"]
                            // global cleared, which is the same variable declared above for that
                            // sprite.
                            MyCode.Append("B+=\"if(ID!=Option){" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"var Div=" + GetFunctionName("GetElement") + "(ID);Div.src=Div.alt;" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"window[ID+\\\"Checked\\\"]=false;" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"}}}" + HED.ER + "\";" + HED.E);
                        }
                    }
                }
            }


            // This block also runs when any sound is used. In that case UpdateVideoJS is emitted
            // even if no video sprite exists.
            if (HasVideo || HED.SoundsUsed.Count > 0)
            {
                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.Video)
                                {

                                    // Each video sprite's Details is built by an inline
                                    // constructor with Volume 100 and zeroed Position, Duration
                                    // and Buffer.
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Details=new function " + GetFunctionName("CreateT") + "(){this.Volume=100;this.Position=0;this.Duration=0;this.Buffer=0;};" + HED.ER + "\";" + HED.E);
                                }
                            }
                        }
                    }
                }
                // UpdateVideoJS is written with a literal name rather than through
                // GetFunctionName, so it keeps exactly that name in the output. It finds Details
                // by appending Details to the given id and overwrites Position, Duration, Volume
                // and Buffer.
                MyCode.Append("B+=\"function UpdateVideoJS(Id,Position,Duration,Volume,Buffer){" + HED.ER + "\";" + HED.E);
                MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];" + HED.ER + "\";" + HED.E);
                MyCode.Append("B+=\"Details.Position=Position;" + HED.ER + "\";" + HED.E);
                MyCode.Append("B+=\"Details.Duration=Duration;" + HED.ER + "\";" + HED.E);
                MyCode.Append("B+=\"Details.Volume=Volume;" + HED.ER + "\";" + HED.E);
                MyCode.Append("B+=\"Details.Buffer=Buffer;" + HED.ER + "\";" + HED.E);
                MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }

            if (HasTimeline)
            {
                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.Timeline)
                                {
                                    MyTimeline = (Timeline)MyLibraryItem;
                                    // A timeline with no scenes gets no state and no recursion.
                                    // Otherwise Details comes from calling CreateT with speed,
                                    // autoplay, loop and the current scene's LastTime. Booleans go
                                    // through ToString().ToLower(), so True becomes the script
                                    // literal true.
                                    if (MyTimeline.TimelineData.SceneCount > 0)
                                    {
                                        MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Details=" + GetFunctionName("CreateT") + "(" + MyTimeline.Speed + "," + MyTimeline.TimelineData.AutoPlay.ToString().ToLower() + "," + MyTimeline.TimelineData.Loop.ToString().ToLower() + "," + MyTimeline.TimelineData.CurrentScene.LastTime + ");" + HED.ER + "\";" + HED.E);
                                        // Registers the timeline by item name for its TUpdate
                                        // function, then recurses into the timeline's own scene
                                        // data with this sprite id as ParentId. Nested sprites get
                                        // ids such as XC0L2S1C0L0S0, and their state sits beside
                                        // the parent's state.
                                        MyName = MySprite.ItemName;
                                        if (!MyTimelines.ContainsKey(MyName))
                                        {
                                            MyTimelines.Add(MyName, MyTimeline);
                                        }
                                        MyCode.Append(DynamicFunctions(MyTimeline.TimelineData, ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex, ImageDetails, RepeatItem, HED));
                                    }
                                }
                            }
                        }
                    }
                }
                // Emits one TUpdate function per timeline item name. While Playing, it advances
                // Time by Span*Speed*MovieSpeed. With Speed 2, MovieSpeed 1 and Span 0.5, Time
                // grows by 1 per call; a negative product runs the timeline backwards.
                foreach (KeyValuePair<string, Timeline> MyPair in MyTimelines)
                {
                    MyTimeline = MyPair.Value;
                    MyCode.Append("B+=\"function " + GetFunctionName("TUpdate" + MyPair.Key) + "(Id,Span,MovieSpeed){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.Playing){Details.Time+=Span*Details.Speed*MovieSpeed;" + HED.ER + "\";" + HED.E);
                    // Sound triggers compare the integer part of Time with each frame's Time, and
                    // only run when that integer changes. A trigger at frame 12 therefore fires
                    // once as Time moves from 11.9 to 12.1, not on every call that stays inside
                    // frame 12.
                    if (HasTimelineSounds)
                    {
                        MyCode.Append("B+=\"var IntTime=parseInt(Details.Time);if(IntTime!=Details.LastIntTime){Details.LastIntTime=IntTime;" + HED.ER + "\";" + HED.E);
                        // Trigger frames come only from the timeline's CurrentScene. Item names
                        // are looked up in this call's library, and both Sound and Music items
                        // qualify.
                        MyScene = MyPair.Value.TimelineData.CurrentScene;
                        for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                        {
                            for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                            {
                                MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                                if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                                {
                                    MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                    if (MyLibraryItem.Type == LibraryItemTypes.Sound || MyLibraryItem.Type == LibraryItemTypes.Music)
                                    {
                                        for (int MyFrameCount = 0; MyFrameCount < MySprite.Count; MyFrameCount++)
                                        {
                                            MyFrame = MySprite[MyFrameCount];
                                            // A Play frame starts the sound and passes true to
                                            // SoundPlay when the frame loops. A frame without Play
                                            // stops that sound at its time.
                                            if (MyFrame.Play)
                                            {
                                                if (MyFrame.Loop)
                                                {
                                                    MyCode.Append("B+=\"if(IntTime==" + MyFrame.Time + "){SoundPlay(\\\"" + MySprite.ItemName + "\\\",true);}" + HED.ER + "\";" + HED.E);
                                                }
                                                else
                                                {
                                                    MyCode.Append("B+=\"if(IntTime==" + MyFrame.Time + "){SoundPlay(\\\"" + MySprite.ItemName + "\\\",false);}" + HED.ER + "\";" + HED.E);
                                                }
                                            }
                                            else
                                            {
                                                MyCode.Append("B+=\"if(IntTime==" + MyFrame.Time + "){SoundStop(\\\"" + MySprite.ItemName + "\\\");}" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    }
                    // End handling has three modes. InClip stops exactly at EndTime. InLoop jumps
                    // back to StartTime on reaching EndTime. Otherwise, passing LastTime forwards
                    // or going below 0 backwards wraps to 0 or LastTime when Loop is set; without
                    // Loop it stops and clears InClip and InLoop. Example: LastTime 100, Loop
                    // true, Time 100.5 going forward becomes 0.
                    MyCode.Append("B+=\"if(Details.InClip){if(Details.Speed*MovieSpeed>0&&Details.Time>=Details.EndTime){Details.Time=Details.EndTime;Details.Playing=false;Details.InClip=false;Details.InLoop=false;}if(Details.Speed*MovieSpeed<0&&Details.Time<=Details.EndTime){Details.Time=Details.EndTime;Details.Playing=false;Details.InClip=false;Details.InLoop=false;}}else{if(Details.InLoop){if(Details.Speed*MovieSpeed>0&&Details.Time>=Details.EndTime){Details.Time=Details.StartTime;}if(Details.Speed*MovieSpeed<0&&Details.Time<=Details.EndTime){Details.Time=Details.StartTime;}}else{if(Details.Speed*MovieSpeed>0&&Details.Time>Details.LastTime){if(Details.Loop){Details.Time=0;}else{Details.Playing=false;Details.InClip=false;Details.InLoop=false;}}if(Details.Speed*MovieSpeed<0&&Details.Time<0){if(Details.Loop){Details.Time=Details.LastTime;}else{Details.Playing=false;Details.InClip=false;Details.InLoop=false;}}}}" + HED.ER + "\";" + HED.E);
                    // Closes the Playing test and the function.
                    MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                }
            }

            if (HasImageGrid)
            {
                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.ImageGrid)
                                {
                                    MyImageGrid = (ImageGrid)MyLibraryItem;
                                    // Details holds layout results (InnerWidth, InnerHeight,
                                    // MaxWidth, MaxHeight) plus each image's natural size, read
                                    // from the library at export. An entry whose library item is
                                    // not a BitmapItem is written as 0. Sizes are quoted strings,
                                    // and the script's comparisons and arithmetic coerce them to
                                    // numbers.
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Details=new function " + GetFunctionName("CreateIG") + "(){this.InnerWidth=0;this.InnerHeight=0;this.MaxWidth=0;this.MaxHeight=0;this.ImgWidths=new Array(");
                                    for (int i = 0; i < MyImageGrid.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        // Each grid image is looked up by name, and its Value is
                                        // read as an HCImage only when the item is a BitmapItem.
                                        // Widths and heights use separate passes so the two arrays
                                        // keep the same index order.
                                        MyLibraryItem = MySceneHolder.Library[MyImageGrid.ImageList[i].Name];
                                        if (MyLibraryItem is BitmapItem)
                                        {
                                            MyCode.Append("\\\"" + ((HCImage)MyLibraryItem.Value).Width + "\\\"");
                                        }
                                        else
                                        {
                                            MyCode.Append("\\\"0\\\"");
                                        }
                                    }
                                    MyCode.Append(");this.ImgHeights=new Array(");
                                    for (int i = 0; i < MyImageGrid.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        MyLibraryItem = MySceneHolder.Library[MyImageGrid.ImageList[i].Name];
                                        if (MyLibraryItem is BitmapItem)
                                        {
                                            MyCode.Append("\\\"" + ((HCImage)MyLibraryItem.Value).Height + "\\\"");
                                        }
                                        else
                                        {
                                            MyCode.Append("\\\"0\\\"");
                                        }
                                    }
                                    MyCode.Append(");};" + HED.ER + "\";" + HED.E);

                                    // The first sprite found for an item name supplies the grid
                                    // settings baked into that name's IGUpdate, so all placements
                                    // of the item share one layout.
                                    MyName = MySprite.ItemName;
                                    if (!MyImageGrids.ContainsKey(MyName))
                                    {
                                        MyImageGrids.Add(MyName, MyImageGrid);
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (KeyValuePair<string, ImageGrid> MyPair in MyImageGrids)
                {
                    MyImageGrid = MyPair.Value;
                    // IGUpdate redoes the layout on every call. It reads the sprite element from
                    // window[Id] and measures its client box. It then walks holder elements,
                    // starting at the first child of the first child, one per image, placing each
                    // one and growing MaxWidth and MaxHeight.
                    MyCode.Append("B+=\"function " + GetFunctionName("IGUpdate" + MyPair.Key) + "(Id,Span,MovieSpeed){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Div=window[Id];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var ImgP=Div.firstChild,ImgH=Div.firstChild.firstChild,Img;" + HED.ER + "\";" + HED.E);
                    // Positions start at Padding*PScale on both axes. Every design size in the
                    // grid is multiplied by PScale in the script, so the layout follows that
                    // variable's value at run time.
                    MyCode.Append("B+=\"var PosX=" + MyImageGrid.Padding + "*" + GetVariableName("PScale") + ",PosY=" + MyImageGrid.Padding + "*" + GetVariableName("PScale") + ",ScaleX=1,ScaleY=1;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.InnerWidth=Div.clientWidth;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.InnerHeight=Div.clientHeight;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.MaxWidth=0;Details.MaxHeight=0;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"for(var i=0;i<Details.ImgWidths.length;i++){" + HED.ER + "\";" + HED.E);

                    // Picks how each image fits its cell, which is ImageWidth by ImageHeight, both
                    // times PScale.
                    switch (MyImageGrid.ImageScale)
                    {
                        // FitCenter only shrinks. An axis larger than the cell scales down, the
                        // other stays at 1, and then both take the smaller factor. Example: a
                        // 400x200 image in a 100x100 cell gives ScaleX 0.25 and ScaleY 0.5, so
                        // both become 0.25 and the image shows at 100x50.
                        case ImageViewScale.FitCenter:
                            MyCode.Append("B+=\"if(Details.ImgWidths[i]>" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + "){ScaleX=(" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + ")/Details.ImgWidths[i];}else{ScaleX=1;}" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"if(Details.ImgHeights[i]>" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + "){ScaleY=(" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + ")/Details.ImgHeights[i];}else{ScaleY=1;}" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"if(ScaleX<ScaleY){ScaleY=ScaleX;}else{ScaleX=ScaleY;}" + HED.ER + "\";" + HED.E);
                            break;
                        case ImageViewScale.Center:
                            MyCode.Append("B+=\"ScaleX=1;ScaleY=1;" + HED.ER + "\";" + HED.E);
                            break;
                        // Fit scales up or down to the smaller factor so the whole image shows. A
                        // 50x25 image in a 100x100 cell scales by 2 to 100x50.
                        case ImageViewScale.Fit:
                            MyCode.Append("B+=\"ScaleX=(" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + ")/Details.ImgWidths[i];" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"ScaleY=(" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + ")/Details.ImgHeights[i];" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"if(ScaleX<ScaleY){ScaleY=ScaleX;}else{ScaleX=ScaleY;}" + HED.ER + "\";" + HED.E);
                            break;
                        // Fill uses the larger factor so the image covers the cell. The 400x200
                        // image in a 100x100 cell scales by 0.5 to 200x100, wider than the cell.
                        case ImageViewScale.Fill:
                            MyCode.Append("B+=\"ScaleX=(" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + ")/Details.ImgWidths[i];" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"ScaleY=(" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + ")/Details.ImgHeights[i];" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"if(ScaleX>ScaleY){ScaleY=ScaleX;}else{ScaleX=ScaleY;}" + HED.ER + "\";" + HED.E);
                            break;
                        // Any other scale stretches each axis independently to the cell size.
                        default:
                            MyCode.Append("B+=\"ScaleX=(" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + ")/Details.ImgWidths[i];" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"ScaleY=(" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + ")/Details.ImgHeights[i];" + HED.ER + "\";" + HED.E);
                            break;
                    }


                    // The holder takes the cell box at the current position. MaxWidth and
                    // MaxHeight record the farthest cell edge plus Padding. Each sum in
                    // parentheses is added in C# into one number before the script multiplies it
                    // by PScale.
                    MyCode.Append("B+=\"ImgH.style.left=PosX+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"ImgH.style.top=PosY+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"ImgH.style.width=(" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"ImgH.style.height=(" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + ")+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.MaxWidth<PosX+(" + (MyImageGrid.ImageWidth + MyImageGrid.Padding) + "*" + GetVariableName("PScale") + ")){Details.MaxWidth=PosX+(" + (MyImageGrid.ImageWidth + MyImageGrid.Padding) + "*" + GetVariableName("PScale") + ");}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.MaxHeight<PosY+(" + (MyImageGrid.ImageHeight + MyImageGrid.Padding) + "*" + GetVariableName("PScale") + ")){Details.MaxHeight=PosY+(" + (MyImageGrid.ImageHeight + MyImageGrid.Padding) + "*" + GetVariableName("PScale") + ");}" + HED.ER + "\";" + HED.E);
                    // The image inside the holder is centered in the cell. With a 100-wide,
                    // 100-high cell and a 100x50 scaled image, left is 0 and top is (100-50)/2 =
                    // 25.
                    MyCode.Append("B+=\"Img=ImgH.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.left=(((" + MyImageGrid.ImageWidth + "*" + GetVariableName("PScale") + ")-(Details.ImgWidths[i]*ScaleX))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.top=(((" + MyImageGrid.ImageHeight + "*" + GetVariableName("PScale") + ")-(Details.ImgHeights[i]*ScaleY))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.width=(Details.ImgWidths[i]*ScaleX)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.height=(Details.ImgHeights[i]*ScaleY)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    // LeftToRight and Centered fill rows. PosX advances by ImageWidth+ImageSpacing
                    // and wraps to a new row when the next cell plus Padding would pass
                    // InnerWidth. With width 100, spacing 10, padding 5, PScale 1 and InnerWidth
                    // 330, cells land at 5, 115 and 225. The fourth wraps because 335+105 exceeds
                    // 330.
                    if (MyImageGrid.ArrangeType == GridArrangeTypes.LeftToRight || MyImageGrid.ArrangeType == GridArrangeTypes.Centered)
                    {
                        MyCode.Append("B+=\"PosX+=" + (MyImageGrid.ImageWidth + MyImageGrid.ImageSpacing) + "*" + GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(PosX+(" + (MyImageGrid.ImageWidth + MyImageGrid.Padding) + "*" + GetVariableName("PScale") + ")>Details.InnerWidth){PosX=" + MyImageGrid.Padding + "*" + GetVariableName("PScale") + ";PosY+=" + (MyImageGrid.ImageHeight + MyImageGrid.ImageSpacing) + "*" + GetVariableName("PScale") + ";}" + HED.ER + "\";" + HED.E);
                    }
                    else
                    {
                        // Any other arrangement fills columns. PosY advances, and when the next
                        // cell would pass InnerHeight it returns to Padding and PosX moves one
                        // cell plus spacing to the right.
                        MyCode.Append("B+=\"PosY+=" + (MyImageGrid.ImageHeight + MyImageGrid.ImageSpacing) + "*" + GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(PosY+(" + (MyImageGrid.ImageHeight + MyImageGrid.Padding) + "*" + GetVariableName("PScale") + ")>Details.InnerHeight){PosY=" + MyImageGrid.Padding + "*" + GetVariableName("PScale") + ";PosX+=" + (MyImageGrid.ImageWidth + MyImageGrid.ImageSpacing) + "*" + GetVariableName("PScale") + ";}" + HED.ER + "\";" + HED.E);
                    }
                    // Steps to the next holder element, so the holder elements must follow the
                    // same order as the ImgWidths entries.
                    MyCode.Append("B+=\"var ImgH=ImgH.nextSibling;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                }
            }

            if (HasImageSequence)
            {
                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.ImageSequence)
                                {
                                    MyImageSequence = (ImageSequence)MyLibraryItem;
                                    // Details starts with Img -1, so the first forward step lands
                                    // on image 0. ISpeed and IPlaying keep the exported speed and
                                    // autoplay beside the live Speed and Playing. Imgs holds a
                                    // base64 variable name or a quoted file name per image,
                                    // ImgNames holds the library names, and ImgUrls holds one
                                    // false per image.
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Details=new function " + GetFunctionName("CreateIS") + "(){this.StateTime=0;this.ISpeed=" + MyImageSequence.Speed + ";this.Speed=" + MyImageSequence.Speed + ";this.IPlaying=" + MyImageSequence.AutoPlay.ToString().ToLower() + ";this.Playing=" + MyImageSequence.AutoPlay.ToString().ToLower() + ";this.Img=-1;this.Loop=" + MyImageSequence.Loop.ToString().ToLower() + ";this.Imgs=new Array(");
                                    for (int i = 0; i < MyImageSequence.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        // CanEmbedImage decides for each image. Embedded entries
                                        // are written as script variable references, not quoted
                                        // strings, so they resolve to whatever those variables
                                        // hold.
                                        if (CanEmbedImage(MySceneHolder, MyImageSequence.ImageList[i].Name))
                                        {
                                            MyCode.Append(GetBase64VariableName(MyImageSequence.ImageList[i].Name));
                                        }
                                        else
                                        {
                                            MyCode.Append("\\\"" + GetImageFilename(MyImageSequence.ImageList[i].Name, FindExport(MySceneHolder, MyImageSequence.ImageList[i].Name)) + "\\\"");
                                        }
                                    }
                                    MyCode.Append(");this.ImgNames=new Array(");
                                    for (int i = 0; i < MyImageSequence.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        MyCode.Append("\\\"" + MyImageSequence.ImageList[i].Name + "\\\"");
                                    }
                                    MyCode.Append(");this.ImgUrls=new Array(");
                                    for (int i = 0; i < MyImageSequence.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        MyCode.Append("false");
                                    }
                                    MyCode.Append(");};" + HED.ER + "\";" + HED.E);

                                    // The first sprite found for an item name supplies the
                                    // ImageScale used by that name's ISUpdate.
                                    MyName = MySprite.ItemName;
                                    if (!MyImageSequences.ContainsKey(MyName))
                                    {
                                        MyImageSequences.Add(MyName, MyImageSequence);
                                    }
                                }
                            }
                        }
                    }
                }

                // RepeatItem is shared with every recursive call, so these three sequence helpers
                // are written once for the whole export, even when sequences appear in several
                // nested timelines.
                if (!RepeatItem.ContainsKey("ImageSequence"))
                {
                    RepeatItem.Add("ImageSequence", true);
                    // ISImgLoaded runs from the new image's onload. It resets StateTime, records
                    // the loaded size for later SizeImg calls, and inserts the new image before
                    // the current one. That makes the new image the first child, which is the one
                    // ISUpdate sizes.
                    MyCode.Append("B+=\"function " + GetFunctionName("ISImgLoaded") + "(Details,Inner,NewImg,Img,Id){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.StateTime=0;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.ImgWidth=NewImg.width;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.ImgHeight=NewImg.height;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"NewImg.className=\\\"ViewImg\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Inner.insertBefore(NewImg,Img);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    // ISSetImg ignores out-of-range indices. A source that is neither a data: URL
                    // nor flagged in ImgUrls gets MF prepended. StateTime moves one unit toward
                    // zero, so 1.2 becomes 0.2 and -1.3 becomes -0.3.
                    MyCode.Append("B+=\"function " + GetFunctionName("ISSetImg") + "(Id,Div,Index){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];if(Index<0||Index>=Details.Imgs.length){return;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Inner=Div.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Img=Inner.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Png=Details.Imgs[Index];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Png.indexOf(\\\"data:\\\")!=0&&!Details.ImgUrls[Index]){Png=MF+Png;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.StateTime>0){Details.StateTime--;}else{Details.StateTime++;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.Img=Index;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var NewImg=new Image();" + HED.ER + "\";" + HED.E);
                    // The picture changes only after the browser has loaded the new image. Until
                    // then, Details.Img already names the new index while the old picture stays on
                    // screen.
                    MyCode.Append("B+=\"NewImg.onload=function(){" + GetFunctionName("ISImgLoaded") + "(Details,Inner,NewImg,Img,Id);};" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"NewImg.src=Png;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    // ISUpdateState steps only while Playing with at least one image, and only if
                    // Loop is set or a next image exists in the playing direction. StateTime gains
                    // Span*Speed*MovieSpeed; reaching 1 moves forward and reaching -1 moves back,
                    // wrapping at either end. With Speed 0.5, MovieSpeed 1 and Span 1, the image
                    // changes every second call.
                    MyCode.Append("B+=\"function " + GetFunctionName("ISUpdateState") + "(Id,Div,Details,Span,MovieSpeed){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.Playing&&Details.Imgs.length>0){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if (Details.Loop || (Details.Speed*MovieSpeed>0&&Details.Img < Details.Imgs.length-1)||(Details.Speed*MovieSpeed<0&&Details.Img >0)){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.StateTime+=Span*Details.Speed*MovieSpeed;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if (Details.Speed*MovieSpeed>0&&Details.StateTime >= 1){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.Img++;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"" + GetFunctionName("ISSetImg") + "(Id,Div,Details.Img);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}else if (Details.Speed*MovieSpeed<0&&Details.StateTime <= -1){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.Img--;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.Img<0){Details.Img=Details.Imgs.length-1;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"" + GetFunctionName("ISSetImg") + "(Id,Div,Details.Img);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}}}}" + HED.ER + "\";" + HED.E);
                }

                // ISUpdate, one per sequence item, runs the shared state step and stretches the
                // inner box to the sprite's client size. It sizes the first image with the helper
                // for the item's ImageScale. Once a newly loaded image sits in front of the old
                // one, it makes the new image visible and removes the last child.
                foreach (KeyValuePair<string, ImageSequence> MyPair in MyImageSequences)
                {
                    MyImageSequence = MyPair.Value;
                    MyCode.Append("B+=\"function " + GetFunctionName("ISUpdate" + MyPair.Key) + "(Id,Span,MovieSpeed){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Div=window[Id];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"" + GetFunctionName("ISUpdateState") + "(Id,Div,Details,Span,MovieSpeed);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Inner=Div.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Img=Inner.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var InnerWidth=Div.clientWidth;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var InnerHeight=Div.clientHeight;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Inner.style.left=\\\"0px\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Inner.style.top=\\\"0px\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Inner.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Inner.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                    // The helper name is built from the ImageScale enum's ToString. The key
                    // registered just below must therefore match one of the SizeImg cases at the
                    // end for a definition to be written.
                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageSequence.ImageScale) + "(Img,Details.ImgWidth,Details.ImgHeight,InnerWidth,InnerHeight);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Img!=Inner.lastChild){Img.style.display=" + GetVariableName("Visible") + ";Inner.removeChild(Inner.lastChild);}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    if (!MyRepeatFunctions.ContainsKey("SizeImg" + MyImageSequence.ImageScale.ToString()))
                    {
                        MyRepeatFunctions.Add("SizeImg" + MyImageSequence.ImageScale.ToString(), true);
                    }
                }
            }

            if (HasImageViewer)
            {
                // Collects the swipe directions used by viewers that allow swiping. A viewer
                // without HasDirection counts as FadeRightLeft. Each collected direction gets one
                // set of swipe-end handlers.
                Dictionary<ImageViewTransitionDirection, bool> MyTransitionDirections = new Dictionary<ImageViewTransitionDirection, bool>();

                for (CurrentSceneIndex = 0; CurrentSceneIndex < MySceneHolder.SceneCount; CurrentSceneIndex++)
                {
                    MyScene = MySceneHolder[CurrentSceneIndex];
                    for (CurrentLayerIndex = MyScene.LayerCount - 1; CurrentLayerIndex >= 0; CurrentLayerIndex--)
                    {
                        for (CurrentSpriteIndex = MyScene[CurrentLayerIndex].Count - 1; CurrentSpriteIndex >= 0; CurrentSpriteIndex--)
                        {
                            MySprite = MyScene[CurrentLayerIndex][CurrentSpriteIndex];
                            if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && MySceneHolder.Library.Contains(MySprite.ItemName))
                            {
                                MyLibraryItem = MySceneHolder.Library[MySprite.ItemName];
                                if (MyLibraryItem != null && MyLibraryItem.Type == LibraryItemTypes.ImageViewer)
                                {
                                    MyImageViewer = (ImageViewer)MyLibraryItem;
                                    if (MyImageViewer.AllowSwipe)
                                    {
                                        if (MyImageViewer.HasDirection)
                                        {
                                            if (!MyTransitionDirections.ContainsKey(MyImageViewer.TransitionDirection))
                                            {
                                                MyTransitionDirections.Add(MyImageViewer.TransitionDirection, true);
                                            }
                                        }
                                        else if (!MyTransitionDirections.ContainsKey(ImageViewTransitionDirection.FadeRightLeft))
                                        {
                                            MyTransitionDirections.Add(ImageViewTransitionDirection.FadeRightLeft, true);
                                        }
                                    }
                                    // Details starts in Loading with Img -1 and MoveNext true.
                                    // Imgs, ImgNames and ImgUrls have the same layout as for image
                                    // sequences.
                                    MyCode.Append("B+=\"var " + ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex + "Details=new function " + GetFunctionName("CreateIV") + "(){this.State=\\\"Loading\\\";this.StateTime=0;this.IPlaying=" + MyImageViewer.AutoPlay.ToString().ToLower() + ";this.Playing=" + MyImageViewer.AutoPlay.ToString().ToLower() + ";this.Img=-1;this.MoveNext=true;this.Loop=" + MyImageViewer.Loop.ToString().ToLower() + ";this.Imgs=new Array(");
                                    // BodyId is written onto the shared library item, so after the
                                    // walk it holds the id of the last sprite visited for that
                                    // item. The OnChange dispatch in IVImgLoaded compares the
                                    // running Id with this value.
                                    MyImageViewer.BodyId = ParentId + "C" + CurrentSceneIndex + "L" + CurrentLayerIndex + "S" + CurrentSpriteIndex;
                                    for (int i = 0; i < MyImageViewer.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        if (CanEmbedImage(MySceneHolder, MyImageViewer.ImageList[i].Name))
                                        {
                                            MyCode.Append(GetBase64VariableName(MyImageViewer.ImageList[i].Name));
                                        }
                                        else
                                        {
                                            MyCode.Append("\\\"" + GetImageFilename(MyImageViewer.ImageList[i].Name, FindExport(MySceneHolder, MyImageViewer.ImageList[i].Name)) + "\\\"");
                                        }
                                    }
                                    MyCode.Append(");this.ImgNames=new Array(");
                                    for (int i = 0; i < MyImageViewer.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        MyCode.Append("\\\"" + MyImageViewer.ImageList[i].Name + "\\\"");
                                    }
                                    MyCode.Append(");this.ImgUrls=new Array(");
                                    for (int i = 0; i < MyImageViewer.ImageList.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            MyCode.Append(",");
                                        }
                                        MyCode.Append("false");
                                    }
                                    MyCode.Append(");};" + HED.ER + "\";" + HED.E);

                                    MyName = MySprite.ItemName;
                                    if (!MyImageViewers.ContainsKey(MyName))
                                    {
                                        MyImageViewers.Add(MyName, MyImageViewer);
                                    }
                                }
                            }
                        }
                    }

                    if (MyTransitionDirections.Count > 0)
                    {
                        // GrabX and GrabY hold the press position. The start handlers set them
                        // either from a mouse event obtained through GetEvent or from the first
                        // touch point.
                        MyCode.Append("B+=\"var " + GetVariableName("GrabX") + "=0," + GetVariableName("GrabY") + "=0;" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"function " + GetFunctionName("IVStartSwipe") + "(e){e=" + GetFunctionName("GetEvent") + "(e);if(e!=null){" + GetVariableName("GrabX") + "=e.clientX;" + GetVariableName("GrabY") + "=e.clientY;MoveX=" + GetVariableName("GrabX") + ";MoveY=" + GetVariableName("GrabY") + ";}}" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"function " + GetFunctionName("IVStartSwipeT") + "(evnt){" + GetVariableName("GrabX") + "=evnt.touches[0].clientX;" + GetVariableName("GrabY") + "=evnt.touches[0].clientY;}" + HED.ER + "\";" + HED.E);
                        // Gap is the smallest drag, in client coordinate units, that counts as a
                        // swipe.
                        int Gap = 20;
                        foreach (KeyValuePair<ImageViewTransitionDirection, bool> MyPair in MyTransitionDirections)
                        {
                            // For each direction, the T and M wrappers turn a touch or mouse
                            // position into a drag delta from the grab point and pass it to the
                            // shared end handler. A GrabX of 0 or less means no press is active,
                            // and the wrapper returns false.
                            MyCode.Append("B+=\"function " + GetFunctionName("IVEndSwipe" + MyPair.Key + "T") + "(Id,evnt){if(" + GetVariableName("GrabX") + ">0){return " + GetFunctionName("IVEndSwipe" + MyPair.Key) + "(Id,evnt.touches[0].clientX-" + GetVariableName("GrabX") + ",evnt.touches[0].clientY-" + GetVariableName("GrabY") + ");}else{return false;}}" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"function " + GetFunctionName("IVEndSwipe" + MyPair.Key + "M") + "(Id,e){e=" + GetFunctionName("GetEvent") + "(e);if(e!=null&&" + GetVariableName("GrabX") + ">0){return " + GetFunctionName("IVEndSwipe" + MyPair.Key) + "(Id,e.clientX-" + GetVariableName("GrabX") + ",e.clientY-" + GetVariableName("GrabY") + ");}else{return false;}}" + HED.ER + "\";" + HED.E);
                            // A drag along the named direction (RightLeft means leftward) shows
                            // the next image; the opposite drag shows the previous one. Either
                            // works only while State is Waiting, and wraps only when Loop is set.
                            // Once the drag passes Gap, GrabX becomes -1, so later moves in the
                            // same press do nothing. Example for FadeRightLeft: an X drag of -25
                            // passes -20 and advances.
                            MyCode.Append("B+=\"function " + GetFunctionName("IVEndSwipe" + MyPair.Key) + "(Id,MX,MY){" + HED.ER + "\";" + HED.E);
                            switch (MyPair.Key)
                            {
                                case ImageViewTransitionDirection.FadeRightLeft:
                                    MyCode.Append("B+=\"if(MX<-" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img<Details.Imgs.length-1)){Details.Img++;if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    // A backward swipe sets MoveNext to false so the transition
                                    // layout mirrors its motion.
                                    MyCode.Append("B+=\"if(MX>" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img>0)){Details.Img--;if(Details.Img<0){Details.Img=Details.Imgs.length-1;}Details.MoveNext=false;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    break;
                                case ImageViewTransitionDirection.FadeLeftRight:
                                    MyCode.Append("B+=\"if(MX>" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img<Details.Imgs.length-1)){Details.Img++;if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"if(MX<-" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img>0)){Details.Img--;if(Details.Img<0){Details.Img=Details.Imgs.length-1;}Details.MoveNext=false;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    break;
                                case ImageViewTransitionDirection.FadeDownUp:
                                    MyCode.Append("B+=\"if(MY<-" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img<Details.Imgs.length-1)){Details.Img++;if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"if(MY>" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img>0)){Details.Img--;if(Details.Img<0){Details.Img=Details.Imgs.length-1;}Details.MoveNext=false;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    break;
                                case ImageViewTransitionDirection.FadeUpDown:
                                    MyCode.Append("B+=\"if(MY>" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img<Details.Imgs.length-1)){Details.Img++;if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"if(MY<-" + Gap + "){" + GetVariableName("GrabX") + "=-1;var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img>0)){Details.Img--;if(Details.Img<0){Details.Img=Details.Imgs.length-1;}Details.MoveNext=false;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);return true;}}" + HED.ER + "\";" + HED.E);
                                    break;
                            }
                            // Returns true only when an image change has started; every other path
                            // reaches this false.
                            MyCode.Append("B+=\"return false;}" + HED.ER + "\";" + HED.E);
                        }
                    }

                    // IVImgLoaded runs when the requested image has loaded. A first load goes
                    // straight to Waiting and any later load goes to Transition, with StateTime
                    // reset either way. The new size goes into ImgBWidth and ImgBHeight. The image
                    // element gets the source at zero size until the update function sizes it.
                    MyCode.Append("B+=\"function " + GetFunctionName("IVImgLoaded") + "(Details,NewImg,Img,Id,Png,First){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(First){Details.State=\\\"Waiting\\\";}else{Details.State=\\\"Transition\\\";}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.StateTime=0;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.ImgBWidth=NewImg.width;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.ImgBHeight=NewImg.height;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.src=Png;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.width=\\\"0px\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.height=\\\"0px\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.display=" + GetVariableName("Visible") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(!First){" + HED.ER + "\";" + HED.E);
                    // Index is one-based for OnChange code, so Img 0 gives Index 1. Image is the
                    // library name of the picture now shown.
                    MyCode.Append("B+=\"var Index=Details.Img+1,Image=Details.ImgNames[Details.Img];" + HED.ER + "\";" + HED.E);
                    // Each viewer item with OnChange code gets a branch that runs only when the
                    // calling Id equals that item's BodyId.
                    foreach (KeyValuePair<string, ImageViewer> MyPair in MyImageViewers)
                    {
                        MyImageViewer = MyPair.Value;
                        if (!String.IsNullOrEmpty(MyImageViewer.OnChange))
                        {
                            MyCode.Append("B+=\"if(Id==\\\"" + MyImageViewer.BodyId + "\\\"){" + GetIndexImageButtonFunction(MyPair.Key + "_OnChange", MyImageViewer.OnChange, false) + "}" + HED.ER + "\";" + HED.E);
                        }
                    }
                    MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);

                    // IVSetImg rotates the two inner boxes: the first is removed and appended, so
                    // it becomes the last (B) box and the previous B becomes A. The old B size is
                    // carried into ImgAWidth and ImgAHeight. The image in the moved box is hidden
                    // and receives the new source on load, so B always holds the incoming picture.
                    MyCode.Append("B+=\"function " + GetFunctionName("IVSetImg") + "(Id,Div,Index,First){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];if(Index<0||Index>=Details.Imgs.length){return;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var InnerA=Div.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Div.removeChild(InnerA);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Div.appendChild(InnerA);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.ImgAWidth=Details.ImgBWidth;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.ImgAHeight=Details.ImgBHeight;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Img=InnerA.firstChild;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Img.style.display=" + GetVariableName("Hidden") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var Png=Details.Imgs[Index];" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Png.indexOf(\\\"data:\\\")!=0&&!Details.ImgUrls[Index]){Png=MF+Png;}" + HED.ER + "\";" + HED.E);
                    // State stays Loading until the load handler fires. Swipes need Waiting, and
                    // IVUpdateState has no Loading case, so nothing advances in the meantime.
                    MyCode.Append("B+=\"Details.State=\\\"Loading\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.StateTime=0;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.Img=Index;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"var NewImg=new Image();" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"NewImg.onload=function(){" + GetFunctionName("IVImgLoaded") + "(Details,NewImg,Img,Id,Png,First);};" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"NewImg.src=Png;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);

                    // IVUpdateState advances StateTime by Span without speed scaling. It does so
                    // while Playing or during a Transition, so a started transition finishes even
                    // when paused. In Waiting, once StateTime passes WaitLength, it moves to the
                    // next image if Loop is set or an image remains. In Transition, past
                    // TransitionLength, it returns to Waiting, resets MoveNext and hides the
                    // outgoing image in the first box.
                    MyCode.Append("B+=\"function " + GetFunctionName("IVUpdateState") + "(Id,Div,Details,Span,WaitLength,TransitionLength){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if((Details.Playing||Details.State==\\\"Transition\\\")&&Details.Imgs.length>0){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.StateTime+=Span;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"switch(Details.State){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"case \\\"Waiting\\\":" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if (Details.Loop || Details.Img < Details.Imgs.length-1){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if (Details.StateTime > WaitLength){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.Img++;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"" + GetFunctionName("IVSetImg") + "(Id,Div,Details.Img,false);" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}}break;case \\\"Transition\\\":" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"if (Details.StateTime > TransitionLength){" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.StateTime=0;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.State=\\\"Waiting\\\";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Details.MoveNext=true;" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"Div.firstChild.firstChild.style.display=" + GetVariableName("Hidden") + ";" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}break;}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);

                    // IVUpdate, one per viewer item, runs the state step first, then lays out both
                    // boxes inside the client box minus Padding on each side. A 300-wide sprite
                    // with Padding 10 gives InnerWidth 280; Padding*2 is computed in C# and
                    // written as a single number.
                    foreach (KeyValuePair<string, ImageViewer> MyPair in MyImageViewers)
                    {
                        MyImageViewer = MyPair.Value;
                        MyCode.Append("B+=\"function " + GetFunctionName("IVUpdate" + MyPair.Key) + "(Id,Span,MovieSpeed){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var Div=window[Id];" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var Details=window[Id+\\\"Details\\\"];" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"" + GetFunctionName("IVUpdateState") + "(Id,Div,Details,Span," + MyImageViewer.WaitLength + "," + MyImageViewer.TransitionLength + ");" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var InnerA=Div.firstChild;" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var InnerB=Div.lastChild;" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var ImgA=InnerA.firstChild;" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var ImgB=InnerB.firstChild;" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var InnerWidth=Div.clientWidth-" + (MyImageViewer.Padding * 2) + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var InnerHeight=Div.clientHeight-" + (MyImageViewer.Padding * 2) + ";" + HED.ER + "\";" + HED.E);
                        if (MyImageViewer.ImageTransition != ImageViewTransition.None)
                        {
                            // Tran is progress through the transition, StateTime/TransitionLength,
                            // so it is 0.25 after a quarter of TransitionLength.
                            MyCode.Append("B+=\"var Tran=Details.StateTime/" + MyImageViewer.TransitionLength + ";" + HED.ER + "\";" + HED.E);
                            // EasingStrength 100 replaces Tran with the easing function's output.
                            // A strength of 1 to 99 blends linearly, so strength 40 gives
                            // 0.6*Tran+0.4*Ease(Tran). Strength 0, or EasingTypes.None, leaves
                            // Tran linear. The easing function name is the enum value's name
                            // passed through GetFunctionName.
                            if (MyImageViewer.EasingType != EasingTypes.None && (int)MyImageViewer.EasingStrength == 100)
                            {
                                MyCode.Append("B+=\"Tran=" + GetFunctionName(MyImageViewer.EasingType.ToString()) + "(Tran);" + HED.ER + "\";" + HED.E);
                            }
                            else if (MyImageViewer.EasingType != EasingTypes.None && (int)MyImageViewer.EasingStrength > 0)
                            {
                                MyCode.Append("B+=\"Tran=(" + (1 - (0.01 * (int)MyImageViewer.EasingStrength)) + "*Tran)+(" + (0.01 * (int)MyImageViewer.EasingStrength) + "*" + GetFunctionName(MyImageViewer.EasingType.ToString()) + "(Tran));" + HED.ER + "\";" + HED.E);
                            }
                            // Transition layouts apply only while State is Transition. The else
                            // branch further down puts B back at full size for Waiting and
                            // Loading.
                            MyCode.Append("B+=\"if(Details.State==\\\"Transition\\\"){" + HED.ER + "\";" + HED.E);
                            switch (MyImageViewer.ImageTransition)
                            {
                                // Fade keeps both boxes at the full inner area and crossfades
                                // them: ImgA opacity is 1-Tran and ImgB opacity is Tran. At Tran
                                // 0.25, the old image is at 0.75 and the new one at 0.25.
                                case ImageViewTransition.Fade:
                                    MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    // When not exporting HTML5, these lines are emitted bare,
                                    // outside the B+= wrapper. The choice between the AddFilter
                                    // styles and plain opacity is then made by the IE test in the
                                    // script that assembles B, and only one branch ends up in B.
                                    if (!HED.IsHTML5)
                                    {
                                        MyCode.Append("if(IE>-1&&IE<9){" + HED.E);
                                        MyCode.Append("B+=\"ImgA.style.cssText=" + GetFunctionName("AddFilter") + "(\\\"display:block;\\\",\\\"Alpha(opacity=\\\"+((1-Tran)*100)+\\\")\\\");" + HED.ER + "\";" + HED.E);
                                        MyCode.Append("B+=\"ImgB.style.cssText=" + GetFunctionName("AddFilter") + "(\\\"display:block;\\\",\\\"Alpha(opacity=\\\"+(Tran*100)+\\\")\\\");" + HED.ER + "\";" + HED.E);
                                        MyCode.Append("}else{" + HED.E);
                                    }
                                    MyCode.Append("B+=\"ImgA.style.opacity=1-Tran;" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"ImgB.style.opacity=Tran;" + HED.ER + "\";" + HED.E);
                                    if (!HED.IsHTML5)
                                    {
                                        MyCode.Append("}" + HED.E);
                                    }
                                    break;
                                // Float leaves A in place and slides B in from one side by the
                                // full client width. For FadeLeftRight moving next, B's left is
                                // Padding-clientWidth+Tran*clientWidth, so with width 300 and
                                // Padding 10 it starts at -290 and ends at 10. With MoveNext
                                // false, B enters from the opposite side.
                                case ImageViewTransition.Float:
                                    MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    switch (MyImageViewer.TransitionDirection)
                                    {
                                        case ImageViewTransitionDirection.FadeLeftRight:
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.left=(" + MyImageViewer.Padding + "-Div.clientWidth+(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}else{InnerB.style.left=(" + MyImageViewer.Padding + "+Div.clientWidth-(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeRightLeft:
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.left=(" + MyImageViewer.Padding + "+Div.clientWidth-(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}else{InnerB.style.left=(" + MyImageViewer.Padding + "-Div.clientWidth+(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeUpDown:
                                            MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.top=(" + MyImageViewer.Padding + "-Div.clientHeight+(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}else{InnerB.style.top=(" + MyImageViewer.Padding + "+Div.clientHeight-(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeDownUp:
                                            MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.top=(" + MyImageViewer.Padding + "+Div.clientHeight-(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}else{InnerB.style.top=(" + MyImageViewer.Padding + "-Div.clientHeight+(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            break;
                                    }
                                    MyCode.Append("B+=\"InnerB.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    break;
                                // Move pushes A out while B follows by the same distance, so both
                                // boxes travel together. For FadeLeftRight moving next, A goes
                                // from Padding to Padding+clientWidth while B goes from
                                // Padding-clientWidth to Padding.
                                case ImageViewTransition.Move:
                                    switch (MyImageViewer.TransitionDirection)
                                    {
                                        case ImageViewTransitionDirection.FadeLeftRight:
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerA.style.left=(" + MyImageViewer.Padding + "+(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}else{InnerA.style.left=(" + MyImageViewer.Padding + "-(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeRightLeft:
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerA.style.left=(" + MyImageViewer.Padding + "-(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}else{InnerA.style.left=(" + MyImageViewer.Padding + "+(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeUpDown:
                                            MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerA.style.top=(" + MyImageViewer.Padding + "+(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}else{InnerA.style.top=(" + MyImageViewer.Padding + "-(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeDownUp:
                                            MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerA.style.top=(" + MyImageViewer.Padding + "-(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}else{InnerA.style.top=(" + MyImageViewer.Padding + "+(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            break;
                                    }
                                    MyCode.Append("B+=\"InnerA.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    switch (MyImageViewer.TransitionDirection)
                                    {
                                        case ImageViewTransitionDirection.FadeLeftRight:
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.left=(" + MyImageViewer.Padding + "-Div.clientWidth+(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}else{InnerB.style.left=(" + MyImageViewer.Padding + "+Div.clientWidth-(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeRightLeft:
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.left=(" + MyImageViewer.Padding + "+Div.clientWidth-(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}else{InnerB.style.left=(" + MyImageViewer.Padding + "-Div.clientWidth+(Tran*Div.clientWidth))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeUpDown:
                                            MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.top=(" + MyImageViewer.Padding + "-Div.clientHeight+(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}else{InnerB.style.top=(" + MyImageViewer.Padding + "+Div.clientHeight-(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            break;
                                        case ImageViewTransitionDirection.FadeDownUp:
                                            MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                            MyCode.Append("B+=\"if(Details.MoveNext){InnerB.style.top=(" + MyImageViewer.Padding + "+Div.clientHeight-(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}else{InnerB.style.top=(" + MyImageViewer.Padding + "-Div.clientHeight+(Tran*Div.clientHeight))+" + GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
                                            break;
                                    }
                                    MyCode.Append("B+=\"InnerB.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    break;
                                // Slide collapses A toward its center during the first half, then
                                // opens B from the center during the second. With InnerWidth 280
                                // and Padding 10: at Tran 0.25, A is 140 wide at left 80; at Tran
                                // 0.75, B is 140 wide at left 80. Each call resizes the image to
                                // its shrinking or growing box.
                                case ImageViewTransition.Slide:
                                    MyCode.Append("B+=\"if(Tran<.5){" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.left=(" + MyImageViewer.Padding + "+(InnerWidth*Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=(InnerWidth* (1 - (Tran * 2)))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth* (1 - (Tran * 2)),InnerHeight);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.left=(" + MyImageViewer.Padding + "+(InnerWidth*(1-Tran)))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.width=(InnerWidth* ((Tran * 2)-1))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth* ((Tran * 2)-1),InnerHeight);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                                    break;
                                // SlideUp is the vertical form of Slide: heights collapse and open
                                // instead of widths, and the box tops move toward the middle.
                                case ImageViewTransition.SlideUp:
                                    MyCode.Append("B+=\"if(Tran<.5){" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.top=(" + MyImageViewer.Padding + "+(InnerHeight*Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=(InnerHeight* (1 - (Tran * 2)))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth,InnerHeight* (1 - (Tran * 2)));" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.top=(" + MyImageViewer.Padding + "+(InnerHeight*(1-Tran)))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=(InnerHeight* ((Tran * 2)-1))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth,InnerHeight* ((Tran * 2)-1));" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                                    break;
                                // SlideApart splits the width between the two boxes. Moving next,
                                // A keeps the left edge and shrinks to InnerWidth*(1-Tran) while B
                                // fills the rest from the right; moving back mirrors this. At Tran
                                // 0.3 with InnerWidth 280, A is 196 wide and B is 84 wide at left
                                // Padding+196.
                                case ImageViewTransition.SlideApart:
                                    MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"if(Details.MoveNext){" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=(InnerWidth* (1 - Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.left=(" + MyImageViewer.Padding + "+(InnerWidth*(1-Tran)))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.width=(InnerWidth* Tran)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth* (1 - Tran),InnerHeight);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth* Tran,InnerHeight);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.width=(InnerWidth* Tran)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.left=(" + MyImageViewer.Padding + "+(InnerWidth*Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=(InnerWidth* (1-Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth* Tran,InnerHeight);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth* (1-Tran),InnerHeight);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                                    break;
                                // SlideUpApart is the vertical form of SlideApart: moving next, A
                                // keeps the top and B grows into the space below it.
                                case ImageViewTransition.SlideUpApart:
                                    MyCode.Append("B+=\"InnerA.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"if(Details.MoveNext){" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=(InnerHeight* (1 - Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.top=(" + MyImageViewer.Padding + "+(InnerHeight*(1-Tran)))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=(InnerHeight* Tran)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth,InnerHeight* (1 - Tran));" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth,InnerHeight* Tran);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerB.style.height=(InnerHeight* Tran)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.top=(" + MyImageViewer.Padding + "+(InnerHeight*Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"InnerA.style.height=(InnerHeight* (1-Tran))+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth,InnerHeight* Tran);" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth,InnerHeight* (1-Tran));" + HED.ER + "\";" + HED.E);
                                    MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                                    break;
                            }
                            // Outside a transition, B fills the inner area again.
                            MyCode.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        }
                        MyCode.Append("B+=\"InnerB.style.left=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"InnerB.style.top=\\\"" + MyImageViewer.Padding + "px\\\";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"InnerB.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"InnerB.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        // The slide kinds size both images to full size only in this
                        // non-transition branch, because their transition code has already sized
                        // them to the partial boxes.
                        if (MyImageViewer.ImageTransition == ImageViewTransition.Slide || MyImageViewer.ImageTransition == ImageViewTransition.SlideApart || MyImageViewer.ImageTransition == ImageViewTransition.SlideUp || MyImageViewer.ImageTransition == ImageViewTransition.SlideUpApart)
                        {
                            MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth,InnerHeight);" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth,InnerHeight);" + HED.ER + "\";" + HED.E);
                        }
                        // Closes the else branch opened for viewers with a transition. With no
                        // transition there is no if/else, so B is reset on every call.
                        if (MyImageViewer.ImageTransition != ImageViewTransition.None)
                        {
                            MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        }
                        // The other kinds keep both boxes at full size, so both images are sized
                        // after the if on every call, both during and outside a transition.
                        if (MyImageViewer.ImageTransition != ImageViewTransition.Slide && MyImageViewer.ImageTransition != ImageViewTransition.SlideApart && MyImageViewer.ImageTransition != ImageViewTransition.SlideUp && MyImageViewer.ImageTransition != ImageViewTransition.SlideUpApart)
                        {
                            MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgA,Details.ImgAWidth,Details.ImgAHeight,InnerWidth,InnerHeight);" + HED.ER + "\";" + HED.E);
                            MyCode.Append("B+=\"" + GetFunctionName("SizeImg" + MyImageViewer.ImageScale) + "(ImgB,Details.ImgBWidth,Details.ImgBHeight,InnerWidth,InnerHeight);" + HED.ER + "\";" + HED.E);
                        }
                        MyCode.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        // Registers the helper for this viewer's ImageScale so the loop below
                        // writes it.
                        if (!MyRepeatFunctions.ContainsKey("SizeImg" + MyImageViewer.ImageScale.ToString()))
                        {
                            MyRepeatFunctions.Add("SizeImg" + MyImageViewer.ImageScale.ToString(), true);
                        }
                    }
                }
            }

            // Writes each collected SizeImg helper once at this recursion level. Every helper
            // takes the image element, its natural size and the box size. Each does nothing until
            // ImgWidth is set and positive, which covers images whose load handler has not yet
            // run.
            foreach (KeyValuePair<string, bool> MyPair in MyRepeatFunctions)
            {
                switch (MyPair.Key)
                {
                    // Center keeps the natural size and centers the image. A 400x200 image in a
                    // 280x180 box gets left -60 and top -10, overflowing evenly on both sides.
                    case "SizeImgCenter":
                        MyCode.Append("B+=\"function " + GetFunctionName("SizeImgCenter") + "(Img,ImgWidth,ImgHeight,InnerWidth,InnerHeight){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(ImgWidth>0){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.left=Math.round((InnerWidth-(ImgWidth))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.top=Math.round((InnerHeight-(ImgHeight))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.width=Math.round(ImgWidth)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.height=Math.round(ImgHeight)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                        break;
                    // FitCenter uses the smaller ratio capped at 1, so images only shrink. A
                    // 600x300 image in 280x180 gives Zoom min(0.467, 0.6) = 0.467 and shows at
                    // 280x140 with top 20. A 100x50 image stays 100x50, centered.
                    case "SizeImgFitCenter":
                        MyCode.Append("B+=\"function " + GetFunctionName("SizeImgFitCenter") + "(Img,ImgWidth,ImgHeight,InnerWidth,InnerHeight){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(ImgWidth>0){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var Zoom = Math.min(InnerWidth/ImgWidth,InnerHeight/ImgHeight);" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(Zoom>1){Zoom=1;}" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.left=Math.round((InnerWidth-(Zoom*ImgWidth))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.top=Math.round((InnerHeight-(Zoom*ImgHeight))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.width=Math.round(Zoom*ImgWidth)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.height=Math.round(Zoom*ImgHeight)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                        break;
                    // Fit uses the smaller ratio with no cap, so small images grow: a 100x50 image
                    // in 280x180 scales by 2.8 to 280x140.
                    case "SizeImgFit":
                        MyCode.Append("B+=\"function " + GetFunctionName("SizeImgFit") + "(Img,ImgWidth,ImgHeight,InnerWidth,InnerHeight){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(ImgWidth>0){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var Zoom = Math.min(InnerWidth/ImgWidth, InnerHeight/ImgHeight);" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.left=Math.round((InnerWidth-(Zoom*ImgWidth))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.top=Math.round((InnerHeight-(Zoom*ImgHeight))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.width=Math.round(Zoom*ImgWidth)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.height=Math.round(Zoom*ImgHeight)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                        break;
                    // Fill uses the larger ratio so the image covers the whole box. A 600x300
                    // image in 280x180 gives Zoom 0.6, showing at 360x180 with left -40.
                    case "SizeImgFill":
                        MyCode.Append("B+=\"function " + GetFunctionName("SizeImgFill") + "(Img,ImgWidth,ImgHeight,InnerWidth,InnerHeight){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(ImgWidth>0){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"var Zoom = Math.max(InnerWidth/ImgWidth, InnerHeight/ImgHeight);" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.left=Math.round((InnerWidth-(Zoom*ImgWidth))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.top=Math.round((InnerHeight-(Zoom*ImgHeight))/2)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.width=Math.round(Zoom*ImgWidth)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.height=Math.round(Zoom*ImgHeight)+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                        break;
                    // Stretch sets only the width and height to the box size, ignoring aspect
                    // ratio and leaving left and top as they were.
                    case "SizeImgStretch":
                        MyCode.Append("B+=\"function " + GetFunctionName("SizeImgStretch") + "(Img,ImgWidth,ImgHeight,InnerWidth,InnerHeight){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"if(ImgWidth>0){" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.width=InnerWidth+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"Img.style.height=InnerHeight+" + GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                        MyCode.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                        break;
                    // A key with no case here only writes a message through Tools.WriteLine, and
                    // no function is emitted for it.
                    default:
                        Tools.WriteLine("Common " + MyPair.Key + " not found!");
                        break;
                }
            }
            // Returns everything appended at this level, including any nested timeline output, for
            // the caller to splice in.
            return MyCode.ToString();
        }
    }
}
