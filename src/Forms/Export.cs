/*
 * Builds and runs a single shared export dialog in which each output format has its own tab of
 * property controls, all filled from stored settings, and the Export button runs the handler of
 * whichever tab is selected. Every handler follows the same path: copy the control values into the
 * matching fields, settle the output folder, copy that folder into all tabs, put the dialog into
 * its export state while the format's exporter runs, and only if the exporter reports success
 * write the settings, close the dialog and optionally open the result. All tabs share one output
 * folder unless AllowIndividualOutput is on, in which case the movie's own folder is used when it
 * exists. Field initializers load every remembered value before the constructor body reads them,
 * and MyForm holds the one live instance until it is disposed.
 */
using System;
using System.IO;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.Utilities;
using DalraNia.Exporters;
namespace DalraNia.Forms
{
	/// <summary>
	/// Dialog form whose controls are all created as field initializers and wired up in the
	/// constructor; Create hands out one shared instance instead of building a new window each
	/// time.
	/// </summary>
	internal class Export : HCForm
	{
		/// <summary>
		/// Movie being exported; SetMovie replaces it when the shared form is reused, and the
		/// export handlers write its OutputFolder when individual output is allowed.
		/// </summary>
		private Movie MyMovie;
		/// <summary>
		/// Name passed unchanged to every exporter along with the movie.
		/// </summary>
		private string MyName;
		
		/// <summary>
		/// Returns the single live dialog. The first call builds it and hooks Disposed so the
		/// static reference is cleared later; later calls point the existing form at the new movie
		/// and call LoadMax instead of building a second window, so values typed but not exported
		/// stay in the controls.
		/// </summary>
		public static Export Create(Movie NewMovie, string NewName)
		{
			if (MyForm == null) 
			{
				MyForm = new Export(NewMovie, NewName);
				MyForm.Disposed += MyForm_Disposed;
			} 
			else
			{
				MyForm.SetMovie(NewMovie, NewName);
				MyForm.LoadMax();
			}
			return MyForm;
		}
		/// <summary>
		/// Holds the instance handed out by Create; it is null before the first call and again
		/// after disposal.
		/// </summary>
		private static Export MyForm;
		/// <summary>
		/// Clearing the reference here makes the next Create build a fresh form instead of
		/// returning a disposed one.
		/// </summary>
		private static void MyForm_Disposed(object sender, EventArgs e)
		{
			MyForm = null;
		}
		
		/// <summary>
		/// Read from settings on every access, so a change to AllowIndividualOutput takes effect on
		/// the next export or folder lookup without rebuilding the dialog.
		/// </summary>
		private bool AllowIndividualOutput {
			get { return SoftwareSettings.GetBoolean("AllowIndividualOutput", false); }
		}
		
		/// <summary>
		/// Picks the folder the exporters write to. It starts with the shared MyOutputValue and
		/// uses the movie's OutputFolder instead only when individual output is allowed, that
		/// folder is non-empty and it exists on disk. For example, with the setting off the movie's
		/// folder is ignored even if it exists; with the setting on and the folder deleted, the
		/// shared folder is used. Any exception during the check also leaves the shared folder.
		/// </summary>
		private string GetOutputFolder(Movie NewMovie)
		{
			string FinalOutput = MyOutputValue;
			if (!String.IsNullOrEmpty(NewMovie.OutputFolder) && AllowIndividualOutput) {
				try {
					if (Directory.Exists(NewMovie.OutputFolder)) {
						FinalOutput = NewMovie.OutputFolder;
					}
				} catch { }
			}
			return FinalOutput;
		}
		
		/// <summary>
		/// Writes the same resolved folder into every tab's output control, including tabs never
		/// added to MyTabs, so whichever tab is shown displays the folder the next export will use.
		/// </summary>
		private void UpdateOutputFolders()
		{
			string NewOutput = GetOutputFolder(MyMovie);
			MyHTMLOutput.Value = NewOutput;
			MyJavaScriptOutput.Value = NewOutput;
			MyWidgetOutput.Value = NewOutput;
			MyImageOutput.Value = NewOutput;
			MyGIFOutput.Value = NewOutput;
			MyAVIOutput.Value = NewOutput;
		}
		
		/// <summary>
		/// Points the dialog at another movie without rebuilding it. All six frame maxima follow
		/// the new frame count, and tabs whose remembered All field is true get their range reset
		/// to the whole movie. The check reads the remembered fields, which only an export or
		/// construction updates, not the current check boxes.
		/// </summary>
		public void SetMovie(Movie NewMovie, string NewName)
		{
			MyMovie = NewMovie;
			MyName = NewName;
			UpdateOutputFolders();
			int TotalFrames = NewMovie.TotalFrames;
            // For example, moving from a 200-frame movie to a 50-frame one sets all six maxima to
            // 50.
            MyImageStartFrame.Max = TotalFrames;
            MyImageEndFrame.Max = TotalFrames;
            MyAVIStartFrame.Max = TotalFrames;
            MyAVIEndFrame.Max = TotalFrames;
            MyGIFStartFrame.Max = TotalFrames;
            MyGIFEndFrame.Max = TotalFrames;
            if (MyImageAllValue) {
            	MyImageStartFrame.Value = 0;
            	MyImageEndFrame.Value = TotalFrames;
            }
            if (MyAVIAllValue) {
            	MyAVIStartFrame.Value = 0;
            	MyAVIEndFrame.Value = TotalFrames;
            }
            if (MyGIFAllValue) {
            	MyGIFStartFrame.Value = 0;
            	MyGIFEndFrame.Value = TotalFrames;
            }
		}
		
