/*
 * Exports a movie as a web page and its files. GetContent first creates the output and media
 * folders, then collects the movie's scripts and button scripts, saves linked script, XML and
 * media files, and optionally writes an offline cache manifest. It then builds the HTML page: the
 * head from PageHead, a generated CreateMovie script, a full-window iframe that receives the movie
 * document, resize and device handlers, and the body. ToHtml and ToJavaScript are thin wrappers
 * over GetContent. The static flags and name dictionaries are shared by every method of this
 * partial class and keep their values between exports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Drarevex.Core.Languages;
using Drarevex.Core;
using Drarevex.Common;
using Drarevex.Common.Animation;

namespace DalraNia.Exporters {
  /// <summary>
  /// Export movies to HTML and SVG files
  /// </summary>
  partial class HTMLExporter {
    /// <summary>
    /// Static export state shared by the partial class. These values are not reset in this file, so
    /// each export reads whatever the flags hold when it runs.
    /// </summary>
    static string BackgroundColor = null;
    static bool HasTimeline = false;
    static bool HasStates = false;
    static bool HasFullscreen = false;
    static bool HasImageGrid = false;
    static bool HasImageSequence = false;
    static bool HasImageViewer = false;
    static bool HasPage = false;
    static bool HasVideo = false;
    static bool HasVimeo = false;
    static bool HasScenes = false;
    static bool HasYouTube = false;
    static bool HasOpacity = false;
    static bool HasRotate = false;
    static bool HasSkew = false;
    static bool HasCheckbox = false;
    static bool HasSVG = false;
    static bool HasButton = false;
    static bool HasText = false;
    static bool HasFlipH = false;
    static bool HasFlipV = false;
    static bool HasTimelineSounds = false;
    static bool HasFrameScripts = false;
    static bool HasMovieTimelineSounds = false;
    static bool HasToggle = false;
    static bool HasFocus = false;
    static bool HasOuterBorder = false;
    static bool HasKeys = false;
    static bool HasPlaceHolder = false;
    static bool HasMouseButton = false;
    static bool HasCustomStyles = false;
    static bool HasCursorNone = false;
    static bool HasPivot = false;
    static bool HasMp4Url = false;
    static bool HasWebMUrl = false;
    static bool HasOggUrl = false;
    static bool HasOggAudio = false;
    static bool CountFrames = false;
    /// <summary>
    /// Static, like the flags above; no method in this file reads it.
    /// </summary>
    static int TimerGap = 15;
    /// <summary>
    /// Either null or the list of fullscreen iframe attributes. It is chosen once per export and
    /// appended to every iframe variant written below.
    /// </summary>
    static string AllowFullscreen = null;

    /// <summary>
    /// Cleared at the start of each GetContent call; the other two dictionaries are not cleared in
    /// this file.
    /// </summary>
    static Dictionary<string, string> MyFuncNames = new Dictionary<string, string>();
    static Dictionary<string, string> MyVarNames = new Dictionary<string, string>();
    static Dictionary<string, string> MyChangeExtension = new Dictionary<string, string>();

    /// <summary>
    /// Combined with CountFrames in GetContent. Because it is static, once it becomes true it stays
    /// true for later exports in the same process.
    /// </summary>
    static bool Debug = false;
    static bool DebugNames = false;

    /// <summary>
    /// Converte um filme em JavaScript
    /// </summary>
    public static bool ToJavaScript(HCForm NewParent, Movie MyMovie, string Name, string Folder, string ImageFolderName, string FrameRate, string ExportType, bool ShowErrors, bool AllowWebApp, bool AllowCacheOffline, ref string NewTestPage) {
      // GetContent requires an out argument; the media flag is not used here, and NewTestPage is
      // left unchanged.
      bool MyHasMedia = false;
      return GetContent(NewParent, MyMovie, Name, Folder, ImageFolderName, FrameRate, ExportType, null, false, false, out MyHasMedia, ShowErrors, AllowWebApp, AllowCacheOffline).Success;
    }

    /// <summary>
    /// Converte um filme em HTML
    /// </summary>
    public static bool ToHtml(HCForm NewParent, Movie MyMovie, string Name, string Folder, string ImageFolderName, string FrameRate, string ExportType, bool ShowErrors, bool AllowWebApp, bool AllowCacheOffline, ref string NewTestPage) {
      bool MyHasMedia = false;
      HTMLExporterDetails MyResult = GetContent(NewParent, MyMovie, Name, Folder, ImageFolderName, FrameRate, ExportType, null, false, false, out MyHasMedia, ShowErrors, AllowWebApp, AllowCacheOffline);
      if (MyResult.Success) {
        // Normalises the folder path before building the test page path. GetContent does the same
        // to its own copy of the string, but that change is not seen here.
        if (!Folder.EndsWith(Path.DirectorySeparatorChar.ToString())) {
          Folder += Path.DirectorySeparatorChar;
        }
        NewTestPage = Folder + "Test Page.html";
        // The media flag counts video as well as sounds, whereas GetContent's own HasMedia output
        // counts only sounds.
        TestPage(MyMovie, Folder, GetSafeName(Name, false), ((MyResult.SoundsUsed.Count > 0) || (HasVideo)), MyResult);
      }
      return MyResult.Success;
    }

    /// <summary>
    /// Converte um filme
    /// </summary>
    public static HTMLExporterDetails GetContent(HCForm NewParent, Movie MyMovie, string Name, string Folder, string ImageFolderName, string FrameRate, string ExportType, string Orientation, bool IsWidget, bool UsePlugins, out bool HasMedia, bool ShowErrors, bool AllowWebApp, bool AllowCacheOffline) {
      // The build number is increased on every call, even when the export later fails. PageHead
      // writes it into the Version meta tag, so each export produces a new value.
      MyMovie.Build++;
      HasMedia = false;

      int MyFrameDelay = 1;
      // Converts the rate text into a delay in milliseconds. "DynamicFrameRate" gives -1,
      // "MaxFrameRate" leaves 1, and any other value is numeric, so "30" gives 1000/30 = 33 by
      // integer division.
      if (FrameRate == "DynamicFrameRate") MyFrameDelay = -1;
      else if (FrameRate != "MaxFrameRate") MyFrameDelay = 1000 / Tools.ToInt(FrameRate);

      // Debug mode stays on only on a debug machine, and only if Debug or CountFrames was already
      // set.
      Debug = (Debug || CountFrames) && Tools.IsDebugPC;

      if (Debug) {
        MessageForm.Show(NewParent, "Debug Mode!", "Debug", "Alert");
      }

      HTMLExporterDetails MyResult = new HTMLExporterDetails(false, IsWidget, UsePlugins, ShowErrors, Debug);
      MyResult.Rate = MyFrameDelay;
      // "{Name}" is replaced with the name as passed in, before it is sanitised. For example,
      // "{Name}_files" with Name "Intro" becomes "Intro_files".
      MyResult.ImageFolderName = ImageFolderName.Replace("{Name}", Name);
      MyResult.AllowCacheOffline = AllowCacheOffline;
      MyResult.AllowWebApp = AllowWebApp;

      // Returns early with Success still false, before any folder or file is touched.
      if (Tools.UseFloat == true) return MyResult;

      // Clean - Dictionaries
      MyFuncNames.Clear();
      // From here on, every file name and the manifest reference use the sanitised name.
      Name = GetSafeName(Name, false);

      // Folder
      if (!Folder.EndsWith(Path.DirectorySeparatorChar.ToString())) Folder += Path.DirectorySeparatorChar;
      try {
        if (!Directory.Exists(Folder)) {
          Directory.CreateDirectory(Folder);
        }
      } catch (Exception Ex) {
        MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + Folder + "\r\n\r\n" + Ex.Message, Lang.Get("Export"), "Export");
        return MyResult;
      }

      try {
        string MyImageFolder = null;
        if (!string.IsNullOrEmpty(MyResult.ImageFolderName)) {
          MyImageFolder = Folder + MyResult.ImageFolderName + Path.DirectorySeparatorChar;
          // A clean export empties the existing media folder by removing its subfolders and files.
          // Any failure while doing so is swallowed, and the export continues.
          if ((ExportType == "ExportClean") && (Directory.Exists(MyImageFolder))) {
            try {
              foreach (string f in Directory.GetDirectories(MyImageFolder)) {
                Directory.Delete(f, true);
              }
              foreach (string f in Directory.GetFiles(MyImageFolder)) {
                File.Delete(f);
              }
            } catch {
            }
          }
        } else {
          // With no media folder name, media files are written beside the HTML page.
          MyImageFolder = Folder;
        }
        try {
          if (!Directory.Exists(MyImageFolder)) {
            Directory.CreateDirectory(MyImageFolder);
          }
        } catch (Exception Ex) {
          MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + MyImageFolder + "\r\n\r\n" + Ex.Message, Lang.Get("Export"), "Export");
          return MyResult;
        }

        // ScriptBuilder
        HCStringBuilder MyScriptB = new HCStringBuilder();

        // Start
        Clear();

        // Make dictionaries
        Dictionary<string, bool> MyImages = new Dictionary<string, bool>();
        Dictionary<string, bool> MyFilters = new Dictionary<string, bool>();
        Dictionary<string, string> MyMedia = new Dictionary<string, string>();
        Dictionary<string, string> MyExternal = new Dictionary<string, string>();

        // Scripts are added in a fixed order: general, library, OnUpdate, OnResize, OnStart, then
        // OnEnd. Every call shares MyFilters and MyResult.
        AddScript(MyMovie, MyMovie.General, MyFilters, MyResult);
        Dictionary<string, ScriptFile> MyLibraryScriptFiles = MyMovie.Library.GetScriptFiles();
        foreach (var File in MyLibraryScriptFiles) {
          AddScript(MyMovie, File.Value.Script, MyFilters, MyResult);
          // Library scripts marked for linking are also saved as separate .js files in the media
          // folder, named by their dictionary key.
          if (File.Value.LinkFile == LinkFileTypes.Yes) {
            HCIO.Save(MyImageFolder + File.Key + ".js", (string)File.Value.Script);
          }
        }
        Dictionary<string, XMLFile> MyLibraryXmlFiles = MyMovie.Library.GetXMLFiles();
        foreach (var File in MyLibraryXmlFiles) {
          // XML files are saved only when marked for linking. They are not passed to AddScript.
          if (File.Value.LinkFile == LinkOnlyFileTypes.Yes) {
            HCIO.Save(MyImageFolder + File.Key + ".xml", (string)File.Value.XML);
          }
        }
        AddScript(MyMovie, MyMovie.OnUpdate, MyFilters, MyResult);
        AddScript(MyMovie, MyMovie.OnResize, MyFilters, MyResult);
        AddScript(MyMovie, MyMovie.OnStart, MyFilters, MyResult);
        // OnEnd is collected only for movies that do not loop.
        if (!MyMovie.Loop) {
          AddScript(MyMovie, MyMovie.OnEnd, MyFilters, MyResult);
        }

        // ScriptButtons
        HCStringBuilder MyBtns = new HCStringBuilder();
        // The button script text gathered here is handed to CreateMovie as a single string further
        // down.
        AddButtonScripts(MyMovie, MyBtns, MyFilters, MyResult);

        // Receives file names, relative to the media folder, from the media steps. It is used only
        // to build the offline manifest.
        List<string> MyCache = new List<string>();

        // ExternalImages
        string MyExternalImages = null;
        Dictionary<string, ExporterImageDetails> MyImagesPNG = new Dictionary<string, ExporterImageDetails>();
        // SaveMedia always fills the image and media dictionaries, because CreateMovie needs them
        // even when no files are written.
        SaveMedia(MyMovie, MyImageFolder, MyImagesPNG, MyImages, MyFilters, MyMedia, MyCache, MyResult);

        // An HTML-only export skips writing media files, so the page refers to files from an
        // earlier export. MyExternalImages stays null in that case.
        if (ExportType != "ExportHTMLOnly") {
          // Save Media
          SaveMediaFiles(NewParent, MyMovie, MyImageFolder, MyImagesPNG, MyImages, MyFilters, MyMedia, MyExternal, MyCache, MyResult, ref MyExternalImages);
        }

        // Writes an appcache manifest that lists only files already present in the media folder.
        // Names are prefixed with the media folder and a forward slash, and spaces become %20. For
        // example, "my image.png" in "Intro_files" becomes "Intro_files/my%20image.png".
        if (MyResult.AllowCacheOffline) {
          // Save cache
          HCStringBuilder MyCacheFileSB = new HCStringBuilder();
          string E = "\r\n";
          MyCacheFileSB.Append("CACHE MANIFEST" + E);
          MyCacheFileSB.Append("CACHE:" + E);
          // The icon files are added to the list only when the movie has an icon. Like every other
          // entry, they are written only if they exist at this point.
          if (!string.IsNullOrEmpty(MyMovie.Icon)) {
            MyCache.Add("Icon16.ico");
            MyCache.Add("Icon144.png");
          }
          for (int i = 0; i < MyCache.Count; i++) {
            if (File.Exists(MyImageFolder + MyCache[i])) {
              if (!string.IsNullOrEmpty(MyResult.ImageFolderName)) {
                MyCacheFileSB.Append(((MyResult.ImageFolderName + "/" + MyCache[i])).Replace(" ", "%20") + E);
              } else {
                MyCacheFileSB.Append((MyCache[i]).Replace(" ", "%20") + E);
              }
            }
          }
          HCIO.Save(Folder + Name + "_Cache.appcache", MyCacheFileSB.ToString());
        }

        // Uses the static flags as they stand after the script and media steps.
        if (HasFullscreen || HasVideo) {
          AllowFullscreen = " allowfullscreen webkitallowfullscreen mozallowfullscreen oallowfullscreen msallowfullscreen";
        } else {
          AllowFullscreen = null;
        }

        string MyManifest = null;
        // The manifest attribute is attached to the html element, and it points at the same file
        // name that was just saved.
        if (MyResult.AllowCacheOffline) {
          MyManifest = " manifest=\"" + Name + "_Cache.appcache\"";
        }

        // IsHTML5 chooses between the HTML5 doctype and the XHTML 1.0 Transitional doctype. The
        // html element is the same in both cases.
        MyScriptB.Append((MyResult.IsHTML5 ? "<!DOCTYPE html>\r\n" : "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n") + "<html xmlns=\"http://www.w3.org/1999/xhtml\"" + MyManifest + ">" + MyResult.E);
        // Header
        MyScriptB.Append("<head>" + MyResult.E);
        MyScriptB.Append(PageHead(MyMovie, Name, MyImageFolder, MyResult));
        MyScriptB.Append("<style type=\"text/css\">html,body{height:100%;overflow:hidden;border:0;margin:0;padding:0;}</style>" + MyResult.E);
        // The injected handler alerts every script error except those whose message mentions
        // StatusBar. It returns true, so the browser's default error reporting is suppressed.
        if (ShowErrors) {
          MyScriptB.Append("<script type=\"text/javascript\">try{window.onerror=function(message,url,lineNo){if(message.indexOf('StatusBar')==-1){alert('Error : '+message+' '+lineNo);}return true;}} catch (e) {}</script>" + MyResult.E);
        }
        // cordova.js is loaded before the movie script, so plugin objects such as Media and the
        // deviceready event are available to the code that follows.
        if (UsePlugins) {
          MyScriptB.Append("<script src=\"cordova.js\" type=\"text/javascript\" charset=\"utf-8\" ></script>" + MyResult.E);
        }

        // Create Movie
        MyScriptB.Append("<script type=\"text/javascript\">" + MyResult.E);
        // The CDATA markers keep XHTML parsers from treating the script text as markup, and they
        // are commented out for JavaScript.
        MyScriptB.Append("//<![CDATA[\r\n");
        // Only widgets without plugins get this function. Landscape accepts rotations of ±90,
        // portrait accepts multiples of 180, and any other Orientation value writes nothing.
        if (IsWidget && !UsePlugins) {
          if (Orientation == "landscape") {
            MyScriptB.Append("function shouldRotateToOrientation (rotation) {return rotation==90||rotation==-90;}" + MyResult.E);
          } else if (Orientation == "portrait") {
            MyScriptB.Append("function shouldRotateToOrientation (rotation) {return !(rotation%180);}" + MyResult.E);
          }
        }
        // The text from CreateMovie is left open: the iframe lines below are appended inside its
        // function, and the brace written after Doc.close() ends it.
        MyScriptB.Append(CreateMovie(MyMovie, Name, Folder, MyImageFolder, MyImagesPNG, MyBtns.ToString(), MyFilters, MyMedia, MyExternal, MyImages, MyExternalImages, Orientation, MyResult));

        // Size
        switch (MyMovie.Scale) {
          case MovieScale.Fixed:
          case MovieScale.Custom:
            if (MyMovie.TransparentBackground) {
              MyScriptB.Append("document.body.innerHTML = \"<iframe id=\\\"Movie\\\" style=\\\"width:100%;height:100%;background-color:transparent;\\\" scrolling=\\\"auto\\\" frameborder=\\\"0\\\" allowtransparency=\\\"true\\\"" + AllowFullscreen + "></iframe>\";" + MyResult.E);
            } else {
              MyScriptB.Append("document.body.innerHTML = \"<iframe id=\\\"Movie\\\" style=\\\"width:100%;height:100%;\\\" scrolling=\\\"auto\\\" frameborder=\\\"0\\\"" + AllowFullscreen + "></iframe>\";" + MyResult.E);
            }
            break;
          default:
            if (MyMovie.TransparentBackground) {
              MyScriptB.Append("document.body.innerHTML = \"<iframe id=\\\"Movie\\\" style=\\\"width:100%;height:100%;background-color:transparent;\\\" scrolling=\\\"no\\\" frameborder=\\\"0\\\" allowtransparency=\\\"true\\\"" + AllowFullscreen + "></iframe>\";" + MyResult.E);
            } else {
              MyScriptB.Append("document.body.innerHTML = \"<iframe id=\\\"Movie\\\" style=\\\"width:100%;height:100%;\\\" scrolling=\\\"no\\\" frameborder=\\\"0\\\"" + AllowFullscreen + "></iframe>\";" + MyResult.E);
            }
            break;
        }

        // Writes the generated movie document B into the iframe. contentWindow.document is the
        // fallback when contentDocument is unavailable.
        MyScriptB.Append("var IFrame = document.body.firstChild;" + MyResult.E);
        MyScriptB.Append("var Doc = IFrame.contentDocument || IFrame.contentWindow.document;" + MyResult.E);
        MyScriptB.Append("Doc.open();" + MyResult.E);
        MyScriptB.Append("Doc.write(B);" + MyResult.E);
        MyScriptB.Append("Doc.close();" + MyResult.E);
        MyScriptB.Append("}" + MyResult.E);
        // OnScreenResize
        MyScriptB.Append("window.onresize=function(){if(Mob){if(window==window.top){window.scrollTo(0,0);}}else{document.getElementById('Movie').style.cssText='width:'+(window.innerWidth||document.documentElement.clientWidth)+'px;height:'+(window.innerHeight||document.documentElement.clientHeight)+'px;';}};" + MyResult.E);

        // The plugin path defines callbacks for the Media helper and a DeviceReady function, which
        // the body's deviceready listener calls instead of calling CreateMovie directly.
        if (MyResult.UsePlugins) {
          MyScriptB.Append("function " + GetFunctionName("OnPluginSuccess") + "(){};" + MyResult.E);
          if (MyResult.ShowErrors) {
            // The error alert fires only for error codes greater than 1, and it uses the error's
            // message when one is present.
            MyScriptB.Append("function " + GetFunctionName("OnPluginError") + "(error){if(error.code>1){if(error.message){alert('" + Lang.Get("Error").Replace("'", "\\'") + " (Plugin) : '+error.message+' '+error.code);}else{alert('" + Lang.Get("Error").Replace("'", "\\'") + " (Plugin) : '+error+' '+error.code);}}};" + MyResult.E);
          } else {
            MyScriptB.Append("function " + GetFunctionName("OnPluginError") + "(error){};" + MyResult.E);
          }
          // newMedia is emitted only when sounds are used, and it wires the two callbacks defined
          // above into every Media object.
          if (MyResult.SoundsUsed.Count > 0) {
            MyScriptB.Append("function newMedia(Url,Status){return new Media(Url," + GetFunctionName("OnPluginSuccess") + "," + GetFunctionName("OnPluginError") + ",Status);}" + MyResult.E);
          }
          MyScriptB.Append("function DeviceReady(){" + MyResult.E);
          MyScriptB.Append("if(Android==-1&&StatusBar){StatusBar.hide();}");
          if (Orientation == "landscape") {
            MyScriptB.Append("if(screen){screen.lockOrientation('landscape');}" + MyResult.E);
          } else if (Orientation == "portrait") {
            MyScriptB.Append("if(screen){screen.lockOrientation('portrait');}" + MyResult.E);
          }
          // bool.ToString gives "True" or "False", so it is lowercased to form a JavaScript
          // literal. Non-widgets pass true.
          MyScriptB.Append(GetFunctionName("CreateMovie") + "(" + (!IsWidget).ToString().ToLower() + ");" + MyResult.E);
          // Always true at this point, because this whole block runs only when UsePlugins is set.
          if (UsePlugins) {
            MyScriptB.Append("if(navigator&&navigator.splashscreen){navigator.splashscreen.hide();}" + MyResult.E);
          }
          MyScriptB.Append("}" + MyResult.E);
        }

        MyScriptB.Append("\r\n//]]>" + MyResult.E);
        MyScriptB.Append("</script>" + MyResult.E);
        MyScriptB.Append("</head>" + MyResult.E);

        // With plugins, the movie is created only after Cordova raises deviceready. Otherwise the
        // body's onload creates it directly. The background colour comes from the static field,
        // and a null value leaves the CSS value empty.
        if (UsePlugins) {
          MyScriptB.Append("<body onload=\"document.addEventListener('deviceready',DeviceReady, false);\" style=\"width:100%;height:100%;background-color:" + BackgroundColor + ";\" >" + MyResult.E);
        } else {
          MyScriptB.Append("<body onload=\"" + GetFunctionName("CreateMovie") + "(" + (!IsWidget).ToString().ToLower() + ");\" style=\"width:100%;height:100%;background-color:" + BackgroundColor + ";\" >" + MyResult.E);
        }

        MyScriptB.Append("<div id=\"Frame\"></div>" + MyResult.E);
        // The movie's NoScript text is written into the page as is, without encoding.
        if (!string.IsNullOrEmpty((string)MyMovie.NoScript)) {
          MyScriptB.Append("<noscript>" + MyResult.E);
          MyScriptB.Append((string)MyMovie.NoScript);
          MyScriptB.Append("</noscript>" + MyResult.E);
        }
        // Adds the classic Google Analytics ga.js loader, with the movie's account id placed as is
        // inside a JavaScript string.
        if (!string.IsNullOrEmpty(MyMovie.GoogleAnalytics)) {
          MyScriptB.Append("<script type=\"text/javascript\">" + MyResult.E);
          MyScriptB.Append("var _gaq = _gaq || [];" + MyResult.E);
          MyScriptB.Append("_gaq.push(['_setAccount', '" + MyMovie.GoogleAnalytics + "']);" + MyResult.E);
          MyScriptB.Append("_gaq.push(['_trackPageview']);" + MyResult.E);
          MyScriptB.Append("(function() {" + MyResult.E);
          MyScriptB.Append("var ga = document.createElement('script'); ga.type = 'text/javascript'; ga.async = true;" + MyResult.E);
          MyScriptB.Append("ga.src = ('https:' == document.location.protocol ? 'https://ssl' : 'http://www') + '.google-analytics.com/ga.js';" + MyResult.E);
          MyScriptB.Append("var s = document.getElementsByTagName('script')[0]; s.parentNode.insertBefore(ga, s);" + MyResult.E);
          MyScriptB.Append("})();" + MyResult.E);
          MyScriptB.Append("</script>" + MyResult.E);
        }
        MyScriptB.Append("</body>" + MyResult.E);
        MyScriptB.Append("</html>" + MyResult.E);

        // Save html file
        HCIO.Save(Folder + Name + ".html", MyScriptB.ToString());
        // Only sounds count as media for the caller; video is not included here.
        HasMedia = (MyResult.SoundsUsed.Count > 0);

        // Export progress is reported only when a parent form exists. The short sleep lets the
        // dialog show the new progress value.
        if (NewParent != null) {
          NewParent.DialogExportProgress++;
          System.Threading.Thread.Sleep(100);
        }
      } catch (IOException Ex) {
        // IO errors and HiddenException are only shown to the user. Other exceptions are also
        // tracked before being shown. Every path returns the result with Success still false.
        MessageForm.Show(NewParent, Lang.Get("ErrorExport") + "\r\n\r\n" + Folder + Name + ".html\r\n\r\n" + Ex.Message, Lang.Get("Export"), "Export");
        return MyResult;
      } catch (HiddenException Ex) {
        MessageForm.Show(NewParent, Lang.Get("ErrorExport") + "\r\n\r\n" + Folder + Name + ".html\r\n\r\n" + Ex.Message, Lang.Get("Export"), "Export");
        return MyResult;
      } catch (Exception Ex) {
        Tools.TrackError("HTML Export " + Ex.ToString());
        MessageForm.Show(NewParent, Lang.Get("ErrorExport") + "\r\n\r\n" + Folder + Name + ".html\r\n\r\n" + Ex.Message, Lang.Get("Export"), "Export");
        return MyResult;
      }

      // Success is set only after the HTML file has been saved.
      MyResult.Success = true;
      return MyResult;
    }

    /// <summary>
    /// Builds the head markup that GetContent inserts after the opening head tag, writing the
    /// movie's icon files along the way when an icon is set. Text values are HTML or attribute
    /// encoded; the viewport depends on scale and gesture settings.
    /// </summary>
    static string PageHead(Movie MyMovie, string Name, string ImageFolder, HTMLExporterDetails HED) {
      Version MyVersion = Tools.Version;
      HCStringBuilder MyHeadB = new HCStringBuilder();
      // An empty movie title falls back to the sanitised export name.
      if (string.IsNullOrEmpty(MyMovie.Title)) {
        MyHeadB.Append("<title>" + Tools.HtmlEncode(Name) + "</title>" + HED.E);
      } else {
        MyHeadB.Append("<title>" + Tools.HtmlEncode(MyMovie.Title) + "</title>" + HED.E);
      }
      MyHeadB.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\" />" + HED.E);
      MyHeadB.Append("<meta name=\"Generator\" content=\"" + SoftwareSettings.FullSoftwareName + " " + MyVersion.Major + "." + MyVersion.Minor + "\" />" + HED.E);
      // Build has already been increased by GetContent, so Build 41 before export gives "1.0.42".
      MyHeadB.Append("<meta name=\"Version\" content=\"1.0." + MyMovie.Build + "\" />" + HED.E);

      if (!string.IsNullOrEmpty(MyMovie.Icon)) {
        MyHeadB.Append(SaveIcon(MyMovie, ImageFolder, HED));
      }

      // When ShowDrarevex is set, a fixed description and author link replace the movie's own
      // Author and Description.
      if (Loader.ShowDrarevex) {
        MyHeadB.Append("<meta name=\"Description\" content=\"" + Tools.AttEncode(Lang.Get("FreeVersionMovieDescription")) + "\" />" + HED.E);
        MyHeadB.Append("<link rel=\"author\" href=\"http://www.vendor.example?Link=FV\" />" + HED.E);
      } else {
        if (!string.IsNullOrEmpty(MyMovie.Author)) {
          MyHeadB.Append("<meta name=\"Author\" content=\"" + Tools.AttEncode(MyMovie.Author) + "\" />" + HED.E);
        }
        if (!string.IsNullOrEmpty(MyMovie.Description)) {
          MyHeadB.Append("<meta name=\"Description\" content=\"" + Tools.AttEncode(MyMovie.Description) + "\" />" + HED.E);
        }
      }

      // no cache
      if (MyMovie.DoNotCache) {
        MyHeadB.Append("<meta http-equiv=\"cache-control\" content=\"no-cache\">" + HED.E);
        MyHeadB.Append("<meta http-equiv=\"expires\" content=\"0\">" + HED.E);
        MyHeadB.Append("<meta http-equiv=\"pragma\" content=\"no-cache\">" + HED.E);
      }

      string NoUserScalable = null;
      NoUserScalable = ",minimal-ui";

      // Custom and Fixed scales declare the movie size, so an 800 × 600 movie gives
      // "width=800,height=600,minimal-ui". Other scales fix the zoom at 1.0 only for Up or Down
      // gestures; otherwise no viewport tag is written.
      if (MyMovie.Scale == MovieScale.Custom || MyMovie.Scale == MovieScale.Fixed) {
        MyHeadB.Append("<meta id=\"viewport\" name=\"viewport\" content=\"width=" + MyMovie.Width + ",height=" + MyMovie.Height + NoUserScalable + "\">" + HED.E);
      } else if (MyMovie.AllowGestures == Gestures.Up) {
        MyHeadB.Append("<meta id=\"viewport\" name=\"viewport\" content=\"minimum-scale=1.0, maximum-scale=1.0,initial-scale=1.0,user-scalable=no" + NoUserScalable + "\">" + HED.E);
      } else if (MyMovie.AllowGestures == Gestures.Down) {
        MyHeadB.Append("<meta id=\"viewport\" name=\"viewport\" content=\"minimum-scale=1.0,maximum-scale=1.0,initial-scale=1.0,user-scalable=no" + NoUserScalable + "\">" + HED.E);
      }

      // The web-app meta tags are added only when the caller allows web-app mode.
      if (HED.AllowWebApp) {
        // iOS
        MyHeadB.Append("<meta name=\"apple-mobile-web-app-capable\" content=\"yes\" />" + HED.E);
        MyHeadB.Append("<meta name=\"apple-mobile-web-app-status-bar-style\" content=\"black\" />" + HED.E);
        // Windows
        MyHeadB.Append("<meta name=\"HandheldFriendly\" content=\"true\" />" + HED.E);
      }
      return MyHeadB.ToString();
    }
  }
}
