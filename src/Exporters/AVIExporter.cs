/*
 * Renders every frame in the chosen range into a video file and queues the sounds that start on
 * those frames, including sounds inside nested timelines. ToAVI first checks its input. It then
 * counts the frames in range in one pass, so the writer and the progress dialog know the total. A
 * second pass walks the scenes again, rendering each frame and calling Animate, which queues
 * sprite sounds and recurses through AddTimelineSounds into visible timelines. MinSoundRate picks
 * the single sample rate the writer is opened with. Two static fields remember which frames have
 * already queued their sounds, and ToAVI resets them before rendering, so they belong to one
 * export at a time.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Exporters
{
    class AVIExporter
    {
        /// <summary>
        /// Whole per-scene frame whose sprite sounds were last queued. The value -1 means none yet,
        /// so the first Animate call scans from frame 0.
        /// </summary>
        private static int LastSoundFrame = -1;
        /// <summary>
        /// For each timeline sprite, the last whole frame of its timeline whose sounds were queued.
        /// This lets AddTimelineSounds queue only frames it has not reached before.
        /// </summary>
        private static Dictionary<Sprite, int> LastTimelineTimes = new Dictionary<Sprite, int>();

        /// <summary>
        /// Shows a message and returns false when the range is reversed, the movie speed is not
        /// positive, the folder cannot be created or writing fails. On success, NewTestPage holds
        /// the .avi path and the movie is put back on the scene it started on.
        /// </summary>
        public static bool ToAVI(HCForm NewParent, Movie MyMovie, string Name, string Folder, int FrameRate, int StartFrame, int EndFrame, ref string NewTestPage, bool Debug)
        {
            if (StartFrame > EndFrame)
            {
                MessageForm.Show(NewParent, Lang.Get("FrameOrderWarning"), Lang.Get("Export"), "Export");
                return false;
            }

            if (MyMovie.Speed <= 0)
            {
                MessageForm.Show(NewParent, Lang.Get("PositiveSpeedWarning"), Lang.Get("Export"), "Export");
                return false;
            }

            // Ensures a trailing separator so Name can be appended directly to the folder.
            if (Folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) == false)
            {
                Folder = Folder + System.IO.Path.DirectorySeparatorChar;
            }
            string OutputFolder = Folder;

            try
            {
                if (System.IO.Directory.Exists(OutputFolder) == false)
                {
                    System.IO.Directory.CreateDirectory(OutputFolder);
                }
            }
            catch (System.Exception ex)
            {
                MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + Folder + "\r\n\r\n" + ex.Message, Lang.Get("Export"), "Export");
                return false;
            }

            // Rendering moves the movie through every scene, so the starting scene is remembered
            // and restored after a successful export.
            Scene OriginalScene = MyMovie.CurrentScene;

            try
            {
                HCImage NewImage = null;
                HCGraphics NewGraphics = null;

                int ExportQuality = 100;
                int Width = (int)Math.Ceiling(ExportQuality / 100F * MyMovie.Width);
                int Height = (int)Math.Ceiling(ExportQuality / 100F * MyMovie.Height);

                // For example, 803×601 becomes 800×600.
                Width = 4 * (Width / 4); // Must be multiple of four or it makes director do weird stuff
                Height = 2 * (Height / 2); // same for height, make it multiple of two just to be safe

                // Timeline units advanced per output frame, before speed is applied. FrameRate
                // frames always span 12 units, so 24 fps gives a step of 0.5.
                double IncTime = ((double)12 / FrameRate);

                NewTestPage = OutputFolder + Name + ".avi";

                // This pass only counts frames in range, stepping exactly like the render pass so
                // the two totals agree.
                double Frames = 0;

                double SceneFrame = 0;

                for (int scene = 0; scene < MyMovie.SceneCount; scene++)
                {
                    Scene CurrentScene = MyMovie[scene];

                    double Frame = 0;

                    // For example, with LastTime 23, IncTime 0.5 and speed 1, Frame takes the values
                    // 0, 0.5 … 23, giving 47 frames.
                    while (Frame <= CurrentScene.LastTime)
                    {
                        // SceneFrame keeps running across scenes, so StartFrame and EndFrame are
                        // positions in the whole movie, not within one scene.
                        if (SceneFrame >= StartFrame && SceneFrame <= EndFrame)
                        {
                            Frames++;
                        }
                        SceneFrame += IncTime * MyMovie.Speed;
                        Frame += IncTime * MyMovie.Speed;
                    }
                }

                // Keeps the writer's frame count at one or more even when no frame falls in the
                // range.
                if (Frames < 1)
                {
                    Frames = 1;
                }

                if (NewParent != null)
                {
                    NewParent.DialogExportTotal = (int)Math.Ceiling(Frames);
                }

                // The writer takes one sample rate for the whole file: the lowest used by any
                // sound.
                uint MinSoundRate = AVIExporter.MinSoundRate(MyMovie);
                Console.WriteLine("Min Sound Rate = " + MinSoundRate);

                AviWriter MyAVI = new AviWriter(NewTestPage, Width, Height, (int)Math.Ceiling(Frames), FrameRate, MinSoundRate);

                // Advanced once per rendered frame and reset after the loop.
                AnimatedObjectDetails MyDetails = new AnimatedObjectDetails(MyMovie);

                // Second pass. SceneFrame counts across the movie for the range test and sound
                // start times. SceneSmallFrame restarts in each scene to match keyframes. Frame is
                // the render time inside the scene.
                SceneFrame = 0;
                double SceneSmallFrame = 0;
                // Clears the static timeline sound state so an earlier export cannot stop sounds
                // from being queued in this one; LastSoundFrame starts again with each scene.
                LastTimelineTimes.Clear();

                for (int scene = 0; scene < MyMovie.SceneCount; scene++)
                {
                    Scene CurrentScene = MyMovie[scene];

                    SceneSmallFrame = 0;
                    LastSoundFrame = -1;

                    MyMovie.MoveToScene(CurrentScene);

                    double Frame = 0;

                    while (Frame <= CurrentScene.LastTime)
                    {
                        if (SceneFrame >= StartFrame && SceneFrame <= EndFrame)
                        {
                            NewImage = new HCImage(Width, Height);
                            NewGraphics = HCGraphics.FromImage(NewImage);
                            NewGraphics.VerySmooth();
                            MyMovie.Render(NewGraphics, new HCRectangle(0, 0, Width, Height), Frame, null, false, false, false, true);

                            // Sounds are queued before the image is added. Each sound's start time
                            // comes from SceneFrame measured from StartFrame, not from the writer's position.
                            MyDetails.Update(IncTime * MyMovie.Speed, MyMovie.Speed);
                            AVIExporter.Animate(MyAVI, MyMovie, SceneFrame - StartFrame, SceneSmallFrame, IncTime, MyMovie.Speed);
                            NewGraphics.Dispose();
                            MyAVI.AddImage(NewImage);
                            NewImage.Dispose();

                            if (NewParent != null)
                            {
                                NewParent.DialogExportProgress++;
                            }
                        }

                        // All three counters step by the same amount; with speed 2 and 12 fps,
                        // each output frame moves two units.
                        SceneFrame += IncTime * MyMovie.Speed;
                        SceneSmallFrame += IncTime * MyMovie.Speed;
                        Frame += IncTime * MyMovie.Speed;
                    }
                }

                MyDetails.Reset();

                MyAVI.close();
            }
            catch (System.Exception ex)
            {
                MessageForm.Show(NewParent, Lang.Get("ErrorSaveAVI") + "\r\n\r\n" + OutputFolder + Name + ".avi\r\n\r\n" + ex.Message, Lang.Get("Export"), "Export");
                return false;
            }

            // Reached only when every frame was written.
            MyMovie.MoveToScene(OriginalScene);
            return true;
        }

        /// <summary>
        /// Returns the lowest SamplesPerSec among sounds placed in sprites that have frames,
        /// searching nested timelines recursively. For example, sounds at 44100 and 22050 give
        /// 22050; with no sounds, the starting value is returned.
        /// </summary>
        private static uint MinSoundRate(ISceneHolder MyMovie)
        {
            // remember sound rate needs to be the lowest out of all sound objects, and if none of them
            // are, make it the default 48000
            uint LowestRate = 0xbb80;

            for (int scene = 0; scene < MyMovie.SceneCount; scene++)
            {
                Scene CurrentScene = MyMovie[scene];

                for (int j = CurrentScene.LayerCount - 1; j >= 0; j--)
                {
                    for (int i = CurrentScene[j].Count - 1; i >= 0; i--)
                    {
                        Sprite CurrentSprite = CurrentScene[j][i];

                        // Sprites without keyframes never play, so their item's rate is ignored.
                        if (CurrentSprite.Count == 0)
                        {
                            continue;
                        }

                        ILibraryItem MyObject = MyMovie.Library[CurrentSprite.ItemName];

                        if (MyObject.Type == LibraryItemTypes.Sound)
                        {
                            Console.WriteLine(CurrentSprite.ItemName);
                            SoundItem MySound = (SoundItem)MyObject;
                            if (MySound != null)
                            {
                                uint NewRate = MySound.GetWaveFile().Format.SamplesPerSec;
                                if (NewRate < LowestRate)
                                {
                                    LowestRate = NewRate;
                                }
                            }
                        }
                        else if (MyObject.Type == LibraryItemTypes.Timeline)
                        {
                            // A timeline's own scenes are searched the same way, however deep the
                            // nesting goes.
                            uint NewRate = MinSoundRate(((Timeline)MyObject).TimelineData);
                            if (NewRate < LowestRate)
                            {
                                LowestRate = NewRate;
                            }
                        }
                    }
                }
            }

            return LowestRate;
        }

        /// <summary>
        /// Queues the sounds of keyframes reached in the current scene since the last call, then
        /// recurses into visible timelines. Frame is the caller's position from StartFrame and sets
        /// every sound's start as Frame / MovieSpeed / 12, so position 24 at speed 1 starts at 2.
        /// SceneFrame, the position within the scene, picks the keyframes.
        /// </summary>
        private static void Animate(AviWriter Writer, ISceneHolder MyMovie, double Frame, double SceneFrame, double Rate, double MovieSpeed)
        {
            // loop through all movie clips until we find one that is playing, and has frames in it,
            // and also has at least one visible child, then add all visible child sounds

            double BaseTime = ((double)Frame / MovieSpeed) / 12;
            double Duration = 0;

            if (MyMovie.CurrentScene != null)
            {
                // Keyframes sit on whole frames. Truncating means several output frames (such as
                // 0.0 and 0.5 at 24 fps) share one integer, and only the first of them queues
                // sounds.
                int IntSceneFrame = (int)SceneFrame;
                bool PlaySound = false;

                if (IntSceneFrame != LastSoundFrame)
                {
                    PlaySound = true;
                }

                Frame SingleFrame = null;
                Frame NextFrame = null;

                for (int j = 0; j < MyMovie.CurrentScene.LayerCount; j++)
                {
                    for (int i = 0; i < MyMovie.CurrentScene[j].Count; i++)
                    {
                        Sprite CurrentSprite = MyMovie.CurrentScene[j][i];

                        if (CurrentSprite.Count <= 0)
                        {
                            continue;
                        }

                        if (CurrentSprite.CurrentFrame == null)
                        {
                            continue;
                        }

                        ILibraryItem MyObject = MyMovie.Library[CurrentSprite.ItemName];

                        if (PlaySound)
                        {
                            if (MyObject.Type == LibraryItemTypes.Sound)
                            {
                                // Walks every whole frame since the last queued one, so keyframes
                                // skipped between output frames at higher speeds still start. For
                                // example, LastSoundFrame 0 and IntSceneFrame 2 checks frames 1
                                // and 2.
                                for (int k = LastSoundFrame + 1; k <= IntSceneFrame; k++)
                                {
                                    SingleFrame = AVIExporter.GetSoundFrames(CurrentSprite, k, ref  NextFrame);
                                    if (SingleFrame != null)
                                    {
                                        SoundItem MySound = (SoundItem)MyObject;
                                        if (NextFrame != null)
                                        {
                                            // The sound's length is the gap to the next keyframe,
                                            // in the same units as BaseTime; keyframes at 12 and
                                            // 36 at speed 1 give 2.
                                            Duration = NextFrame.Time - SingleFrame.Time;
                                            Duration = Duration / MovieSpeed / 12;
                                            Writer.AddSound(BaseTime, Duration, SingleFrame.Loop, MySound.GetWaveFile());
                                        }
                                        else
                                        {
                                            // With no later keyframe, the sound is queued without
                                            // a length.
                                            Writer.AddSound(BaseTime, MySound.GetWaveFile());
                                        }
                                    }
                                }
                            }
                        }
                        // Visibility is tested after sounds are queued, so it only decides whether
                        // a timeline's nested sounds are added.
                        if (CurrentSprite.CurrentFrame.Visible == false)
                        {
                            continue;
                        }

                        if (MyObject.Type == LibraryItemTypes.Timeline)
                        {
                            AVIExporter.AddTimelineSounds(Writer, MyMovie, CurrentSprite, (Timeline)MyObject, Frame, SceneFrame, BaseTime, Rate, MovieSpeed);
                        }
                    }
                }

                // Recorded after all sprites are handled, so every sprite scans the same range of
                // frames.
                if (IntSceneFrame != LastSoundFrame)
                {
                    LastSoundFrame = IntSceneFrame;
                }
            }
        }

        /// <summary>
        /// Queues the sounds a nested timeline reaches between the frame recorded for
        /// TimelineSprite and its current frame. It steps forward or backward by the sign of
        /// MyTimeline.Speed * MovieSpeed, wrapping when the timeline loops. Every sound starts at
        /// Time, the parent's start time.
        /// </summary>
        private static void AddTimelineSounds(AviWriter Writer, ISceneHolder MyMovie, Sprite TimelineSprite, Timeline MyTimeline, double Frame, double SceneFrame, double Time, double Rate, double MovieSpeed)
        {
            TimelineState CurrentId = MyTimeline.GetIdDetails(TimelineSprite);
            int LastTime = -1;
            // The default sits one step before frame 0 in the playing direction, so the first walk
            // begins at 0: -1 then ++, or 1 then --.
            if ((MyTimeline.Speed * MovieSpeed) < 0)
            {
                LastTime = 1;
            }
            if (LastTimelineTimes.ContainsKey(TimelineSprite))
            {
                LastTime = LastTimelineTimes[TimelineSprite];
            }
            int CurrentTime = (int)CurrentId.Frame;

            bool PlaySound = false;

            if (CurrentTime != LastTime)
            {
                PlaySound = true;
            }

            if (MyTimeline.TimelineData.CurrentScene != null)
            {
                Frame SingleFrame = null;
                Frame NextFrame = null;

                // Clamped so the walk, which never passes LastTime when looping, can land on it
                // and stop.
                if (CurrentTime > MyTimeline.TimelineData.CurrentScene.LastTime)
                {
                    CurrentTime = MyTimeline.TimelineData.CurrentScene.LastTime;
                }

                for (int j = 0; j < MyTimeline.TimelineData.CurrentScene.LayerCount; j++)
                {
                    for (int i = 0; i < MyTimeline.TimelineData.CurrentScene[j].Count; i++)
                    {
                        Sprite CurrentSprite = MyTimeline.TimelineData.CurrentScene[j][i];

                        if (CurrentSprite.Count <= 0)
                        {
                            continue;
                        }

                        if (CurrentSprite.CurrentFrame == null)
                        {
                            continue;
                        }

                        // Nested sprites are looked up in the top movie's library.
                        ILibraryItem MyObject = MyMovie.Library[CurrentSprite.ItemName];

                        if (PlaySound)
                        {
                            if (MyObject.Type == LibraryItemTypes.Sound)
                            {
                                // Example, looping forward with LastTime 10, last recorded frame 9
                                // and current frame 2: k visits 10, wraps past 10 to 0, then 1 and
                                // 2, where it stops.
                                for (int k = LastTime; true; )
                                {
                                    if ((MyTimeline.Speed * MovieSpeed) > 0)
                                    {
                                        k++;
                                    }
                                    else
                                    {
                                        k--;
                                    }

                                    if (MyTimeline.Loop)
                                    {
                                        if ((MyTimeline.Speed * MovieSpeed) > 0)
                                        {
                                            if (k > MyTimeline.TimelineData.CurrentScene.LastTime)
                                            {
                                                k = 0;
                                            }
                                        }
                                        else if (k < 0)
                                        {
                                            k = MyTimeline.TimelineData.CurrentScene.LastTime;
                                        }
                                    }
                                    else if (k < 0 || k > MyTimeline.TimelineData.CurrentScene.LastTime)
                                    {
                                        break;
                                    }

                                    // Cleared on each step so the previous step's next keyframe
                                    // cannot carry over.
                                    NextFrame = null;
                                    SingleFrame = AVIExporter.GetTimelineSoundFrames(CurrentSprite, MyTimeline, k, MovieSpeed, ref NextFrame);
                                    if (SingleFrame != null)
                                    {
                                        SoundItem MySound = (SoundItem)MyObject;
                                        if (NextFrame != null)
                                        {
                                            double FrameGap = 0;
                                            double Duration = 0;

                                            if ((MyTimeline.Speed * MovieSpeed) > 0)
                                            {
                                                if (NextFrame.Time > SingleFrame.Time)
                                                {
                                                    FrameGap = NextFrame.Time - SingleFrame.Time;
                                                }
                                                else
                                                {
                                                    // The next keyframe wrapped to the start of the
                                                    // loop. For example, LastTime 20, keyframe 18 and
                                                    // next keyframe 2 give 2 + 20 - 18 = 4.
                                                    FrameGap = NextFrame.Time + MyTimeline.TimelineData.CurrentScene.LastTime - SingleFrame.Time;
                                                }
                                            }
                                            else
                                            {
                                                if (NextFrame.Time < SingleFrame.Time)
                                                {
                                                    FrameGap = SingleFrame.Time - NextFrame.Time;
                                                }
                                                else
                                                {
                                                    // Mirror of the forward wrap, for reverse play.
                                                    FrameGap = SingleFrame.Time - NextFrame.Time + MyTimeline.TimelineData.CurrentScene.LastTime;
                                                }
                                            }

                                            // Timeline units run at 12 per second, as in Animate.
                                            // For example, 4 units at speed 1 give about 0.333.
                                            Duration = FrameGap / Math.Abs((MovieSpeed * MyTimeline.Speed)) / 12;
                                            Writer.AddSound(Time, Duration, SingleFrame.Loop, MySound.GetWaveFile());
                                        }
                                        else
                                        {
                                            Writer.AddSound(Time, MySound.GetWaveFile());
                                        }
                                    }

                                    if (k == CurrentTime)
                                    {
                                        break;
                                    }
                                }
                                
                            }
                        }
                        if (CurrentSprite.CurrentFrame.Visible == false)
                        {
                            continue;
                        }

                        if (MyObject.Type == LibraryItemTypes.Timeline)
                        {
                            // Direction and rate compose, so a reversed timeline inside a reversed
                            // one plays forward.
                            AVIExporter.AddTimelineSounds(Writer, MyMovie, CurrentSprite, (Timeline)MyObject, Frame, SceneFrame, Time, Rate, MovieSpeed * MyTimeline.Speed);
                        }
                    }
                }
            }

            // Only a changed frame is stored, and the stored value is the clamped CurrentTime.
            if (PlaySound == true)
            {
                if (LastTimelineTimes.ContainsKey(TimelineSprite))
                {
                    LastTimelineTimes[TimelineSprite] = CurrentTime;
                }
                else
                {
                    LastTimelineTimes.Add(TimelineSprite, CurrentTime);
                }
            }
        }

        /// <summary>
        /// Returns the keyframe at exactly Time when it plays sound, with NextFrame set to the
        /// keyframe after it (null at the end). Returns null when that keyframe does not play or no
        /// keyframe sits at Time. Relies on ascending Time order: with keyframes 0, 12, 30 and Time
        /// 5, the scan stops at 12.
        /// </summary>
        private static Frame GetSoundFrames(Sprite MySprite, int Time, ref Frame NextFrame)
        {
            Frame Found = null;
            NextFrame = null;
            for (int i = 0; i < MySprite.Count; i++)
            {
                if (Found != null)
                {
                    NextFrame = MySprite[i];
                    break;
                }
                if (MySprite[i].Time == Time)
                {
                    if (MySprite[i].Play)
                    {
                        Found = MySprite[i];
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (MySprite[i].Time > Time)
                {
                    return null;
                }
            }

            return Found;
        }

        /// <summary>
        /// Same match as GetSoundFrames, but direction-aware. Playing forward, it scans upward and
        /// NextFrame is the later keyframe, wrapping to the first when the last one matches and the
        /// timeline loops. Playing backward, it scans downward, NextFrame is the earlier keyframe,
        /// and it wraps to the last.
        /// </summary>
        private static Frame GetTimelineSoundFrames(Sprite MySprite, Timeline MyTimeline, int Time, double MovieSpeed, ref Frame NextFrame)
        {
            Frame Found = null;
            NextFrame = null;

            if ((MyTimeline.Speed * MovieSpeed) > 0)
            {
                for (int i = 0; i < MySprite.Count; i++)
                {
                    // check to see if next frame found already
                    if (Found != null)
                    {
                        NextFrame = MySprite[i];
                        break;
                    }
                    if (MySprite[i].Time == Time)
                    {
                        if (MySprite[i].Play)
                        {
                            Found = MySprite[i];
                            if (i == (MySprite.Count - 1))
                            {
                                if (MyTimeline.Loop == true)
                                {
                                    NextFrame = MySprite[0];
                                    break;
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (MySprite[i].Time > Time)
                    {
                        return null;
                    }
                }
            }
            else
            {
                // Scanning from the end, a keyframe below Time means none matches, mirroring the
                // forward early exit.
                for (int i = MySprite.Count - 1; i >= 0; i--)
                {
                    // check to see if next frame found already
                    if (Found != null)
                    {
                        NextFrame = MySprite[i];
                        break;
                    }
                    if (MySprite[i].Time == Time)
                    {
                        if (MySprite[i].Play)
                        {
                            Found = MySprite[i];
                            if (i == 0)
                            {
                                if (MyTimeline.Loop == true)
                                {
                                    NextFrame = MySprite[MySprite.Count-1];
                                    break;
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (MySprite[i].Time < Time)
                    {
                        return null;
                    }
                }
            }

            return Found;
        }
    }
}