		/// <summary>
		/// Builds every tab from the stored settings. Field initializers have already run when this
		/// body starts, so GetOutputFolder can read MyOutputValue and each control can be filled
		/// from its matching Value field.
		/// </summary>
		public Export(Movie NewMovie, string NewName) : base(true, false)
		{
			// Rendering stays off while controls are added and sized, and it is switched back on
			// as the last step.
			Rendering = false;
			int TotalFrames = NewMovie.TotalFrames;
			// Resolved once here and copied into every tab's output control below.
			string OutputFolder = GetOutputFolder(NewMovie);
			Icon = ImageManager.GetIconFromImage("Export");
			MyMovie = NewMovie;
			MyName = NewName;
			// OnDialogButton handles these two buttons by the ids "Export" and "OpenOutputFolder".
			AddDefaultDialogButton(DialogButtonTypes.Export);
			AddDialogButton(DialogButtonTypes.OpenOutputFolder);
			Controls.Add(MyTabs);
            MyHTML.Fill = true;
            MyJavaScript.Fill = true;
            MyWidget.Fill = true;
            MyImage.Fill = true;
            MyGIF.Fill = true;
            MyAVI.Fill = true;
            // The second argument is the page id that OnDialogButton, the tab restore loop and the
            // TabSelected setting compare against.
            MyTabs.AddPage(new LangText("~HTML"), "HTML", "HTML", false, MyHTML);
			MyHTML.Controls.Add(MyHTMLExport);
			MyHTML.Controls.Add(MyHTMLFrameRate);
			MyHTML.Controls.Add(MyHTMLImageFolder);
			MyHTML.Controls.Add(MyHTMLOutput); 
			MyHTML.Controls.Add(MyHTMLWebApp);
			MyHTML.Controls.Add(MyHTMLOfflineCache);
			MyHTML.Controls.Add(MyHTMLShowErrors);       
			MyHTML.Controls.Add(MyHTMLPlay);  
			// LMHTML arranges this page and, through FindHeight, also sets the height of the whole
			// dialog.
			LMHTML.AddInput(MyHTMLExport);
			LMHTML.AddInput(MyHTMLFrameRate);
			LMHTML.AddInput(MyHTMLImageFolder);
			LMHTML.AddInput(MyHTMLOutput);
			LMHTML.AddInput(MyHTMLWebApp);
			LMHTML.AddInput(MyHTMLOfflineCache);
			LMHTML.AddInput(MyHTMLShowErrors);
			LMHTML.AddInput(MyHTMLPlay);
			MyHTML.SizeChanged += MyHTML_SizeChanged;
			MyHTMLImageFolder.Value = MyHTMLImageFolderValue;
			MyHTMLImageFolder.Name = new LangText("~ImageFolder");
			MyHTMLImageFolder.Help = new LangText("~ImageFolderHelp");
			// Seven choices, the same on the HTML, script and widget tabs; the stored value
			// defaults to DynamicFrameRate.
			MyHTMLFrameRate.Choice = new LangText[] { new LangText("~DynamicFrameRate"), new LangText("12"), new LangText("18"), new LangText("24"), new LangText("36"), new LangText("48"), new LangText("~MaxFrameRate") };
			MyHTMLFrameRate.Value = MyHTMLFrameRateValue;
			MyHTMLFrameRate.Name = new LangText("~FrameRate");
			MyHTMLFrameRate.Help = new LangText("~FrameRateHelp");
			MyHTMLExport.Choice = new LangText[] { new LangText("~ExportHTMLMedia"), new LangText("~ExportHTMLOnly"), new LangText("~ExportClean") };
			MyHTMLExport.Value = MyHTMLExportValue;
			MyHTMLExport.Name = new LangText("~ExportType");
			MyHTMLExport.Help = new LangText("~ExportTypeHelp");
			MyHTMLOutput.Value = OutputFolder;
			MyHTMLOutput.Name = new LangText("~OutputFolder");
			MyHTMLOutput.Help = new LangText("~OutputFolderHelp");
			MyHTMLShowErrors.Value = MyHTMLShowErrorsValue;
			MyHTMLShowErrors.Name = new LangText("~ShowErrors");
			MyHTMLShowErrors.Help = new LangText("~ShowErrorsHelp");
			MyHTMLPlay.Value = MyHTMLPlayValue;
			MyHTMLPlay.Name = new LangText("~PlayAfterExport");
			MyHTMLPlay.Help = new LangText("~PlayAfterExportHelp");
			MyHTMLWebApp.Value = MyHTMLWebAppValue;
			MyHTMLWebApp.Name = new LangText("~WebApp");
			MyHTMLWebApp.Help = new LangText("~WebAppHelp");
			MyHTMLOfflineCache.Value = MyHTMLOfflineCacheValue;
			MyHTMLOfflineCache.Name = new LangText("~OfflineCache");
			MyHTMLOfflineCache.Help = new LangText("~OfflineCacheHelp");
			// The script tab is added only when Tools.IsDebugPC and Keyboard.F5 are both true
			// while the dialog is built. When it is not added, its controls still exist and still
			// receive folders from UpdateOutputFolders, but the user never sees them.
			if (Tools.IsDebugPC && Keyboard.F5) {
	            MyTabs.AddPage(new LangText("~JavaScript"), "JavaScript", "Script", false, MyJavaScript);
				MyJavaScript.Controls.Add(MyJavaScriptExport);
				MyJavaScript.Controls.Add(MyJavaScriptFrameRate);
				MyJavaScript.Controls.Add(MyJavaScriptImageFolder);
				MyJavaScript.Controls.Add(MyJavaScriptOutput); 
				MyJavaScript.Controls.Add(MyJavaScriptWebApp);
				MyJavaScript.Controls.Add(MyJavaScriptOfflineCache);
				MyJavaScript.Controls.Add(MyJavaScriptShowErrors);       
				MyJavaScript.Controls.Add(MyJavaScriptPlay);  
				LMJavaScript.AddInput(MyJavaScriptExport);
				LMJavaScript.AddInput(MyJavaScriptFrameRate);
				LMJavaScript.AddInput(MyJavaScriptImageFolder);
				LMJavaScript.AddInput(MyJavaScriptOutput);
				LMJavaScript.AddInput(MyJavaScriptWebApp);
				LMJavaScript.AddInput(MyJavaScriptOfflineCache);
				LMJavaScript.AddInput(MyJavaScriptShowErrors);
				LMJavaScript.AddInput(MyJavaScriptPlay);
				MyJavaScript.SizeChanged += MyJavaScript_SizeChanged;
				MyJavaScriptImageFolder.Value = MyJavaScriptImageFolderValue;
				MyJavaScriptImageFolder.Name = new LangText("~ImageFolder");
				MyJavaScriptImageFolder.Help = new LangText("~ImageFolderHelp");
				MyJavaScriptFrameRate.Choice = new LangText[] { new LangText("~DynamicFrameRate"), new LangText("12"), new LangText("18"), new LangText("24"), new LangText("36"), new LangText("48"), new LangText("~MaxFrameRate") };
				MyJavaScriptFrameRate.Value = MyJavaScriptFrameRateValue;
				MyJavaScriptFrameRate.Name = new LangText("~FrameRate");
				MyJavaScriptFrameRate.Help = new LangText("~FrameRateHelp");
				MyJavaScriptExport.Choice = new LangText[] { new LangText("~ExportHTMLMedia"), new LangText("~ExportHTMLOnly"), new LangText("~ExportClean") };
				MyJavaScriptExport.Value = MyJavaScriptExportValue;
				MyJavaScriptExport.Name = new LangText("~ExportType");
				MyJavaScriptExport.Help = new LangText("~ExportTypeHelp");
				MyJavaScriptOutput.Value = OutputFolder;
				MyJavaScriptOutput.Name = new LangText("~OutputFolder");
				MyJavaScriptOutput.Help = new LangText("~OutputFolderHelp");
				MyJavaScriptShowErrors.Value = MyJavaScriptShowErrorsValue;
				MyJavaScriptShowErrors.Name = new LangText("~ShowErrors");
				MyJavaScriptShowErrors.Help = new LangText("~ShowErrorsHelp");
				MyJavaScriptPlay.Value = MyJavaScriptPlayValue;
				MyJavaScriptPlay.Name = new LangText("~PlayAfterExport");
				MyJavaScriptPlay.Help = new LangText("~PlayAfterExportHelp");
				MyJavaScriptWebApp.Value = MyJavaScriptWebAppValue;
				MyJavaScriptWebApp.Name = new LangText("~WebApp");
				MyJavaScriptWebApp.Help = new LangText("~WebAppHelp");
				MyJavaScriptOfflineCache.Value = MyJavaScriptOfflineCacheValue;
				MyJavaScriptOfflineCache.Name = new LangText("~OfflineCache");
				MyJavaScriptOfflineCache.Help = new LangText("~OfflineCacheHelp");
			}
			// The widget tab depends only on Keyboard.F5 at construction time; because Create
			// reuses the form, the set of tabs stays as first built until the form is disposed.
			if (Keyboard.F5) {
	            MyTabs.AddPage(new LangText("~Widget"), "Widget", "Widget", false, MyWidget);
				MyWidget.Controls.Add(MyWidgetFrameRate);
				MyWidget.Controls.Add(MyWidgetOrientation);
				MyWidget.Controls.Add(MyWidgetPlugins);
				MyWidget.Controls.Add(MyWidgetSplash);
				MyWidget.Controls.Add(MyWidgetOutput); 
				MyWidget.Controls.Add(MyWidgetFileExtension);
				MyWidget.Controls.Add(MyWidgetShowErrors);       
				MyWidget.Controls.Add(MyWidgetPlay);  
				LMWidget.AddInput(MyWidgetFrameRate);
				LMWidget.AddInput(MyWidgetOrientation);
				LMWidget.AddInput(MyWidgetPlugins);
				LMWidget.AddInput(MyWidgetSplash);
				LMWidget.AddInput(MyWidgetOutput);
				LMWidget.AddInput(MyWidgetFileExtension);
				LMWidget.AddInput(MyWidgetShowErrors);
				LMWidget.AddInput(MyWidgetPlay);
				MyWidget.SizeChanged += MyWidget_SizeChanged;
				MyWidgetFrameRate.Choice = new LangText[] { new LangText("~DynamicFrameRate"), new LangText("12"), new LangText("18"), new LangText("24"), new LangText("36"), new LangText("48"), new LangText("~MaxFrameRate") };
				MyWidgetFrameRate.Value = MyWidgetFrameRateValue;
				MyWidgetFrameRate.Name = new LangText("~FrameRate");
				MyWidgetFrameRate.Help = new LangText("~FrameRateHelp");
				// The extension choice includes None as a third option; the stored value defaults
				// to .wgt.
				MyWidgetFileExtension.Choice = new LangText[] { new LangText(".wgt"), new LangText(".zip"), new LangText("~None") };
				MyWidgetFileExtension.Value = MyWidgetFileExtensionValue;
				MyWidgetFileExtension.Name = new LangText("~WidgetFileExtension");
				MyWidgetFileExtension.Help = new LangText("~WidgetFileExtensionHelp");
				MyWidgetOrientation.Choice = new LangText[] { new LangText("~OrientationDefault"), new LangText("~OrientationLandscape"), new LangText("~OrientationPortrait") };
				// A stored orientation of exactly "OrientationPortait" becomes OrientationDefault
				// before it is shown; the new value stays in the field and is saved on the next
				// successful widget export.
				if (MyWidgetOrientationValue == "OrientationPortait") {
					MyWidgetOrientationValue = "OrientationDefault";
				}
				MyWidgetOrientation.Value = MyWidgetOrientationValue;
				MyWidgetOrientation.Name = new LangText("~WidgetOrientation");
				MyWidgetOrientation.Help = new LangText("~WidgetOrientationHelp");
				MyWidgetOutput.Value = OutputFolder;
				MyWidgetOutput.Name = new LangText("~OutputFolder");
				MyWidgetOutput.Help = new LangText("~OutputFolderHelp");
				MyWidgetShowErrors.Value = MyWidgetShowErrorsValue;
				MyWidgetShowErrors.Name = new LangText("~ShowErrors");
				MyWidgetShowErrors.Help = new LangText("~ShowErrorsHelp");
				MyWidgetPlay.Value = MyWidgetPlayValue;
				MyWidgetPlay.Name = new LangText("~ShowAfterExport");
				MyWidgetPlay.Help = new LangText("~ShowAfterExportHelp");
				MyWidgetPlugins.Value = MyWidgetPluginsValue;
				MyWidgetPlugins.Name = new LangText("~WidgetPlugins");
				MyWidgetPlugins.Help = new LangText("~WidgetPluginsHelp");
				MyWidgetSplash.Value = MyWidgetSplashValue;
				MyWidgetSplash.Name = new LangText("~WidgetSplash");
				MyWidgetSplash.Help = new LangText("~WidgetSplashHelp");
			}
            // The image tab offers a frame range, the All option that overrides it, the output
            // folder and whether to open the result.
            MyTabs.AddPage(new LangText("~Image"), "Image", "Image", false, MyImage);
            MyImage.Controls.Add(MyImageAll);
			MyImage.Controls.Add(MyImageStartFrame);
			MyImage.Controls.Add(MyImageEndFrame);
            MyImage.Controls.Add(MyImageOutput); 
            MyImage.Controls.Add(MyImagePlay);
			LMImage.AddInput(MyImageAll);        
			LMImage.AddInput(MyImageStartFrame);        
			LMImage.AddInput(MyImageEndFrame);        
			LMImage.AddInput(MyImageOutput); 
			LMImage.AddInput(MyImagePlay); 
			// The range runs from 0 to the movie's TotalFrames, so for a 120-frame movie both
			// start and end accept 0 through 120; the stored frame is applied after the range is
			// set.
			MyImageStartFrame.Max = TotalFrames;
			MyImageStartFrame.Min = 0;
			MyImageStartFrame.Value = MyImageStartFrameValue;
			MyImageStartFrame.Name = new LangText("~StartFrame");
			MyImageStartFrame.Help = new LangText("~StartFrameHelp");
			MyImageEndFrame.Max = TotalFrames;
			MyImageEndFrame.Min = 0;
			MyImageEndFrame.Value = MyImageEndFrameValue;
			MyImageEndFrame.Name = new LangText("~EndFrame");
			MyImageEndFrame.Help = new LangText("~EndFrameHelp");
			MyImageOutput.Value = OutputFolder;
			MyImageOutput.Name = new LangText("~OutputFolder");
			MyImageOutput.Help = new LangText("~OutputFolderHelp");
			MyImagePlay.Value = MyImagePlayValue;
			MyImagePlay.Name = new LangText("~ShowAfterExport");
			MyImagePlay.Help = new LangText("~ShowAfterExportHelp");
			MyImageAll.Value = MyImageAllValue;
			MyImageAll.Name = new LangText("~AllFrames");
			MyImageAll.Help = new LangText("~AllFramesHelp");
			// OnChanged keeps the range controls enabled only while All is off; calling the
			// handler once directly applies that state to the loaded value right away.
			MyImageAll.OnChanged += MyImageAll_OnChanged;
			MyImageAll_OnChanged(MyImageAll);
			MyImage.SizeChanged += MyImage_SizeChanged;
            // The GIF tab has the same layout and rules as the image tab.
            MyTabs.AddPage(new LangText("~GIF"), "GIF", "GIF", false, MyGIF);
            MyGIF.Controls.Add(MyGIFAll);
			MyGIF.Controls.Add(MyGIFStartFrame);
			MyGIF.Controls.Add(MyGIFEndFrame);
            MyGIF.Controls.Add(MyGIFOutput); 
            MyGIF.Controls.Add(MyGIFPlay);
			LMGIF.AddInput(MyGIFAll);
			LMGIF.AddInput(MyGIFStartFrame);        
			LMGIF.AddInput(MyGIFEndFrame);        
			LMGIF.AddInput(MyGIFOutput); 
			LMGIF.AddInput(MyGIFPlay);
			MyGIFStartFrame.Max = TotalFrames;
			MyGIFStartFrame.Min = 0;
			MyGIFStartFrame.Value = MyGIFStartFrameValue;
			MyGIFStartFrame.Name = new LangText("~StartFrame");
			MyGIFStartFrame.Help = new LangText("~StartFrameHelp");
			MyGIFEndFrame.Max = TotalFrames;
			MyGIFEndFrame.Min = 0;
			MyGIFEndFrame.Value = MyGIFEndFrameValue;
			MyGIFEndFrame.Name = new LangText("~EndFrame");
			MyGIFEndFrame.Help = new LangText("~EndFrameHelp");
			MyGIFOutput.Value = OutputFolder;
			MyGIFOutput.Name = new LangText("~OutputFolder");
			MyGIFOutput.Help = new LangText("~OutputFolderHelp");
			MyGIFPlay.Value = MyGIFPlayValue;
			MyGIFPlay.Name = new LangText("~ShowAfterExport");
			MyGIFPlay.Help = new LangText("~ShowAfterExportHelp");
			MyGIFAll.Value = MyGIFAllValue;
			MyGIFAll.Name = new LangText("~AllFrames");
			MyGIFAll.Help = new LangText("~AllFramesHelp");
			MyGIFAll.OnChanged += MyGIFAll_OnChanged;
			MyGIFAll_OnChanged(MyGIFAll);
			MyGIF.SizeChanged += MyGIF_SizeChanged;
            // The video tab adds a frame-rate control ahead of the All option and range.
            MyTabs.AddPage(new LangText("~AVI"), "AVI", "Video", false, MyAVI);
			MyAVI.Controls.Add(MyAVIFrameRate);
			MyAVI.Controls.Add(MyAVIAll);
			MyAVI.Controls.Add(MyAVIStartFrame);
			MyAVI.Controls.Add(MyAVIEndFrame);
			MyAVI.Controls.Add(MyAVIOutput); 
			MyAVI.Controls.Add(MyAVIPlay);
			LMAVI.AddInput(MyAVIFrameRate);
			LMAVI.AddInput(MyAVIAll);
			LMAVI.AddInput(MyAVIStartFrame);
			LMAVI.AddInput(MyAVIEndFrame);        
			LMAVI.AddInput(MyAVIOutput); 
			LMAVI.AddInput(MyAVIPlay);        
			// Video frame rate is an integer from 1 to 50 with a default of 12, unlike the fixed
			// choice list on the web tabs.
			MyAVIFrameRate.Max = 50;
			MyAVIFrameRate.Min = 1;
			MyAVIFrameRate.Value = MyAVIFrameRateValue;
			MyAVIFrameRate.Name = new LangText("~FrameRate");
			MyAVIFrameRate.Help = new LangText("~FrameRateHelp");
			MyAVIStartFrame.Max = TotalFrames;
			MyAVIStartFrame.Min = 0;
			MyAVIStartFrame.Value = MyAVIStartFrameValue;
			MyAVIStartFrame.Name = new LangText("~StartFrame");
			MyAVIStartFrame.Help = new LangText("~StartFrameHelp");
			MyAVIEndFrame.Max = TotalFrames;
			MyAVIEndFrame.Min = 0;
			MyAVIEndFrame.Value = MyAVIEndFrameValue;
			MyAVIEndFrame.Name = new LangText("~EndFrame");
			MyAVIEndFrame.Help = new LangText("~EndFrameHelp");
			MyAVIOutput.Value = OutputFolder;
			MyAVIOutput.Name = new LangText("~OutputFolder");
			MyAVIOutput.Help = new LangText("~OutputFolderHelp");
			MyAVIPlay.Value = MyAVIPlayValue;
			MyAVIPlay.Name = new LangText("~PlayAfterExport");
			MyAVIPlay.Help = new LangText("~PlayAfterExportHelp");
			MyAVIAll.Value = MyAVIAllValue;
			MyAVIAll.Name = new LangText("~AllFrames");
			MyAVIAll.Help = new LangText("~AllFramesHelp");
			MyAVIAll.OnChanged += MyAVIAll_OnChanged;
			MyAVIAll_OnChanged(MyAVIAll);
			MyAVI.SizeChanged += MyAVI_SizeChanged;
			// When All was stored as on, the start and end controls show 0 and the full frame
			// count instead of the remembered numbers. The remembered numbers stay in their fields
			// and are written back on the next successful export.
			if (MyImageAllValue) {
            	MyImageStartFrame.Value = 0;
            	MyImageEndFrame.Value = TotalFrames;
            }
            if (MyAVIAllValue) {
            	MyAVIStartFrame.Value = 0;
            	MyAVIEndFrame.Value = TotalFrames;
            }
            if (MyGIFAllValue) {
            	MyGIFStartFrame.Value = 0;
            	MyGIFEndFrame.Value = TotalFrames;
            }
            // Reselects the last used tab by id. If the saved id belongs to a tab that was not
            // added this time, such as the widget tab without F5, the default selection is kept.
            for (int i = 0; i < MyTabs.Count; i++) {
            	if (MyTabs[i].Id == MyTabSelected) {
            		MyTabs.SelectedIndex = i;
            		break;
            	}
            }
            // Shows the page for the index chosen above.
            MyTabs.SelectPage();
            // Subscribed only after the restore so that restoring the selection does not itself
            // write TabSelected and save settings.
            MyTabs.OnSelectedIndexChanged += MyTabs_SelectedIndexChanged;
            CenterParent();
            Text = Lang.Get("Export");
            // Width is fixed at 600 and the height comes from FindHeight; MinimumSize then makes
            // this outer size the smallest the user can resize to.
            SetInnerSize(new HCSize(600, FindHeight(600)));
            MinimumSize = new HCSize(Width, Height);
            LoadMax(true);
            // Interface size and language changes both recompute the height, since either can
            // change how tall the HTML layout measures.
            Art.OnInterfaceSizeChanged += Art_OnInterfaceSizeChanged;
            DrarevexSettings.OnLanguageChanged += DrarevexSettings_OnLanguageChanged;
            Disposed += delegate {
                Art.OnInterfaceSizeChanged -= Art_OnInterfaceSizeChanged;
                DrarevexSettings.OnLanguageChanged -= DrarevexSettings_OnLanguageChanged;
            };
            Rendering = true;
		}
		
