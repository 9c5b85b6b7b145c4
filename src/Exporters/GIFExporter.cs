/*
 * Builds one animated image file from the frames in range by encoding each rendered frame as its
 * own image in memory and splicing the pieces into a single stream. ToGIF checks its input and
 * counts the frames in range for the progress dialog. It then renders each frame. The first
 * frame's leading bytes and a fixed extension block are written once, each frame's body follows a
 * fixed control block, and a closing byte follows the last frame. The splice assumes every
 * encoded frame has the same fixed-size lead-in.
 */
using System;
using System.IO;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Exporters
{
    class GIFExporter
    {
        /// <summary>
        /// Shows a message and returns false on a reversed range, a non-positive speed, a folder
        /// that cannot be created or a write failure. NewTestPage is set to the output folder
        /// before the folder is checked.
        /// </summary>
        public static bool ToGIF(HCForm NewParent, Movie MyMovie, string Name, string Folder, int StartFrame, int EndFrame, ref string NewTestPage, bool Debug)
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

            if (Folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) == false)
            {
                Folder = Folder + Path.DirectorySeparatorChar;
            }
            string OutputFolder = Folder;

            NewTestPage = OutputFolder;
            try
            {
                if (Directory.Exists(OutputFolder) == false)
                {
                    Directory.CreateDirectory(OutputFolder);
                }
            }
            catch (System.Exception ex)
            {
                MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + Folder + "\r\n\r\n" + ex.Message, Lang.Get("Export"), "Export");
                return false;
            }

            // Render position within the current scene; one output frame per timeline unit, before
            // speed is applied.
            double Time = 0;// start at zero
            double IncTime = 1;

            Scene OriginalScene = MyMovie.CurrentScene;

            AnimatedObjectDetails MyDetails = new AnimatedObjectDetails(MyMovie);

            FileStream stream = null;

            try
            {
                HCImage NewImage = null;
                HCGraphics NewGraphics = null;

                int ExportQuality = 100;
                int Width = (int)Math.Ceiling(ExportQuality / 100F * MyMovie.Width);
                int Height = (int)Math.Ceiling(ExportQuality / 100F * MyMovie.Height);

                double FrameCount = 0;

                // Runs on across scenes, so the range uses whole-movie positions; two scenes with
                // LastTime 9 at speed 1 give positions 0 to 19.
                double SceneFrame = 0;

                for (int scene = 0; scene < MyMovie.SceneCount; scene++)
                {
                    Scene CurrentScene = MyMovie[scene];

                    MyMovie.MoveToScene(CurrentScene);

                    Time = 0;

                    while (Time <= CurrentScene.LastTime)
                    {
                        if (SceneFrame >= StartFrame && SceneFrame <= EndFrame)
                        {
                            FrameCount++;
                        }
                        SceneFrame += 1 * MyMovie.Speed;
                        Time += IncTime * MyMovie.Speed;
                    }
                }

                if (NewParent != null)
                {
                    NewParent.DialogExportTotal = (int)FrameCount;
                }

                // Fixed block written once, straight after the first frame's lead-in.
                byte[] MiddleHeaders = new byte[19];
                byte[] MiddleIntro = new byte[8];

                MiddleHeaders[0] = 0x21;
                MiddleHeaders[1] = 0xFF;
                MiddleHeaders[2] = 0x0B;
                MiddleHeaders[3] = 0x4E;
                MiddleHeaders[4] = 0x45;
                MiddleHeaders[5] = 0x54;
                MiddleHeaders[6] = 0x53;
                MiddleHeaders[7] = 0x43;
                MiddleHeaders[8] = 0x41;
                MiddleHeaders[9] = 0x50;
                MiddleHeaders[10] = 0x45;
                MiddleHeaders[11] = 0x32;
                MiddleHeaders[12] = 0x2E;
                MiddleHeaders[13] = 0x30;
                MiddleHeaders[14] = 0x03;
                MiddleHeaders[15] = 0x01;
                MiddleHeaders[16] = 0x00;
                MiddleHeaders[17] = 0x00;
                MiddleHeaders[18] = 0x00;

                MiddleIntro[0] = 0x21;	// Extension Introducer
                MiddleIntro[1] = 0xF9;	// Graphic Control Extension
                MiddleIntro[2] = 0x04;	// Blocksize
                MiddleIntro[3] = 0x09;	// Packed Field
                MiddleIntro[4] = 0x08;	// Delaytime
                MiddleIntro[5] = 0x00;	// Delaytime
                MiddleIntro[6] = 0xFF;	// Transparent Index
                MiddleIntro[7] = 0x00;	// Block Terminator

                byte[] FrameBytes;

                BinaryWriter OutputStream;
                MemoryStream FrameStream;

                stream = HCIO.FileOpenWrite(OutputFolder + Name + ".gif");

                OutputStream = new BinaryWriter(stream);

                // One buffer is reused for every frame and emptied after each, so ToArray holds
                // only the current frame.
                FrameStream = new MemoryStream();

                SceneFrame = 0;

                for (int scene = 0; scene < MyMovie.SceneCount; scene++)
                {
                    Scene CurrentScene = MyMovie[scene];

                    MyMovie.MoveToScene(CurrentScene);

                    Time = 0;

                    while (Time <= CurrentScene.LastTime)
                    {
                        if (SceneFrame >= StartFrame && SceneFrame <= EndFrame)
                        {
                            NewImage = new HCImage(Width, Height);
                            NewGraphics = HCGraphics.FromImage(NewImage);
                            NewGraphics.VerySmooth();
                            MyMovie.Render(NewGraphics, new HCRectangle(0, 0, Width, Height), Time, null, false, false, false, true);

                            MyDetails.Update(IncTime * MyMovie.Speed, MyMovie.Speed);

                            NewGraphics.Dispose();
                            NewImage.Save(FrameStream, HCImageFormats.Gif);

                            FrameBytes = FrameStream.ToArray();

                            // Only the first frame in range contributes the lead-in: the first 781
                            // bytes of its encoding, which every later frame skips.
                            if (stream.Position == 0)
                            {
                                OutputStream.Write(FrameBytes, 0, 781);
                                OutputStream.Write(MiddleHeaders, 0, 19);
                            }

                            OutputStream.Write(MiddleIntro, 0, 8);

                            // Copies from the fixed offset up to, but not including, the
                            // encoding's last byte, so the pieces join into one stream.
                            OutputStream.Write(FrameBytes, 781, FrameBytes.Length - 782);

                            FrameStream.SetLength(0);

                            NewImage.Dispose();

                            if (NewParent != null)
                            {
                                NewParent.DialogExportProgress++;
                            }
                        }

                        SceneFrame += IncTime * MyMovie.Speed;
                        Time += IncTime * MyMovie.Speed;
                    }
                }

                // A single 0x3B byte ends the file after the last frame in range, also when the
                // range runs past the movie's last frame.
                OutputStream.Write((byte)0x3B);

                stream.Flush();
                stream.Close();
                OutputStream.Close();
            }
            catch (System.Exception ex)
            {
                MessageForm.Show(NewParent, Lang.Get("ErrorSaveGIF") + "\r\n\r\n" + OutputFolder + Name + ".gif\r\n\r\n" + ex.Message, Lang.Get("Export"), "Export");
                return false;
            }

            MyDetails.Reset();
            MyMovie.MoveToScene(OriginalScene);
            // On success the stream is already closed; this extra dispose ignores any error.
            if (stream != null)
            {
                try
                {
                    stream.Dispose();
                }
                catch
                {
                }
            }
            return true;
        }
    }
}
