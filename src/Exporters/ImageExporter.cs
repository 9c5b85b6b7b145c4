/*
 * Saves each frame in range as a numbered PNG, and provides ExporterImageDetails, a holder for
 * per-image export settings plus a running average of image sizes. ToImage checks its input and
 * counts the frames in range for progress. It then renders each frame onto a fresh image, filled
 * with the movie's background colour unless the movie is transparent, and saves it as Name
 * followed by its whole-movie position.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Exporters
{
    /// <summary>
    /// Settings held in public fields; the only logic is the running average of sizes.
    /// </summary>
    class ExporterImageDetails
    {
        public bool Preload = true;
        public int ImageQuality = 100;

        public double MaxZoom = 0;
        public double MaxZoomX = 0;
        public double MaxZoomY = 0;

        public double AveWidth = 0;
        public double AveHeight = 0;
        /// <summary>
        /// Absolute width-to-height ratio of the averages, or 1 before any height is recorded,
        /// which avoids dividing by zero.
        /// </summary>
        public double AveRatio
        {
            get
            {
                if (AveHeight == 0)
                {
                    return 1;
                }
                return Math.Abs(AveWidth / AveHeight);
            }
        }

        public bool HasRotate = false;
        public bool HasMouseOver = false;
        public bool HasOpacity = false;
        public bool Loader = false;
        public LibraryItemTypes ItemType = LibraryItemTypes.Movie;
        public bool IsShape = false;
        public bool BackgroundImage = false;

        public bool Embed = false;
        public ImageExport ImageExport = ImageExport.None;

        private int TotalAve = 0;
        /// <summary>
        /// Keeps a running mean without storing every size. After (100, 50) and (200, 150), the
        /// averages are 150 and 100 and AveRatio is 1.5.
        /// </summary>
        public void AddAverageSize(double NewWidth, double NewHeight)
        {
            double TotalWidth = AveWidth * TotalAve + NewWidth;
            double TotalHeight = AveHeight * TotalAve + NewHeight;

            TotalAve++;

            AveWidth = TotalWidth / TotalAve;
            AveHeight = TotalHeight / TotalAve;
        }
    }

    class ImageExporter
    {
        public static bool ToImage(HCForm NewParent, Movie MyMovie, string Name, string Folder, int StartFrame, int EndFrame, ref string NewTestPage, bool Debug)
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
                Folder = Folder + System.IO.Path.DirectorySeparatorChar;
            }
            string OutputFolder = Folder;

            // A multi-frame export goes into its own Name_ImageExport subfolder; a single frame is
            // saved straight into Folder.
            if (StartFrame < EndFrame)
            {
                OutputFolder = OutputFolder + Name + "_ImageExport" + System.IO.Path.DirectorySeparatorChar;
            }

            // Reports the folder the images go into, set before that folder is created.
            NewTestPage = OutputFolder;

            try
            {
                if (System.IO.Directory.Exists(OutputFolder) == false)
                {
                    System.IO.Directory.CreateDirectory(OutputFolder);
                }
            }
            catch (System.Exception ex)
            {
                MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + OutputFolder + "\r\n\r\n" + ex.Message, Lang.Get("Export"), "Export");
                return false;
            }

            AnimatedObjectDetails MyDetails = new AnimatedObjectDetails(MyMovie);

            double Time = 0;
            double IncTime = 1;

            Scene OriginalScene = MyMovie.CurrentScene;

            HCImage NewImage = null;
            HCGraphics NewGraphics = null;
            double Frame = 0;

            try
            {
                int ExportQuality = 100;
                int Width = (int)Math.Ceiling(ExportQuality / 100F * MyMovie.Width);
                int Height = (int)Math.Ceiling(ExportQuality / 100F * MyMovie.Height);

                // Whole-movie position across scenes, used both for the range test and in file
                // names.
                Frame = 0;

                int FrameCount = 0;

                for (int scene = 0; scene < MyMovie.SceneCount; scene++)
                {
                    Scene CurrentScene = MyMovie[scene];

                    MyMovie.MoveToScene(CurrentScene);

                    Time = 0;

                    while (Time <= CurrentScene.LastTime)
                    {
                        // Counts with the same stepping as the save loop, so the progress total
                        // matches the number of files written.
                        if (Frame >= StartFrame && Frame <= EndFrame)
                        {
                            FrameCount++;
                        }

                        Frame += 1 * MyMovie.Speed;
                        Time += IncTime * MyMovie.Speed;
                    }
                }

                if (NewParent != null)
                {
                    NewParent.DialogExportTotal = FrameCount;
                }

                Frame = 0;

                for (int scene = 0; scene < MyMovie.SceneCount; scene++)
                {
                    Scene CurrentScene = MyMovie[scene];

                    MyMovie.MoveToScene(CurrentScene);

                    Time = 0;

                    while (Time <= CurrentScene.LastTime)
                    {
                        if (Frame >= StartFrame && Frame <= EndFrame)
                        {

                            NewImage = new HCImage(Width, Height);
                            NewGraphics = HCGraphics.FromImage(NewImage);
                            // Transparent movies keep the new image's initial pixels as the
                            // background.
                            if (MyMovie.TransparentBackground == false)
                            {
                                NewGraphics.Clear(MyMovie.BackColor);
                            }
                            NewGraphics.VerySmooth();
                            MyMovie.Render(NewGraphics, new HCRectangle(0, 0, Width, Height), Time, null, false, true, false, true);

                            MyDetails.Update(IncTime * MyMovie.Speed, MyMovie.Speed);

                            NewGraphics.Dispose();
                            NewGraphics = null;
                            // Frame is a double, so the name carries its text form, for example
                            // Walk12.png.
                            NewImage.Save(OutputFolder + Name + Frame.ToString() + ".png", HCImageFormats.Png);
                            NewImage.Dispose();
                            NewImage = null;

                            if (NewParent != null)
                            {
                                NewParent.DialogExportProgress++;
                            }
                        }
                        Frame += IncTime * MyMovie.Speed;
                        Time += IncTime * MyMovie.Speed;
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (NewGraphics != null)
                {
                    NewGraphics.Dispose();
                }
                if (NewImage != null)
                {
                    NewImage.Dispose();
                }
                MessageForm.Show(NewParent, Lang.Get("ErrorSaveImage") + "\r\n\r\n" + OutputFolder + Name + Frame.ToString() + ".png\r\n\r\n" + ex.Message, Lang.Get("Export"), "Export");
                MyDetails.Reset();
                MyMovie.MoveToScene(OriginalScene);
                return false;
            }

            // Reached only when every image was saved; it resets the animated details and returns
            // the movie to its starting scene.
            MyDetails.Reset();
            MyMovie.MoveToScene(OriginalScene);
            return true;
        }
    }
}