		/// <summary>
		/// One layout manager per page; each is filled in the constructor and arranged by its
		/// page's SizeChanged handler.
		/// </summary>
		private LayoutManager LMHTML = new LayoutManager();
		private LayoutManager LMJavaScript = new LayoutManager();
		private LayoutManager LMWidget = new LayoutManager();
		private LayoutManager LMImage = new LayoutManager();
		private LayoutManager LMGIF = new LayoutManager();
		private LayoutManager LMAVI = new LayoutManager();
		private HCTab MyTabs = new HCTab();
		private MultiTabControl MyHTML = new MultiTabControl();
		private MultiTabControl MyJavaScript = new MultiTabControl();
		private MultiTabControl MyWidget = new MultiTabControl();
		private MultiTabControl MyImage = new MultiTabControl();
		private MultiTabControl MyGIF = new MultiTabControl();
		private MultiTabControl MyAVI = new MultiTabControl();
		/// <summary>
		/// Id of the tab to select on open, defaulting to HTML; it is updated and saved every time
		/// the user switches tabs.
		/// </summary>
		private string MyTabSelected = SoftwareSettings.GetString("TabSelected", "HTML");
		private PropertyString MyHTMLImageFolder = new PropertyString();
		private PropertyChoice MyHTMLFrameRate = new PropertyChoice();
		/// <summary>
		/// Each Value field holds a setting loaded at construction. The export handlers copy the
		/// control into it and write it back to settings only when the export succeeds.
		/// </summary>
		private string MyHTMLFrameRateValue = SoftwareSettings.GetString("HTMLFrameRate", "DynamicFrameRate");
		private PropertyChoice MyHTMLExport = new PropertyChoice();
		private string MyHTMLExportValue = SoftwareSettings.GetString("HTMLExport", "ExportHTMLMedia");
		/// <summary>
		/// Default image folder name; the {Name} text is passed to the exporter unchanged by this
		/// dialog.
		/// </summary>
		private string MyHTMLImageFolderValue = SoftwareSettings.GetString("HTMLImageFolder", "{Name}_Media");
		private PropertyFolder MyHTMLOutput = new PropertyFolder();
		/// <summary>
		/// Shared output folder for all tabs unless individual output applies. It defaults to a
		/// folder under My Documents named after the software plus " Export" and ends in a
		/// separator.
		/// </summary>
		private string MyOutputValue = SoftwareSettings.GetString("ExportOutput", SystemInformation.MyDocumentsFolder + Path.DirectorySeparatorChar + SoftwareSettings.FullSoftwareName + " Export" + Path.DirectorySeparatorChar);
		private PropertyBoolean MyHTMLShowErrors = new PropertyBoolean();
		private bool MyHTMLShowErrorsValue = SoftwareSettings.GetBoolean("HTMLShowErrors", false);
		private PropertyBoolean MyHTMLPlay = new PropertyBoolean();
		private bool MyHTMLPlayValue = SoftwareSettings.GetBoolean("HTMLPlay", true);
		private PropertyBoolean MyHTMLWebApp = new PropertyBoolean();
		private PropertyBoolean MyHTMLOfflineCache = new PropertyBoolean();
		private bool MyHTMLWebAppValue = SoftwareSettings.GetBoolean("HTMLWebApp", false);
		private bool MyHTMLOfflineCacheValue = SoftwareSettings.GetBoolean("HTMLOfflineCache", false);
		private PropertyString MyJavaScriptImageFolder = new PropertyString();
		private PropertyChoice MyJavaScriptFrameRate = new PropertyChoice();
		private string MyJavaScriptFrameRateValue = SoftwareSettings.GetString("JavaScriptFrameRate", "DynamicFrameRate");
		private PropertyChoice MyJavaScriptExport = new PropertyChoice();
		private string MyJavaScriptExportValue = SoftwareSettings.GetString("JavaScriptExport", "ExportHTMLMedia");
		private string MyJavaScriptImageFolderValue = SoftwareSettings.GetString("JavaScriptImageFolder", "{Name}_Media");
		private PropertyFolder MyJavaScriptOutput = new PropertyFolder();
		private PropertyBoolean MyJavaScriptShowErrors = new PropertyBoolean();
		private bool MyJavaScriptShowErrorsValue = SoftwareSettings.GetBoolean("JavaScriptShowErrors", false);
		private PropertyBoolean MyJavaScriptPlay = new PropertyBoolean();
		private bool MyJavaScriptPlayValue = SoftwareSettings.GetBoolean("JavaScriptPlay", true);
		private PropertyBoolean MyJavaScriptWebApp = new PropertyBoolean();
		private PropertyBoolean MyJavaScriptOfflineCache = new PropertyBoolean();
		private bool MyJavaScriptWebAppValue = SoftwareSettings.GetBoolean("JavaScriptWebApp", false);
		private bool MyJavaScriptOfflineCacheValue = SoftwareSettings.GetBoolean("JavaScriptOfflineCache", false);
		private PropertyChoice MyWidgetFrameRate = new PropertyChoice();
		private string MyWidgetFrameRateValue = SoftwareSettings.GetString("WidgetFrameRate", "DynamicFrameRate");
		private PropertyChoice MyWidgetFileExtension = new PropertyChoice();
		private string MyWidgetFileExtensionValue = SoftwareSettings.GetString("WidgetFileExtension", ".wgt");
		private PropertyChoice MyWidgetOrientation = new PropertyChoice();
		private string MyWidgetOrientationValue = SoftwareSettings.GetString("WidgetOrientation", "OrientationDefault");
		private PropertyBoolean MyWidgetPlugins = new PropertyBoolean();
		private bool MyWidgetPluginsValue = SoftwareSettings.GetBoolean("WidgetPlugins", false);
		private PropertyBoolean MyWidgetSplash = new PropertyBoolean();
		private bool MyWidgetSplashValue = SoftwareSettings.GetBoolean("WidgetSplash", false);
		private PropertyFolder MyWidgetOutput = new PropertyFolder();
		private PropertyBoolean MyWidgetShowErrors = new PropertyBoolean();
		private bool MyWidgetShowErrorsValue = SoftwareSettings.GetBoolean("WidgetShowErrors", false);
		private PropertyBoolean MyWidgetPlay = new PropertyBoolean();
		private bool MyWidgetPlayValue = SoftwareSettings.GetBoolean("WidgetPlay", true);
		private PropertyBoolean MyImagePlay = new PropertyBoolean();
		private bool MyImagePlayValue = SoftwareSettings.GetBoolean("ImagePlay", true);
		private PropertyBoolean MyGIFPlay = new PropertyBoolean();
		private bool MyGIFPlayValue = SoftwareSettings.GetBoolean("GIFPlay", true);
		private PropertyBoolean MyAVIPlay = new PropertyBoolean();
		private bool MyAVIPlayValue = SoftwareSettings.GetBoolean("AVIPlay", true);
		private PropertyInteger MyImageStartFrame = new PropertyInteger();
		/// <summary>
		/// Start and end both default to 0; since All defaults to on, these numbers only matter
		/// once the user turns All off.
		/// </summary>
		private int MyImageStartFrameValue = SoftwareSettings.GetInteger("ImageStartFrame", 0);
		private PropertyInteger MyImageEndFrame = new PropertyInteger();
		private int MyImageEndFrameValue = SoftwareSettings.GetInteger("ImageEndFrame", 0);
		private PropertyFolder MyImageOutput = new PropertyFolder();
		private PropertyBoolean MyImageAll = new PropertyBoolean();
		private bool MyImageAllValue = SoftwareSettings.GetBoolean("ImageAll", true);
		private PropertyInteger MyGIFStartFrame = new PropertyInteger();
		private int MyGIFStartFrameValue = SoftwareSettings.GetInteger("GIFStartFrame", 0);
		private PropertyInteger MyGIFEndFrame = new PropertyInteger();
		private int MyGIFEndFrameValue = SoftwareSettings.GetInteger("GIFEndFrame", 0);
		private PropertyFolder MyGIFOutput = new PropertyFolder();
		private PropertyBoolean MyGIFAll = new PropertyBoolean();
		private bool MyGIFAllValue = SoftwareSettings.GetBoolean("GIFAll", true);
		private PropertyInteger MyAVIFrameRate = new PropertyInteger();
		private int MyAVIFrameRateValue = SoftwareSettings.GetInteger("AVIFrameRate", 12);
		private PropertyInteger MyAVIStartFrame = new PropertyInteger();
		private int MyAVIStartFrameValue = SoftwareSettings.GetInteger("AVIStartFrame", 0);
		private PropertyInteger MyAVIEndFrame = new PropertyInteger();
		private int MyAVIEndFrameValue = SoftwareSettings.GetInteger("AVIEndFrame", 0);
		private PropertyFolder MyAVIOutput = new PropertyFolder();
		private PropertyBoolean MyAVIAll = new PropertyBoolean();
		private bool MyAVIAllValue = SoftwareSettings.GetBoolean("AVIAll", true);

