/*
 * Starts the application. With the arguments ExportHTML and a movie path, it only exports that
 * movie to web files and exits without opening a window. Otherwise it loads icons, hooks the
 * dialog drawing callbacks and hands control to HCProgram.Start with the main form type. A
 * ThreadAbortException escaping startup is swallowed.
 */
using System;
using System.Windows.Forms;
using Drarevex.Common;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using DalraNia.Exporters;
using Drarevex.Core.Debugging;

namespace DalraNia {
    internal static class Program {
        #region Methods

        [STAThread]
        private static void Main(string[] Args) {
            try {
                // Export mode needs at least two arguments, and the first must equal ExportHTML
                // exactly, case included. Any further arguments are ignored.
                if (Args.Length > 1) {
                    if (Args[0] == "ExportHTML") {
                        ExportHTML(Args[1]);
                        return;
                    }
                }
                Icons.Load();
                Art.OnDrawDialogBack += DrawDialog.Render;
                Art.OnMeasureDialogMenu += DrawDialog.MenuBounds;
                HCProgram.Start(Args, "Animator", "AN", typeof(Program), typeof(AnimatorForm));
            } catch (System.Threading.ThreadAbortException) { }
        }
        /// <summary>
        /// Strips one pair of surrounding quotes and loads the movie. It exports into an ExportHTML
        /// folder beside the file, using the file name for the page and the file name plus _Media
        /// for the media. For example, a movie named Intro in D:\work exports to D:\work\ExportHTML
        /// with text Intro and media Intro_Media. Any failure is shown in an error message box.
        /// </summary>
        private static void ExportHTML(String Filename) {
            try {
                if (Filename.StartsWith("\"") && Filename.EndsWith("\"")) {
                    Filename = Filename.Substring(1, Filename.Length - 2);
                }
                String OnlyFilename = System.IO.Path.GetFileNameWithoutExtension(Filename);

                Movie MyMovie = new Movie();
                MyMovie.Load(null, Filename);
                String Location = null;

                String ReplaceText, ReplaceName, SaveLocation;
                ReplaceText = OnlyFilename;
                ReplaceName = OnlyFilename + "_Media";

                SaveLocation = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Filename)) + System.IO.Path.DirectorySeparatorChar + "ExportHTML";

                HTMLExporter.ToHtml(null, MyMovie, ReplaceText, SaveLocation, ReplaceName
                    , "DynamicFrameRate"
                    , "Hz16"
                    , false, false, false, ref Location);
                
            } catch (Exception e) {
                MessageForm.Show(e.ToString(), "Error");
            }
        }
        #endregion
    }
}