		/// <summary>
		/// Routes the dialog buttons by the selected tab's id. Export runs that tab's handler with
		/// a null argument, which none of the handlers read. OpenOutputFolder passes the tab's
		/// folder path to Process.Start so the shell opens it, and any exception, such as for a
		/// folder that does not exist, is swallowed. An id matching no case does nothing.
		/// </summary>
		public override void OnDialogButton(string Id)
		{
			if (Id == "Export") {
				switch (MyTabs.SelectedId) {
					case "HTML":
						MyHTMLExport_Click(null);
						break;
					case "JavaScript":
						MyJavaScriptExport_Click(null);
						break;
					case "Widget":
						MyWidgetExport_Click(null);
						break;
					case "GIF":
						MyGIFExport_Click(null);
						break;
					case "Image":
						MyImageExport_Click(null);
						break;
					case "AVI":
						MyAVIExport_Click(null);
						break;
				}
			} else if (Id == "OpenOutputFolder") {
				try {
					switch (MyTabs.SelectedId) {
						case "HTML":
							System.Diagnostics.Process.Start(MyHTMLOutput.Value);
							break;
						case "GIF":
							System.Diagnostics.Process.Start(MyGIFOutput.Value);
							break;
						case "Image":
							System.Diagnostics.Process.Start(MyImageOutput.Value);
							break;
						case "AVI":
							System.Diagnostics.Process.Start(MyAVIOutput.Value);
							break;
						case "JavaScript":
							System.Diagnostics.Process.Start(MyJavaScriptOutput.Value);
							break;
						case "Widget":
							System.Diagnostics.Process.Start(MyWidgetOutput.Value);
							break;
					}
				} catch { }
			}
		}
		
		/// <summary>
		/// A language change alters label text, so the height is measured again at the same width
		/// of 600.
		/// </summary>
		private void DrarevexSettings_OnLanguageChanged()
		{
			SetInnerSize(new HCSize(600, FindHeight(600)));
		}
		
		/// <summary>
		/// Measures the dialog height from the HTML page layout alone at the width minus 4, then
		/// adds the panel title, 4 and three gaps. With GetHeight(596) returning 300,
		/// PanelTitleHeight 24 and Gap 8, the result is 300 + 24 + 4 + 24 = 352.
		/// </summary>
		private int FindHeight(int NewWidth)
		{
			return LMHTML.GetHeight(NewWidth - 4) + Art.PanelTitleHeight + 4 + Art.Gap + Art.Gap + Art.Gap;
		}
		
		private void Art_OnInterfaceSizeChanged()
		{
			SetInnerSize(new HCSize(600, FindHeight(600)));
		}
		
		/// <summary>
		/// Value is ignored and the check box is read directly, so the start and end controls are
		/// enabled exactly when All is off.
		/// </summary>
		private void MyAVIAll_OnChanged(object Value)
		{
            MyAVIStartFrame.Enabled = !MyAVIAll.Value;
            MyAVIEndFrame.Enabled = !MyAVIAll.Value;
		}
		
		private void MyGIFAll_OnChanged(object Value)
		{
            MyGIFStartFrame.Enabled = !MyGIFAll.Value;
            MyGIFEndFrame.Enabled = !MyGIFAll.Value;
		}
		
		private void MyImageAll_OnChanged(object Value)
		{
            MyImageStartFrame.Enabled = !MyImageAll.Value;
            MyImageEndFrame.Enabled = !MyImageAll.Value;
		}
		
		/// <summary>
		/// Saves the chosen tab at once, unlike the format options, which are saved only after a
		/// successful export.
		/// </summary>
		private void MyTabs_SelectedIndexChanged(object sender)
		{
			MyTabSelected = MyTabs.SelectedId;
			SoftwareSettings.SetString("TabSelected", MyTabSelected);
			SoftwareSettings.Save();
		}

		/// <summary>
		/// An empty output folder would put the files in the root folder: it is refused with the
		/// output folder message, and the export does not run.
		/// </summary>
		private bool CheckOutput(string Folder)
		{
			if (Folder.Trim().Length > 0)
				return true;
			MessageForm.Show(this, Lang.Get("ErrorOutputFolder"), Lang.Get("Export"), "Export");
			return false;
		}

		/// <summary>
		/// Runs the HTML export. Control values are copied into fields first so that the exporter
		/// and the later settings writes use them. The chosen folder becomes either the new shared
		/// ExportOutput setting or the movie's own folder, depending on AllowIndividualOutput.
		/// </summary>
		private void MyHTMLExport_Click(object Value)
		{
			MyHTMLFrameRateValue = MyHTMLFrameRate.Value;
			MyHTMLExportValue = MyHTMLExport.Value;
			MyHTMLImageFolderValue = MyHTMLImageFolder.Value;
			if (!AllowIndividualOutput) {
				// ExportOutput is rewritten only when the folder changed. It is set before the
				// export runs, while the per-format keys below are set only on success.
				if (MyOutputValue != MyHTMLOutput.Value) {
					MyOutputValue = MyHTMLOutput.Value;
					SoftwareSettings.SetString("ExportOutput", MyOutputValue); 
				}
			} else {
				MyMovie.OutputFolder = MyHTMLOutput.Value;
			}
			// Copies the resolved folder into the other tabs too, so all tabs agree after an
			// export attempt.
			UpdateOutputFolders();
			MyHTMLOfflineCacheValue = MyHTMLOfflineCache.Value;
			MyHTMLWebAppValue = MyHTMLWebApp.Value;
			MyHTMLShowErrorsValue = MyHTMLShowErrors.Value;
			MyHTMLPlayValue = MyHTMLPlay.Value;
			string OutputIndex = null;
			// The dialog enters its export state before the exporter runs, and DoEvents lets
			// pending window messages be handled so that state is drawn before the long call.
			SetDialogExportState(true);
			SystemInformation.DoEvents();
			// The folder is resolved again instead of being read from the control. With individual
			// output on, a typed folder that does not exist falls back to the shared folder, for
			// example.
			string FinalOutput = GetOutputFolder(MyMovie);
			// ToHtml reports success through its return value and reports the page to open through
			// OutputIndex, which stays null unless the exporter sets it.
			if (CheckOutput(FinalOutput) && HTMLExporter.ToHtml(this, MyMovie, MyName, FinalOutput, MyHTMLImageFolderValue, MyHTMLFrameRateValue, MyHTMLExportValue, MyHTMLShowErrorsValue, MyHTMLWebAppValue, MyHTMLOfflineCacheValue, ref OutputIndex)) {
				SoftwareSettings.SetString("HTMLFrameRate", MyHTMLFrameRateValue);
				SoftwareSettings.SetString("HTMLExport", MyHTMLExportValue);
				SoftwareSettings.SetString("HTMLImageFolder", MyHTMLImageFolderValue);
				SoftwareSettings.SetBoolean("HTMLWebApp", MyHTMLWebAppValue);
				SoftwareSettings.SetBoolean("HTMLOfflineCache", MyHTMLOfflineCacheValue);
				SoftwareSettings.SetBoolean("HTMLPlay", MyHTMLPlayValue);
				SoftwareSettings.SetBoolean("HTMLShowErrors", MyHTMLShowErrorsValue);
				SoftwareSettings.Save();
				// The dialog closes before the result is opened, and SetDialogExportState(false)
				// below runs after both success and failure.
				Close();
				if (MyHTMLPlayValue) {
					try {
						// Opening the result is best effort: a null or nonexistent path, or one
						// with no associated program, is silently ignored.
						System.Diagnostics.Process.Start(OutputIndex); 
					} catch { }
				}
			}
			SetDialogExportState(false);
		}
		
		/// <summary>
		/// Follows the same sequence as the HTML handler with the script controls and settings
		/// keys, calling ToJavaScript, whose OutputIndex again names what to open.
		/// </summary>
		private void MyJavaScriptExport_Click(object Value)
		{
			MyJavaScriptFrameRateValue = MyJavaScriptFrameRate.Value;
			MyJavaScriptExportValue = MyJavaScriptExport.Value;
			MyJavaScriptImageFolderValue = MyJavaScriptImageFolder.Value;
			if (!AllowIndividualOutput) {
				if (MyOutputValue != MyJavaScriptOutput.Value) {
					MyOutputValue = MyJavaScriptOutput.Value;
					SoftwareSettings.SetString("ExportOutput", MyOutputValue); 
				}
			} else {
				MyMovie.OutputFolder = MyJavaScriptOutput.Value;
			}
			UpdateOutputFolders();
			MyJavaScriptOfflineCacheValue = MyJavaScriptOfflineCache.Value;
			MyJavaScriptWebAppValue = MyJavaScriptWebApp.Value;
			MyJavaScriptShowErrorsValue = MyJavaScriptShowErrors.Value;
			MyJavaScriptPlayValue = MyJavaScriptPlay.Value;
			string OutputIndex = null;
			SetDialogExportState(true);
			SystemInformation.DoEvents();
			string FinalOutput = GetOutputFolder(MyMovie);
			if (CheckOutput(FinalOutput) && HTMLExporter.ToJavaScript(this, MyMovie, MyName, FinalOutput, MyJavaScriptImageFolderValue, MyJavaScriptFrameRateValue, MyJavaScriptExportValue, MyJavaScriptShowErrorsValue, MyJavaScriptWebAppValue, MyJavaScriptOfflineCacheValue, ref OutputIndex)) {
				SoftwareSettings.SetString("JavaScriptFrameRate", MyJavaScriptFrameRateValue);
				SoftwareSettings.SetString("JavaScriptExport", MyJavaScriptExportValue);
				SoftwareSettings.SetString("JavaScriptImageFolder", MyJavaScriptImageFolderValue);
				SoftwareSettings.SetBoolean("JavaScriptWebApp", MyJavaScriptWebAppValue);
				SoftwareSettings.SetBoolean("JavaScriptOfflineCache", MyJavaScriptOfflineCacheValue);
				SoftwareSettings.SetBoolean("JavaScriptPlay", MyJavaScriptPlayValue);
				SoftwareSettings.SetBoolean("JavaScriptShowErrors", MyJavaScriptShowErrorsValue);
				SoftwareSettings.Save();
				Close();
				if (MyJavaScriptPlayValue) {
					try {
						System.Diagnostics.Process.Start(OutputIndex); 
					} catch { }
				}
			}
			SetDialogExportState(false);
		}
		
		/// <summary>
		/// Widget export follows the same steps but always passes ExportClean as the export type
		/// and gets no output path back. After success it therefore opens the output folder instead
		/// of a file. Orientation, extension, plugins and splash are saved only when ToWidget
		/// returns true.
		/// </summary>
		private void MyWidgetExport_Click(object Value)
		{
			MyWidgetFrameRateValue = MyWidgetFrameRate.Value;
			MyWidgetFileExtensionValue = MyWidgetFileExtension.Value;
			MyWidgetOrientationValue = MyWidgetOrientation.Value;
			if (!AllowIndividualOutput) {
				if (MyOutputValue != MyWidgetOutput.Value) {
					MyOutputValue = MyWidgetOutput.Value;
					SoftwareSettings.SetString("ExportOutput", MyOutputValue); 
				}
			} else {
				MyMovie.OutputFolder = MyWidgetOutput.Value;
			}
			UpdateOutputFolders();
			MyWidgetPlayValue = MyWidgetPlay.Value;
			MyWidgetPluginsValue = MyWidgetPlugins.Value;
			MyWidgetSplashValue = MyWidgetSplash.Value;
			MyWidgetShowErrorsValue = MyWidgetShowErrors.Value;
			SetDialogExportState(true);
			SystemInformation.DoEvents();
			string FinalOutput = GetOutputFolder(MyMovie);
            if (CheckOutput(FinalOutput) && WidgetExporter.ToWidget(this, MyMovie, MyName, FinalOutput, MyWidgetFrameRateValue, "ExportClean", MyWidgetFileExtensionValue, MyWidgetOrientationValue, MyWidgetPluginsValue, MyWidgetSplashValue, MyWidgetShowErrorsValue)) {
	            SoftwareSettings.SetString("WidgetFrameRate", MyWidgetFrameRateValue);
				SoftwareSettings.SetString("WidgetFileExtension", MyWidgetFileExtensionValue);
				SoftwareSettings.SetString("WidgetOrientation", MyWidgetOrientationValue);
				SoftwareSettings.SetBoolean("WidgetShowErrors", MyWidgetShowErrorsValue);
				SoftwareSettings.SetBoolean("WidgetPlay", MyWidgetPlayValue);
				SoftwareSettings.SetBoolean("WidgetPlugins", MyWidgetPluginsValue);
				SoftwareSettings.SetBoolean("WidgetSplash", MyWidgetSplashValue);
				SoftwareSettings.Save();
				Close();
				if (MyWidgetPlayValue) {
					try {
						System.Diagnostics.Process.Start(FinalOutput); 
					} catch { }
				}
				Close();
			}
			SetDialogExportState(false);
		}

		/// <summary>
		/// Image sequence export has no options besides the frame range. With All on, the range
		/// passed is 0 to TotalFrames, so a 240-frame movie is sent as 0 to 240 whatever the start
		/// and end controls hold. The typed start and end are still saved.
		/// </summary>
		private void MyImageExport_Click(object Value)
		{
			if (!AllowIndividualOutput) {
				if (MyOutputValue != MyImageOutput.Value) {
					MyOutputValue = MyImageOutput.Value;
					SoftwareSettings.SetString("ExportOutput", MyOutputValue); 
				}
			} else {
				MyMovie.OutputFolder = MyImageOutput.Value;
			}
			UpdateOutputFolders();
			MyImagePlayValue = MyImagePlay.Value;
			MyImageStartFrameValue = MyImageStartFrame.Value;
			MyImageEndFrameValue = MyImageEndFrame.Value;
			MyImageAllValue = MyImageAll.Value;
			string OutputImage = null;
			int StartFrame = MyImageStartFrameValue;
			int EndFrame = MyImageEndFrameValue;
			if (MyImageAllValue) {
				StartFrame = 0;
				EndFrame = MyMovie.TotalFrames;
			}
			SetDialogExportState(true);
			SystemInformation.DoEvents();
			string FinalOutput = GetOutputFolder(MyMovie);
			// OutputImage receives the path that is opened afterwards when ImagePlay is on.
			if (CheckOutput(FinalOutput) && ImageExporter.ToImage(this, MyMovie, MyName, FinalOutput, StartFrame, EndFrame, ref OutputImage, false)) {
				SoftwareSettings.SetBoolean("ImagePlay", MyImagePlayValue);
				SoftwareSettings.SetBoolean("ImageAll", MyImageAllValue);
				SoftwareSettings.SetInteger("ImageStartFrame", MyImageStartFrameValue);
				SoftwareSettings.SetInteger("ImageEndFrame", MyImageEndFrameValue);
				SoftwareSettings.Save();
				Close();
				if (MyImagePlayValue) {
					try {
						System.Diagnostics.Process.Start(OutputImage); 
					} catch { }
				}
			}
			SetDialogExportState(false);
		}
		
		/// <summary>
		/// GIF export follows the image handler, including the All override of the range and the
		/// saving of the typed start and end, and opens the produced file through OutputGIF.
		/// </summary>
		private void MyGIFExport_Click(object Value)
		{
			if (!AllowIndividualOutput) {
				if (MyOutputValue != MyGIFOutput.Value) {
					MyOutputValue = MyGIFOutput.Value;
					SoftwareSettings.SetString("ExportOutput", MyOutputValue); 
				}
			} else {
				MyMovie.OutputFolder = MyGIFOutput.Value;
			}
			UpdateOutputFolders();
			MyGIFPlayValue = MyGIFPlay.Value;
			MyGIFStartFrameValue = MyGIFStartFrame.Value;
			MyGIFEndFrameValue = MyGIFEndFrame.Value;
			MyGIFAllValue = MyGIFAll.Value;
			int StartFrame = MyGIFStartFrameValue;
			int EndFrame = MyGIFEndFrameValue;
			if (MyGIFAllValue) {
				StartFrame = 0;
				EndFrame = MyMovie.TotalFrames;
			}
			string OutputGIF = null;
			SetDialogExportState(true);
			SystemInformation.DoEvents();
			string FinalOutput = GetOutputFolder(MyMovie);
			if (CheckOutput(FinalOutput) && GIFExporter.ToGIF(this, MyMovie, MyName, FinalOutput, StartFrame, EndFrame, ref OutputGIF, false)) {
				SoftwareSettings.SetBoolean("GIFPlay", MyGIFPlayValue);
				SoftwareSettings.SetBoolean("GIFAll", MyGIFAllValue);
				SoftwareSettings.SetInteger("GIFStartFrame", MyGIFStartFrameValue);
				SoftwareSettings.SetInteger("GIFEndFrame", MyGIFEndFrameValue);
				SoftwareSettings.Save();
				Close();
				if (MyGIFPlayValue) {
					try {
						System.Diagnostics.Process.Start(OutputGIF); 
					} catch { }
				}
			}
			SetDialogExportState(false);
		}
		
		/// <summary>
		/// Video export also reads the frame rate, which it passes ahead of the range. With All on
		/// and 12 fps, a 120-frame movie is sent as frames 0 to 120 at 12.
		/// </summary>
		private void MyAVIExport_Click(object Value)
		{
			MyAVIFrameRateValue = MyAVIFrameRate.Value;
			if (!AllowIndividualOutput) {
				if (MyOutputValue != MyAVIOutput.Value) {
					MyOutputValue = MyAVIOutput.Value;
					SoftwareSettings.SetString("ExportOutput", MyOutputValue); 
				}
			} else {
				MyMovie.OutputFolder = MyAVIOutput.Value;
			}
			UpdateOutputFolders();
			MyAVIPlayValue = MyAVIPlay.Value;
			MyAVIStartFrameValue = MyAVIStartFrame.Value;
			MyAVIEndFrameValue = MyAVIEndFrame.Value;
			MyAVIAllValue = MyAVIAll.Value;
			int StartFrame = MyAVIStartFrameValue;
			int EndFrame = MyAVIEndFrameValue;
			if (MyAVIAllValue) {
				StartFrame = 0;
				EndFrame = MyMovie.TotalFrames;
			}
			string OutputAVI = null;
			SetDialogExportState(true);
			SystemInformation.DoEvents();
			string FinalOutput = GetOutputFolder(MyMovie);
			if (CheckOutput(FinalOutput) && AVIExporter.ToAVI(this, MyMovie, MyName, FinalOutput, MyAVIFrameRateValue, StartFrame, EndFrame, ref OutputAVI, false)) {
				SoftwareSettings.SetInteger("AVIFrameRate", MyAVIFrameRateValue);
				SoftwareSettings.SetBoolean("AVIPlay", MyAVIPlayValue);
				SoftwareSettings.SetBoolean("AVIAll", MyAVIAllValue);
				SoftwareSettings.SetInteger("AVIStartFrame", MyAVIStartFrameValue);
				SoftwareSettings.SetInteger("AVIEndFrame", MyAVIEndFrameValue);
				SoftwareSettings.Save();
				Close();
				if (MyAVIPlayValue) {
					try {
						System.Diagnostics.Process.Start(OutputAVI); 
					} catch { }
				}
			}
			SetDialogExportState(false);
		}

		/// <summary>
		/// Lays out the page's inputs one gap in from the top-left, using the page's current size.
		/// </summary>
		private void MyHTML_SizeChanged(object sender)
		{
			LMHTML.Arrange(new HCRectangle(Art.Gap, Art.Gap, MyHTML.Width, MyHTML.Height));
		}
		
		private void MyJavaScript_SizeChanged(object sender)
		{
			LMJavaScript.Arrange(new HCRectangle(Art.Gap, Art.Gap, MyJavaScript.Width, MyJavaScript.Height));
		}
		
		private void MyWidget_SizeChanged(object sender)
		{
			LMWidget.Arrange(new HCRectangle(Art.Gap, Art.Gap, MyWidget.Width, MyWidget.Height));
		}

		private void MyImage_SizeChanged(object sender)
		{
			LMImage.Arrange(new HCRectangle(Art.Gap, Art.Gap, MyImage.Width, MyImage.Height));
		}
		
		private void MyGIF_SizeChanged(object sender)
		{
			LMGIF.Arrange(new HCRectangle(Art.Gap, Art.Gap, MyGIF.Width, MyGIF.Height));
		}
		
		private void MyAVI_SizeChanged(object sender)
		{
			LMAVI.Arrange(new HCRectangle(Art.Gap, Art.Gap, MyAVI.Width, MyAVI.Height));
		}
		
		/// <summary>
		/// Keeps the tab control filling the form's inner area; rendering pauses while the bounds
		/// change and the base handling runs, then resumes.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			Rendering = false;
			MyTabs.Bounds = InnerBounds;
			base.OnResize(e);
			Rendering = true;
		}
	}
}
