/*
 * Builds the main editor window and routes every command in it. The constructor registers each
 * toolbar and menu entry under a string id, then opens the start, movie or file tab according to
 * the filename passed in and the start-page setting. Pages are found again by id or by title, so
 * each Show method reselects an open page instead of adding a second one. UpdateToolbar is the one
 * place that shows, hides and enables entries, and it reruns on every tab switch, focus change,
 * tool change and selection change. Commands arrive in OnToolBarSelect, which handles them here or
 * hands them to the current tab. Saving zips the movie XML and its media in the temp folder, then
 * copies the zip over the movie file; a SaveManager drives autosave and is nudged through Move on
 * most input.
 */
using DalraNia.Controls;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.Forms;
using Drarevex.Common.Utilities;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;
using System;
using System.Collections.Generic;
using Animator = DalraNia;
using Common = Drarevex.Common;
using Core = Drarevex.Core;
using CustomValues = Drarevex.Common.CustomValues;


namespace DalraNia {

	/// <summary>
	/// The form is also an IKeyControl. Shortcut ids that reach it are passed to the movie tab and
	/// then up that tab's parent chain.
	/// </summary>
	class AnimatorForm : HCForm, IKeyControl {
		/// <summary>
		/// A non-empty NewFilename takes precedence over the remembered LastFile and is recorded as
		/// both the last file and a recent file before it is loaded. When NewFilename is empty,
		/// StartPage decides whether to show the start tab, load LastFile, or only show the movie
		/// tab. All entries are registered before UpdateToolbar runs at the end, because it shows
		/// and hides them by the same ids.
		/// </summary>
		public AnimatorForm(string NewFilename)
			: base(true, true) {
			// Rendering stays off for the whole build and is turned back on as the constructor's
			// last step.
			Rendering = false;
			ArtColors.Load();
			// OnResize, the key handlers and the menu handler all call MySaveManager.Move, so the
			// manager is created before anything that can raise them. Its OnSave event is the
			// autosave path, which ends in TSSave.
			MySaveManager = new SaveManager(this);
			MySaveManager.OnSave += new VEmpty(MySaveManager_OnSave);
			// The update check can report from another thread; Update_OnUpdateFound marshals to
			// the UI thread before it shows a dialog.
			Common.Forms.Update.OnUpdateFound += new VString(Update_OnUpdateFound);

			//File
			ToolBar.Add(CommonMenus.New, "~TopFile");
			ToolBar.Add(CommonMenus.Open, "~TopFile");
			ToolBar.Add(CommonMenus.Save, "~TopFile");
			ToolBar.Add(CommonMenus.SaveAs, "~TopFile");
			// Print and PrintAll have no case in OnToolBarSelect, so they reach the current tab
			// through the default branch. UpdateToolbar shows them only while the help tab is
			// current.
			ToolBar.Add("~Print", "Print", "~PrintHelp", "Printer", "~TopFile", new ShortcutKey(Keys.Control, Keys.P), true);
			ToolBar.Add("~PrintAll", "PrintAll", "~PrintAllHelp", "Printer", "~TopFile", default(ShortcutKey), false);
			// Picks from the recent list come back through OnToolBarSelectRecent, not
			// OnToolBarSelect.
			ToolBar.AddRecentList("~TopFile");
			ToolBar.Add(CommonMenus.Preferences, "~TopFile");

			//Edit
			ToolBar.Add(CommonMenus.Undo, "~TopEdit");
			ToolBar.Add(CommonMenus.Redo, "~TopEdit");
			ToolBar.Add(CommonMenus.SelectAll, "~TopEdit");
			ToolBar.Add(CommonMenus.SelectNone, "~TopEdit");
			ToolBar.Add(CommonMenus.Align, "~TopEdit");
			ToolBar.Add(CommonMenus.Cut, "~TopEdit");
			ToolBar.Add(CommonMenus.Copy, "~TopEdit");
			ToolBar.Add(CommonMenus.Paste, "~TopEdit");
			ToolBar.Add(CommonMenus.Duplicate, "~TopEdit");
			ToolBar.Add(CommonMenus.Delete, "~TopEdit");
			ToolBar.Add(CommonMenus.Rename, "~TopEdit");
			ToolBar.Add(CommonMenus.Transform, "~TopEdit");
			ToolBar.Add("~Indent", "Indent", "~IndentHelp", "Indent", "~TopEdit", default(ShortcutKey), true);
			ToolBar.Add("~Unindent", "Unindent", "~UnindentHelp", "Unindent", "~TopEdit", default(ShortcutKey), true).Gap = true;
			ToolBar.Add("~Comment", "Comment", "~CommentHelp", "Comment", "~TopEdit", default(ShortcutKey), true);
			ToolBar.Add("~Uncomment", "Uncomment", "~UncommentHelp", "Uncomment", "~TopEdit", default(ShortcutKey), true).Gap = true;

			//View
			ToolBar.Add("~ZoomPlus", "ZoomPlus", "~ZoomPlusHelp", "ZoomPlus", "~TopView", new ShortcutKey(Keys.Alt, Keys.Up), false);
			ToolBar.Add("~ZoomMinus", "ZoomMinus", "~ZoomMinusHelp", "ZoomMinus", "~TopView", new ShortcutKey(Keys.Alt, Keys.Down), false);
			ToolBar.Add("~Grid", "Grid", null, "Grid", "~TopView", new ShortcutKey(Keys.Control, Keys.G), false);
			ToolBar.Add("~Guides", "Guides", "~GuidesHelp", "Guides", "~TopView", new ShortcutKey(Keys.Control, Keys.Shift, Keys.G), false, true);
			ToolBar.Add("~ClearGuides", "ClearGuides", "~ClearGuidesHelp", null, "~TopView", default(ShortcutKey), false, true);
			// AddCheckMenu takes two shortcuts, the first and a second alternative, and adds a
			// check-style entry instead of a plain one.
			ToolBar.AddCheckMenu("~ShowRulers", "ShowRulers", "Ruler", "~TopView", new ShortcutKey(Keys.Control, Keys.R), new ShortcutKey(Keys.Alt, Keys.R), false, true);

			ToolBar.Add(CommonMenus.ProSettings, "~TopView");

			//Movie
			ToolBar.Add("~Play", "Play", "~PlayHelp", "Play", "~TopMovie", new ShortcutKey(Keys.F5));
			// PlayFromFrame and PlayScene both look up the index of the current scene. They are
			// shown only on the movie tab, because they read the main movie's state and not a
			// timeline's.
			ToolBar.Add("~PlayFromFrame", "PlayFromFrame", "~PlayFromFrameHelp", "Play", "~TopMovie", new ShortcutKey(Keys.Shift, Keys.F5), false, true);
			ToolBar.Add("~PlayScene", "PlayScene", "~PlaySceneHelp", "Play", "~TopMovie", new ShortcutKey(Keys.F6), false, true);
			// Opens the scene list dialog. OnToolBarSelect records an undo step before it replaces
			// the movie's SceneList.
			ToolBar.Add("~Scenes", "Scenes", "~ScenesHelp", "Scene", "~TopMovie", new ShortcutKey(Keys.F7), new ShortcutKey(Keys.Control, Keys.K), true, true);

			//Library
			ToolBar.Add("~Folder", "AddFolder", "~FolderHelp", "AddFolder", "~TopLibrary", new ShortcutKey(Keys.Control, Keys.Shift, Keys.F), false);
			// Import opens the multi-select file dialog and feeds the chosen files into
			// Import(string[]), which adds them to the current movie's library.
			ToolBar.Add("~Import", "Import", "~ImportHelp", "Import", "~TopLibrary", new ShortcutKey(Keys.Control, Keys.I), true);
			ToolBar.Add("~ClipArt", "ClipArt", "~ClipArtHelp", "ClipArt", "~TopLibrary", new ShortcutKey(Keys.Control, Keys.Shift, Keys.C), true, true);
			// Export sits under the movie menu although it is declared among the library entries.
			// UpdateToolbar ties its visibility to HasAnimator.
			ToolBar.Add("~Export", "Export", "~ExportHelp", "Export", "~TopMovie", new ShortcutKey(Keys.Control, Keys.E)).Gap = true;

			//Object
			ToolBar.Add("~Resize", "ResizeDrawing", "~ResizeDrawingHelp", "ResizeDrawing", "~TopEdit");
			ToolBar.Add("~Resize", "ResizeImage", "~ResizeImageHelp", "ResizeImage", "~TopEdit");
			ToolBar.Add("~FlipHorizontal", "FlipHorizontal", null, "FlipH", "~TopEdit", default(ShortcutKey), false);
			ToolBar.Add("~FlipVertical", "FlipVertical", null, "FlipV", "~TopEdit", default(ShortcutKey), false);
			// Buttons with Hold set act as tool toggles. They are kept in fields so UpdateToolbar
			// can set HoldValue from the tool that the current drawing or image tab reports.
			AdjustButton = ToolBar.Add("~Adjust", "Adjust", "~AdjustHelp", "Adjust", "~TopEdit", default(ShortcutKey));
			AdjustButton.Hold = true;
			ScaleButton = ToolBar.Add("~ScaleShape", "ScaleShape", "~ScaleShapeHelp", "Scale", "~TopEdit", default(ShortcutKey));
			ScaleButton.Hold = true;
			RotateButton = ToolBar.Add("~Rotate", "RotateShape", "~RotateHelp", "Rotate", "~TopEdit", default(ShortcutKey));
			RotateButton.Hold = true;
			MoveButton = ToolBar.Add("~Move", "MoveShape", "~MoveHelp", "SizeAll", "~TopEdit", default(ShortcutKey));
			MoveButton.Hold = true;
			ToolBar.Add("~Layer", "AddLayer", "~LayerHelp", "AddFolder", "~TopMovie", new ShortcutKey(Keys.Control, Keys.L), false);
			ToolBar.Add("~DrawShape", "DrawShape", "~DrawShapeHelp", "ShapeLayer", "~TopDrawShape", new ShortcutKey(Keys.Alt, Keys.S), false);
			ToolBar.Add("~DrawLines", "DrawLines", "~DrawLinesHelp", "LineLayer", "~TopDrawShape", new ShortcutKey(Keys.Alt, Keys.L), false);
			ToolBar.Add("~Tools", "Tools", null, null, "~TopDrawShape", default(ShortcutKey), false);
			// AddDrop creates the drop button named Tools. The drawing tool entries that follow
			// use ".Tools" as parent and "Tools" as group, so they appear inside it.
			ToolBar.AddDrop("Tools", "~ToolsHelp");
			AddPointButton = ToolBar.Add("~AddPoint", "AddPoint", "~AddPointHelp", "AddPoint", ".Tools", "Tools", default(ShortcutKey), default(ShortcutKey), true);
			AddPointButton.Hold = true;
			DrawButton = ToolBar.Add("~Draw", "Draw", "~DrawHelp", "Draw", ".Tools", "Tools", default(ShortcutKey), default(ShortcutKey), true);
			DrawButton.Hold = true;
			DrawLineButton = ToolBar.Add("~DrawLine", "DrawLine", "~DrawLineHelp", "DrawLine", ".Tools", "Tools", default(ShortcutKey), default(ShortcutKey), true);
			DrawLineButton.Hold = true;
			DrawBoxButton = ToolBar.Add("~DrawBox", "DrawBox", "~DrawBoxHelp", "VectorRectangle", ".Tools", "Tools", default(ShortcutKey), default(ShortcutKey), true);
			DrawBoxButton.Hold = true;
			DrawCircleButton = ToolBar.Add("~DrawCircle", "DrawCircle", "~DrawCircleHelp", "VectorCircle", ".Tools", "Tools", default(ShortcutKey), default(ShortcutKey), true);
			DrawCircleButton.Hold = true;
			EraseButton = ToolBar.Add("~Erase", "Erase", "~EraseHelp", "Eraser", ".Tools", "Tools", default(ShortcutKey), default(ShortcutKey), true);
			EraseButton.Hold = true;
			// The Trace check mark is driven by MyAnimatorTab.Movie.Trace, not by the drawing
			// tab's tool, so it reflects the movie setting.
			TraceButton = ToolBar.Add("~Trace", "Trace", "~TraceHelp", "Trace", "~TopDrawShape", default(ShortcutKey), true, true);
			TraceButton.Hold = true;
			TraceButton.Gap = true;
			PaintBrushButton = ToolBar.Add("~PaintBrush", "PaintBrush", "~PaintBrushHelp", "PaintBrush", "~TopDrawShape", default(ShortcutKey));
			PaintBrushButton.Hold = true;
			// The image tools reuse the drawing captions under ids prefixed with Image. This lets
			// UpdateToolbar show one set on image tabs and the other on drawing tabs without the
			// ids colliding.
			ImageDrawButton = ToolBar.Add("~Draw", "ImageDraw", "~DrawHelp", "Draw", "~TopDrawShape", default(ShortcutKey));
			ImageDrawButton.Hold = true;
			ImageDrawLineButton = ToolBar.Add("~DrawLine", "ImageDrawLine", "~DrawLineHelp", "DrawLine", "~TopDrawShape", default(ShortcutKey));
			ImageDrawLineButton.Hold = true;
			ImageDrawBoxButton = ToolBar.Add("~DrawBox", "ImageDrawBox", "~DrawBoxHelp", "Rectangle", "~TopDrawShape", default(ShortcutKey));
			ImageDrawBoxButton.Hold = true;
			ImageDrawCircleButton = ToolBar.Add("~DrawCircle", "ImageDrawCircle", "~DrawCircleHelp", "Circle", "~TopDrawShape", default(ShortcutKey));
			ImageDrawCircleButton.Hold = true;
			FloodFillButton = ToolBar.Add("~FloodFill", "FloodFill", "~FloodFillHelp", "FloodFill", "~TopDrawShape", default(ShortcutKey));
			FloodFillButton.Hold = true;
			ImageEraseButton = ToolBar.Add("~Erase", "ImageErase", "~EraseImageHelp", "Eraser", "~TopDrawShape", default(ShortcutKey));
			ImageEraseButton.Hold = true;
			CropButton = ToolBar.Add("~Crop", "Crop", "~CropHelp", "Crop", "~TopImage");
			CropButton.Hold = true;
			CutoutButton = ToolBar.Add("~Cutout", "Cutout", "~CutoutHelp", "Cutout", "~TopImage");
			CutoutButton.Hold = true;
			DropperButton = ToolBar.Add("~ColorDropper", "ColorDropper", "~ColorDropperHelp", "Dropper", "~TopImage");
			DropperButton.Hold = true;
			DropperButton.Gap = true;
			ToolBar.Add("~Filters", "Filters", null, null, "~TopImage", default(ShortcutKey), false, true);
			// The Filters drop button itself is flagged Pro; each filter entry below is placed in
			// it through the ".Filters" parent and the "Filters" group.
			var Button = ToolBar.AddDrop("Filters", "~FiltersHelp");
			Button.Pro = true;
			ToolBar.Add("~Blur", "Blur", "~BlurHelp", "Blur", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Sharpen", "Sharpen", "~SharpenHelp", "Sharpen", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Grayscale", "Grayscale", "~GrayscaleHelp", "Grayscale", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Sepia", "Sepia", "~SepiaHelp", "Sepia", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Tint", "Tint", "~TintHelp", "Tint", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Shadow", "Shadow", "~ShadowHelp", "Shadow", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Noise", "Noise", "~NoiseHelp", "Noise", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Negative", "Negative", "~NegativeHelp", "Negative", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Brighten", "Brighten", "~BrightenHelp", "Brighten", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~Darken", "Darken", "~DarkenHelp", "Darken", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~IncreaseContrast", "IncreaseContrast", "~IncreaseContrastHelp", "IncreaseContrast", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~DecreaseContrast", "DecreaseContrast", "~DecreaseContrastHelp", "DecreaseContrast", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~TiltX", "TiltX", "~TiltXHelp", "TiltX", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);
			ToolBar.Add("~TiltY", "TiltY", "~TiltYHelp", "TiltY", ".Filters", "Filters", default(ShortcutKey), default(ShortcutKey), true, true);

			//Shapes
			ToolBar.Add("~Shapes", "Shapes", null, null, "~TopLibrary", default(ShortcutKey), false);
			// The favourites list is one comma-separated string of entry ids stored under the
			// AnimatorShapes key.
			ToolBar.SetFavs("AnimatorShapes", "AddDrawing,AddImage,AddText,AddBox,AddButton,AddCircle,AddSound,AddTriangle,AddVideo,AddTimeline");
			ToolBar.AddDrop("MoreShapes", "~MoreShapesHelp");
			// This is a bubble sort of ShapeList by translated caption, so the shapes menu is
			// alphabetical in the current language. For example, if the order holds Star then
			// Arrow and those are their captions, the comparison is above zero, so they swap and
			// IsChange forces another pass. The loop stops after a pass with no swaps. Sorting
			// reorders the readonly array's elements in place, and UpdateToolbar later walks that
			// same array.
			bool IsChange = false;
			string Temp = null;
			do {
				IsChange = false;
				for (int i = 0; i < ShapeList.Length - 1; i++) {
					if (string.Compare(Lang.Get(ShapeList[i]), Lang.Get(ShapeList[i + 1])) > 0) {
						Temp = ShapeList[i];
						ShapeList[i] = ShapeList[i + 1];
						ShapeList[i + 1] = Temp;
						IsChange = true;
					}
				}
			} while (IsChange);
			// The id is "Add" plus the shape name with Box replaced by Rectangle, so Box becomes
			// AddRectangle and RoundBox becomes AddRoundRectangle, while Star stays AddStar. The
			// icon name gets the same replacement. UpdateToolbar rebuilds exactly this id to show
			// and hide the entry, and the last argument comes from Library.IsPro for each shape.
			for (int i = 0; i < ShapeList.Length; i++) {
				ToolBar.Add("~" + ShapeList[i], "Add" + ShapeList[i].Replace("Box", "Rectangle"), "~" + ShapeList[i] + "Help", ShapeList[i].Replace("Box", "Rectangle"), ".Shapes", "MoreShapes", default(ShortcutKey), default(ShortcutKey), true, Library.IsPro(ShapeList[i]));
			}
			//Objects
			ToolBar.Add("~Objects", "Objects", null, null, "~TopLibrary", default(ShortcutKey), false);
			ToolBar.AddDrop("MoreObjects", "~MoreObjectsHelp");
			// Drawing, Image and Text are registered by hand before the loop. Each passes the same
			// Ctrl+Shift combination for both shortcut slots.
			ToolBar.Add("~Drawing", "Drawing", "~DrawingHelp", "Drawing", ".Objects", "MoreObjects", new ShortcutKey(Keys.Control, Keys.Shift, Keys.D), new ShortcutKey(Keys.Control, Keys.Shift, Keys.D), true);
			ToolBar.Add("~Image", "AddImage", "~ImageHelp", "Image", ".Objects", "MoreObjects", new ShortcutKey(Keys.Control, Keys.Shift, Keys.I), new ShortcutKey(Keys.Control, Keys.Shift, Keys.I), true);
			ToolBar.Add("~Text", "AddText", "~TextHelp", "Text", ".Objects", "MoreObjects", new ShortcutKey(Keys.Control, Keys.Shift, Keys.T), new ShortcutKey(Keys.Control, Keys.Shift, Keys.T), true);
			// InputSelect is added only when Tools.IsDebugPC is true; every other object in
			// ObjectList always gets an entry with id "Add" plus its name.
			for (int i = 0; i < ObjectList.Length; i++) {
				if (Tools.IsDebugPC || ObjectList[i] != "InputSelect") {
					ToolBar.Add("~" + ObjectList[i], "Add" + ObjectList[i], "~" + ObjectList[i] + "Help", ObjectList[i], ".Objects", "MoreObjects", default(ShortcutKey), default(ShortcutKey), true, Library.IsPro(ObjectList[i]));
				}
			}
			//Files
			ToolBar.Add("~ScriptFile", "ScriptFile", "~ScriptFileHelp", "Script", "~TopLibrary", default(ShortcutKey), false, true);
			ToolBar.Add("~CSSFile", "CSSFile", "~CSSFileHelp", "CSSFile", "~TopLibrary", default(ShortcutKey), false, true);
			ToolBar.Add("~XMLFile", "XMLFile", "~XMLFileHelp", "XMLFile", "~TopLibrary", default(ShortcutKey), false, true);
			ToolBar.Add("~ImportLibrary", "ImportLibrary", "~ImportLibraryHelp", "ImportLibrary", "~TopLibrary", default(ShortcutKey), false, true);

			// The Timeline submenu holds playhead navigation and its own zoom pair. These ids have
			// no case in OnToolBarSelect, so the current tab receives them through the default
			// branch.
			ToolBar.Add("~EditMovie", "EditMovie", "~EditMovieHelp", "Movie", "~TopMovie", new ShortcutKey(Keys.Control, Keys.M), false);
			ToolBar.Add("~Timeline", "Timeline", null, null, "~TopMovie", default(ShortcutKey), false);
			ToolBar.Add("~TimelineStart", "TimelineStart", null, null, ".Timeline", new ShortcutKey(Keys.Alt, Keys.Home), false);
			ToolBar.Add("~TimelineBackward", "TimelineBackward", null, null, ".Timeline", new ShortcutKey(Keys.Alt, Keys.Left), false);
			ToolBar.Add("~TimelineForward", "TimelineForward", null, null, ".Timeline", new ShortcutKey(Keys.Alt, Keys.Right), false);
			ToolBar.Add("~TimelineEnd", "TimelineEnd", null, null, ".Timeline", new ShortcutKey(Keys.Alt, Keys.End), false);
			ToolBar.Add("~ZoomPlus", "TimelineZoomPlus", "~ZoomPlusHelp", "ZoomPlus", ".Timeline", new ShortcutKey(Keys.Control, Keys.Alt, Keys.Up), false);
			ToolBar.Add("~ZoomMinus", "TimelineZoomMinus", "~ZoomMinusHelp", "ZoomMinus", ".Timeline", new ShortcutKey(Keys.Control, Keys.Alt, Keys.Down), false);
			// Builds the ~ScriptOptions menu of script snippets. UpdateToolbar shows that menu
			// only while a script tab is current.
			AddScriptOptions();
			ToolBar.AddAllHelp();
			// Two search boxes are added. UpdateToolbar shows the one registered with true for
			// script and text editors, and the one registered with false for the other tab kinds.
			// Both report through ToolBar_OnSearch to the current tab.
			ToolBar.AddSearch(true);
			ToolBar.AddSearch(false);
			ToolBar.AddControl("ClipArtChoice", MyClipArtChoice);
			// The choice starts at the saved ClipArtSite setting, with OpenClipArt.org as the
			// default. Changes are pushed to the clip art tab only if that tab has already been
			// created.
			MyClipArtChoice.Choice = new LangText[] { new LangText("OpenClipArt.org"), new LangText("Google") };
			MyClipArtChoice.Value = SoftwareSettings.GetString("ClipArtSite", "OpenClipArt.org");
			MyClipArtChoice.ShowName = false;
			MyClipArtChoice.Size = new HCSize(125, Art.PropertyMediumHeight);
			MyClipArtChoice.OnChanged += new VObject(MyClipArtChoice_OnChanged);
			ToolBar.OnSearch += new IntObjectString(ToolBar_OnSearch);
			ToolBar.OnShowSearch += new VObjectInt(ToolBar_OnShowSearch);
			// Files dropped on the window are handed to OpenFiles.
			AllowDrop = true;
			DragEnter += (Sender, e) => e.Effect = e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop) ? System.Windows.Forms.DragDropEffects.Copy : System.Windows.Forms.DragDropEffects.None;
			DragDrop += (Sender, e) => OpenFiles((string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop));
			// The movie page is added here only for the two start pages that open a movie.
			// Otherwise MyAnimator stays null, HasAnimator is false, and the movie-only entries
			// stay hidden until ShowMovieTab adds the page.
			if (SoftwareSettings.StartPage == StartPageTypes.StartPageShowLastMovie || SoftwareSettings.StartPage == StartPageTypes.StartPageShowNewMovie)
				MyAnimator = MyTabs.AddPage(new LangText("~Movie"), "Movie", "Movie", true, MyAnimatorTab);
			// MyAnimatorTab is one instance that is reused for every new or loaded movie, so its
			// events are wired once, here.
			MyAnimatorTab.OnCustomChoice += new StringArrayString(MyProperties_OnCustomChoice);
			MyAnimatorTab.OnCustomEdit += new Core.ObjectObject(MyProperties_OnCustomEdit);
			MyAnimatorTab.OnScriptEdit += new VObjectStringStringParse(MyProperties_OnScriptEdit);
			MyAnimatorTab.OnImport += new VObject(MyMovie_OnImport);
			MyAnimatorTab.Movie.OnDeleteItem += new VObjectString(AnimatorForm_OnDeleteItem);
			Controls.Add(MyTabs);
			MyTabs.OnClosing += new BoolObjectString(MyTabs_OnClosing);
			MyTabs.OnClosed += new VObjectString(MyTabs_OnClosed);
			MyTabs.OnSelectedIndexChanged += new VObject(MyTabs_OnSelectedIndexChanged);
			// The rename handler is bound to the current library. NewMovie and LoadMovie detach it
			// before they replace the movie and attach it again afterwards.
			MyAnimatorTab.Movie.Library.OnRename += new VStringString(Library_OnRename);

			// Example trace: with NewFilename empty, StartPage set to StartPageShowNewMovie and LastFile
			// set to a.hani, AddFilename is a.hani. The load test then fails because StartPage is
			// not StartPageShowLastMovie, so ShowMovieTab only selects the page added earlier, without
			// loading. With StartPageShowLastMovie, LoadMovie(a.hani) runs. With StartPageShowStart, the start tab
			// opens and neither branch below does anything.
			string AddFilename = SoftwareSettings.GetString("LastFile");
			if (!string.IsNullOrEmpty(NewFilename)) {
				AddFilename = NewFilename;
				SoftwareSettings.SetString("LastFile", AddFilename);
				SoftwareSettings.AddRecent(AddFilename);
				SoftwareSettings.Save();
				ToolBar.UpdateRecent();
			} else if (SoftwareSettings.StartPage == StartPageTypes.StartPageShowStart) {
				ShowStartTab();
			}
			if (!string.IsNullOrEmpty(AddFilename)) {
				if (!string.IsNullOrEmpty(NewFilename) || SoftwareSettings.StartPage == StartPageTypes.StartPageShowLastMovie)
					LoadMovie(AddFilename);
				else if (SoftwareSettings.StartPage == StartPageTypes.StartPageShowNewMovie)
					ShowMovieTab();
			} else if (SoftwareSettings.StartPage == StartPageTypes.StartPageShowNewMovie)
				ShowMovieTab();
			// Global item and value changes keep the toolbar and the autosave timer in step with
			// edits made anywhere in the editor.
			GlobalChange.OnItemChanged += new VString(GlobalChange_OnItemChanged);
			GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);
			Tools.OnFocusChanged += new VEmpty(Tools_OnFocusChanged);
			// The names of the CustomValues.Scripts enum are registered as extra words with
			// CodeParser.
			CodeParser.AddExtraWords(Enum.GetNames(typeof(CustomValues.Scripts)));
			UpdateTitle();
			DrarevexSettings.OnChanged += new VEmpty(DrarevexSettings_OnChanged);
			SetInnerSize(new HCSize(940, 600));
			MinimumSize = new HCSize(400, 300);
			LoadMax(false, true);
			BringToFront();
			Tools.Track(Tools.PlatformCode + "Animator");
			Tools.TrackAddConversion(Tools.GetConversionState("Ani"));
			Art.OnInterfaceSizeChanged += new VEmpty(Art_OnInterfaceSizeChanged);
			ErrorForm.OnError += new VEmpty(ErrorForm_OnError);
			// This first UpdateToolbar call sets the visibility of every entry for whichever tab
			// ended up selected.
			UpdateToolbar();
			Rendering = true;
		}
		#region Variables
		/// <summary>
		/// Created first in the constructor and disposed in Dispose. Move is called on it before
		/// most user actions.
		/// </summary>
		SaveManager MySaveManager;
		/// <summary>
		/// This choice control is placed on the toolbar; its value is read from the ClipArtSite
		/// setting when the form is built.
		/// </summary>
		Common.Controls.PropertyChoice MyClipArtChoice = new Common.Controls.PropertyChoice();
		/// <summary>
		/// The tab fields are created lazily the first time they are shown and then kept. Closing
		/// their page does not null them, so reopening reuses the same instance and its event
		/// handlers.
		/// </summary>
		StartTab MyStartTab;
		SearchTab MySearchTab;
		LanguageTab MyLanguageTab;
		DemosTab MyDemosTab;
		Animator.Forms.LoaderTab MyLoaderTab;
		Animator.Forms.PreferencesTab MyPreferencesTab;
		Animator.Forms.ClipArtTab MyClipArtTab;
		/// <summary>
		/// MyAnimatorTab holds the movie being edited. It is never replaced, even when its page is
		/// closed, so the movie data survives closing and reopening the movie tab.
		/// </summary>
		AnimatorTab MyAnimatorTab = new AnimatorTab();
		HCTab MyTabs = new HCTab();
		/// <summary>
		/// Holds the movie page, or null when no movie page is open. HasAnimator tests this field,
		/// and UpdateTitle uses it to decide whether to rename the page.
		/// </summary>
		HCTabPage MyAnimator;
		Common.Help.HelpTab MyHelpTab;
		/// <summary>
		/// Names of the objects that may also be added inside a timeline. UpdateToolbar builds this
		/// on its first call.
		/// </summary>
		Dictionary<string, bool> MyTimelineObjects;
		/// <summary>
		/// The constructor sorts this array in place by translated caption. Box entries map to
		/// Rectangle in ids and icon names.
		/// </summary>
		readonly string[] ShapeList = new string[] { "Box", "Circle", "Line", "Triangle", "RoundBox", "RightTriangle", "Star", "Segment", "Donut", "DonutSegment", "Arrow", "Plus", "Diamond", "RegularShape", "RegularBorder", "Tear", "Stamp" };
		readonly string[] ObjectList = new string[] { "TextBox", "Timeline", "Button", "ToggleButton", "HotSpot", "Link", "GIF", "ImageGrid", "ImageViewer", "ImageSequence", "Page", "InputText", "InputPassword", "InputHidden", "InputMultilineText", "InputCheckbox", "InputOption", "InputSelect", "Sound", "SoundLink", "Ogg", "Video", "YouTube", "Vimeo", "HTML", "Cursor" };
		HCToolbarButton ScaleButton;
		HCToolbarButton RotateButton;
		HCToolbarButton TraceButton;
		HCToolbarButton AdjustButton;
		HCToolbarButton MoveButton;
		HCToolbarButton DrawButton;
		HCToolbarButton AddPointButton;
		HCToolbarButton DrawLineButton;
		HCToolbarButton EraseButton;
		HCToolbarButton DrawCircleButton;
		HCToolbarButton DrawBoxButton;
		HCToolbarButton PaintBrushButton;
		HCToolbarButton FloodFillButton;
		HCToolbarButton CropButton;
		HCToolbarButton CutoutButton;
		HCToolbarButton DropperButton;
		HCToolbarButton ImageDrawButton;
		HCToolbarButton ImageDrawLineButton;
		HCToolbarButton ImageEraseButton;
		HCToolbarButton ImageDrawCircleButton;
		HCToolbarButton ImageDrawBoxButton;
		/// <summary>
		/// Id of the tab that was selected at the last UpdateToolbar call. It starts as null, so
		/// the first call that finds a selected tab forces a toolbar resize.
		/// </summary>
		string LastTab;
		#endregion
		#region Tabs
		/// <summary>
		/// Once the movie page has closed, every tab that edits the movie's contents and every clip
		/// art tab goes with it. MyAnimator is then nulled so UpdateToolbar hides the movie-only
		/// entries. The loop runs backwards so that closing a page does not shift the indexes still
		/// to be visited, and Clear runs before ClosePage.
		/// </summary>
		void MyTabs_OnClosed(object Value1, string Id) {
			if (Id == "Movie") {
				CloseOldTabs();
				for (int i = MyTabs.Count - 1; i >= 0; i--) {
					if (MyTabs[i].Id == "ClipArt") {
						MyTabs[i].Control.Clear();
						MyTabs.ClosePage(i);
					}
				}
				MyAnimator = null;
				UpdateToolbar();
			}
		}
		/// <summary>
		/// Only the movie page can veto its own closing, through the unsaved-changes prompt. Every
		/// other tab closes without asking.
		/// </summary>
		bool MyTabs_OnClosing(object Value1, string Id) {
			if (Id == "Movie") {
				return CheckSaved();
			} else {
				return true;
			}
		}
		/// <summary>
		/// This adds the movie page back if it was closed. FindIndex runs again after AddPage,
		/// because AddPage does not return the index. Because the same MyAnimatorTab is passed, the
		/// page shows the movie that was open before.
		/// </summary>
		void ShowMovieTab() {
			Rendering = false;
			int Index = MyTabs.FindIndex("Movie");
			if (Index == -1) {
				MyAnimator = MyTabs.AddPage(new LangText("~Movie"), "Movie", "Movie", true, MyAnimatorTab);
				Index = MyTabs.FindIndex("Movie");
				MyTabs.Refresh();
			}
			MyTabs.SelectedIndex = Index;
			UpdateToolbar();
			MyTabs.Invalidate();
			Rendering = true;
		}
		void ShowStartTab() {
			Rendering = false;
			// Handlers are attached only when the start tab is first created, so calling
			// ShowStartTab again does not subscribe them twice.
			if (MyStartTab == null) {
				MyStartTab = new StartTab();
				MyStartTab.OnMenuPress += new VString(MyStartTab_OnMenuPress);
				MyStartTab.OnRecentPress += new VString(MyStartTab_OnRecentPress);
				MyStartTab.OnTutorialPress += new VString(MyStartTab_OnTutorialPress);
				MyStartTab.OnDemoPress += new VString(MyStartTab_OnDemoPress);
			}
			int Index = MyTabs.FindIndex("Start");
			if (Index == -1) {
				MyTabs.AddPage(new LangText("~Start"), "Start", "LightBulb", true, MyStartTab);
				Index = MyTabs.FindIndex("Start");
				MyTabs.Refresh();
			}
			MyTabs.SelectedIndex = Index;
			UpdateToolbar();
			MyTabs.Invalidate();
			Rendering = true;
		}
		/// <summary>
		/// The query runs only after the page is selected and the toolbar updated, and it always
		/// searches MyAnimatorTab.Movie, even when a timeline tab was current.
		/// </summary>
		void ShowSearchTab(string Query) {
			Rendering = false;
			if (MySearchTab == null) {
				MySearchTab = new SearchTab();
				MySearchTab.OnResult += new VObject(MySearchTab_OnResult);
			}
			int Index = MyTabs.FindIndex("Search");
			if (Index == -1) {
				MyTabs.AddPage(new LangText("~Search"), "Search", "SearchMovie", true, MySearchTab);
				Index = MyTabs.FindIndex("Search");
				MyTabs.Refresh();
			}
			MyTabs.SelectedIndex = Index;
			UpdateToolbar();
			MyTabs.Invalidate();
			MySearchTab.Start(MyAnimatorTab.Movie, Query);
			Rendering = true;
		}
		/// <summary>
		/// Each result walks up Parent links to the scene holder, which is either the movie or a
		/// timeline's data. A layer's Parent is its scene and the scene's Parent is the holder; a
		/// sprite sits one level deeper and a frame two. A movie holder selects the scene in the
		/// movie tab; any other holder opens the timeline tab of its ParentTimeline. SelectedFrame
		/// is set on that holder's LocalChange state after the tab is shown.
		/// </summary>
		void MySearchTab_OnResult(object Value) {
			Rendering = false;
			ISceneHolder Holder = null;
			SearchResult Results = (SearchResult)Value;
			System.Console.WriteLine("Search Object " + Results.Value + " " + Results.Type);
			switch (Results.Type) {
				case SearchResultTypes.Scene:
					ShowMovieTab();
					MyAnimatorTab.SetScene(((Scene)Results.Value).Name);
					break;
				case SearchResultTypes.Layer:
					if (((Layer)Results.Value).Parent.Parent.ChangeName == ISceneNames.Movie) {
						ShowMovieTab();
						MyAnimatorTab.SetScene(((Layer)Results.Value).Parent.Name);
					} else {
						ShowTimelineTab(((TimelineData)((Layer)Results.Value).Parent.Parent).ParentTimeline);
					}
					break;
				case SearchResultTypes.Timeline:
					Holder = ((Sprite)Results.Value).Parent.Parent.Parent;
					if (Holder.ChangeName == ISceneNames.Movie) {
						ShowMovieTab();
						MyAnimatorTab.SetScene(((Sprite)Results.Value).Parent.Parent.Name);
					} else {
						ShowTimelineTab(((TimelineData)((Sprite)Results.Value).Parent.Parent.Parent).ParentTimeline);
					}
					// A sprite with no frames is only navigated to; the selection is left
					// unchanged.
					if (((Sprite)Results.Value).Count > 0)
						LocalChange.Get(Holder).SelectedFrame = ((Sprite)Results.Value)[0];
					break;
				case SearchResultTypes.Frame:
					Holder = ((Frame)Results.Value).Parent.Parent.Parent.Parent;
					if (Holder.ChangeName == ISceneNames.Movie) {
						ShowMovieTab();
						MyAnimatorTab.SetScene(((Frame)Results.Value).Parent.Parent.Parent.Name, Results.Time);
					} else {
						ShowTimelineTab(((TimelineData)((Frame)Results.Value).Parent.Parent.Parent.Parent).ParentTimeline);
					}
					LocalChange.Get(Holder).SelectedFrame = (Frame)Results.Value;
					break;
				case SearchResultTypes.ScriptFrame:
					Holder = ((ScriptFrame)Results.Value).FindHolder;
					if (Holder.ChangeName == ISceneNames.Movie) {
						ShowMovieTab();
						MyAnimatorTab.SetScene(((ScriptFrame)Results.Value).ParentScene.Name, Results.Time);
					} else {
						ShowTimelineTab(((TimelineData)Holder).ParentTimeline);
					}
					LocalChange.Get(Holder).SelectedFrame = (ScriptFrame)Results.Value;
					break;
				// Items that have their own editor tab or dialog go through
				// MyProperties_OnCustomEdit. Every other item is shown in the movie tab's property
				// panel.
				case SearchResultTypes.Item:
					if (Results.Value is Movie) {
						ShowMovieTab();
						MyAnimatorTab.EditMovie();
						break;
					}
					ILibraryItem Item = (ILibraryItem)Results.Value;
					switch (Item.Type) {
						case LibraryItemTypes.Drawing:
						case LibraryItemTypes.Timeline:
						case LibraryItemTypes.Loader:
						case LibraryItemTypes.Page:
							MyProperties_OnCustomEdit(Item);
							break;
						default:
							ShowMovieTab();
							MyAnimatorTab.SetPropertyObject(Item);
							break;
					}
					break;
				// The first key in Results.Properties names the event or property to open. The
				// owner name is the text "Movie" for the movie itself, or otherwise the item's
				// library id from FindId. Running the query again in the toolbar afterwards lets
				// the editor that just opened search for the same text.
				case SearchResultTypes.Script:
					var Enumerator = Results.Properties.GetEnumerator();
					Enumerator.MoveNext();
					if (Results.Value is Movie) {
						MyProperties_OnScriptEdit(Results.Value, Lang.Get("Movie"), Enumerator.Current.Key, TextBoxParseTypes.Script);
					} else {
						MyProperties_OnScriptEdit(Results.Value, MyAnimatorTab.Movie.Library.FindId(Results.Value), Enumerator.Current.Key, TextBoxParseTypes.Script);
					}
					ToolBar.Search(Results.Query);
					break;
				case SearchResultTypes.CSS:
					Enumerator = Results.Properties.GetEnumerator();
					Enumerator.MoveNext();
					if (Results.Value is Movie) {
						MyProperties_OnScriptEdit(Results.Value, Lang.Get("Movie"), Enumerator.Current.Key, TextBoxParseTypes.CSS);
					} else {
						MyProperties_OnScriptEdit(Results.Value, MyAnimatorTab.Movie.Library.FindId(Results.Value), Enumerator.Current.Key, TextBoxParseTypes.CSS);
					}
					ToolBar.Search(Results.Query);
					break;
				case SearchResultTypes.XML:
					Enumerator = Results.Properties.GetEnumerator();
					Enumerator.MoveNext();
					if (Results.Value is Movie) {
						MyProperties_OnScriptEdit(Results.Value, Lang.Get("Movie"), Enumerator.Current.Key, TextBoxParseTypes.XML);
					} else {
						MyProperties_OnScriptEdit(Results.Value, MyAnimatorTab.Movie.Library.FindId(Results.Value), Enumerator.Current.Key, TextBoxParseTypes.XML);
					}
					ToolBar.Search(Results.Query);
					break;
				case SearchResultTypes.HTML:
					Enumerator = Results.Properties.GetEnumerator();
					Enumerator.MoveNext();
					if (Results.Value is Movie) {
						MyProperties_OnScriptEdit(Results.Value, Lang.Get("Movie"), Enumerator.Current.Key, TextBoxParseTypes.HTML);
					} else {
						MyProperties_OnScriptEdit(Results.Value, MyAnimatorTab.Movie.Library.FindId(Results.Value), Enumerator.Current.Key, TextBoxParseTypes.HTML);
					}
					ToolBar.Search(Results.Query);
					break;
				// The Help branch of OnToolBarSelect creates and selects the help tab first, so
				// MyHelpTab exists before Search is called with the search tab's query.
				case SearchResultTypes.Help:
					OnToolBarSelect(MyStartTab, "Help");
					MyHelpTab.Search(MySearchTab.Query);
					break;
				default:
					System.Console.WriteLine("Unknown Result " + Results.Type);
					break;
			}
			Rendering = true;
		}
		/// <summary>
		/// Demo buttons on the start page use the same download-then-load path as the demos tab.
		/// </summary>
		void MyStartTab_OnDemoPress(string Value1) {
			MyDemosTab_OnDownload(null, Value1);
		}
		/// <summary>
		/// Showing the help tab through OnToolBarSelect guarantees MyHelpTab exists before ShowPage
		/// is called.
		/// </summary>
		void MyStartTab_OnTutorialPress(string Value1) {
			Rendering = false;
			OnToolBarSelect(MyStartTab, "Help");
			MyHelpTab.ShowPage(Value1);
			Rendering = true;
		}
		void MyStartTab_OnRecentPress(string Value1) {
			OnToolBarSelectRecent(MyStartTab, Value1);
		}
		void MyStartTab_OnMenuPress(string Value1) {
			OnToolBarSelect(MyStartTab, Value1);
		}
		void MyClipArtChoice_OnChanged(object Value) {
			if (MyClipArtTab != null) {
				MyClipArtTab.SiteChoice = MyClipArtChoice.Value;
			}
		}
		void MyMovie_OnImport(object Value) {
			Import();
		}
		#endregion
		#region ToolBar
		/// <summary>
		/// True while a movie page is open. Closing the movie page sets MyAnimator to null, which
		/// makes this false.
		/// </summary>
		bool HasAnimator {
			get {
				return MyAnimator != null;
			}
		}
		/// <summary>
		/// UpdateToolbar works in three layers. Whether a movie page exists decides the file and
		/// edit entries. The nearest focused IKeyControl decides what may be moved, deleted or
		/// renamed. The kind of tab that is current decides the rest. Save is enabled only while
		/// LocalChange.Saved is false.
		/// </summary>
		void UpdateToolbar() {
			Rendering = false;
			ToolBar.Enable("Save", !LocalChange.Saved);
			ToolBar.Show("Save", HasAnimator);
			ToolBar.Show("SaveAs", HasAnimator);
			ToolBar.Show("Play", HasAnimator);
			ToolBar.Show("Import", HasAnimator);
			ToolBar.Show("ClipArt", HasAnimator);
			ToolBar.Show("Export", HasAnimator);
			ToolBar.Show("Undo", HasAnimator);
			ToolBar.Show("Redo", HasAnimator);
			ToolBar.Show("SelectAll", HasAnimator);
			ToolBar.Show("SelectNone", HasAnimator);
			ToolBar.Show("~TopMovie", HasAnimator);
			ToolBar.Show("~TopEdit", HasAnimator);
			ToolBar.Show("Delete", HasAnimator);
			HCControl Control = Tools.ActiveControl;
			// When a menu list has focus, enabling is left as it was. Otherwise the loop walks
			// from the focused control up its parents to the first IKeyControl, and falls back to
			// the movie tab when none is found.
			if (!(Control is HCMenuList)) {
				while (Control != null) {
					if (Control is IKeyControl)
						break;
					else
						Control = Control.Parent;
				}
				if (Control == null)
					Control = MyAnimatorTab;
				if (Control is IKeyControl) {
					var Key = (IKeyControl)Control;
					// Each entry is enabled when its flag bit is set in AllowedKeyTypes. For
					// example, Move plus Delete enables Move and Delete and disables Resize,
					// Rotate, Rename and Duplicate.
					ToolBar.Enable("Move", ((Key.AllowedKeyTypes & KeyControlTypes.Move) == KeyControlTypes.Move));
					ToolBar.Enable("Resize", ((Key.AllowedKeyTypes & KeyControlTypes.Resize) == KeyControlTypes.Resize));
					ToolBar.Enable("Rotate", ((Key.AllowedKeyTypes & KeyControlTypes.Rotate) == KeyControlTypes.Rotate));
					ToolBar.Enable("Delete", ((Key.AllowedKeyTypes & KeyControlTypes.Delete) == KeyControlTypes.Delete));
					ToolBar.Enable("Rename", ((Key.AllowedKeyTypes & KeyControlTypes.Rename) == KeyControlTypes.Rename));
					ToolBar.Enable("Duplicate", ((Key.AllowedKeyTypes & KeyControlTypes.Duplicate) == KeyControlTypes.Duplicate));
				} else {
					ToolBar.Enable("Move", false);
					ToolBar.Enable("Resize", false);
					ToolBar.Enable("Rotate", false);
					ToolBar.Enable("Delete", false);
					ToolBar.Enable("Rename", false);
					ToolBar.Enable("Duplicate", false);
				}
			}
			// At most one of these is true, since each tests the type of the single current
			// control. With no current control, all are false and almost every tab-specific entry
			// is hidden.
			bool IsAnimator = MyTabs.CurrentControl is AnimatorTab;
			bool IsSearchTab = MyTabs.CurrentControl is SearchTab;
			bool IsHelpTab = MyTabs.CurrentControl is Common.Help.HelpTab;
			bool IsStartTab = MyTabs.CurrentControl is StartTab;
			bool IsScriptTab = MyTabs.CurrentControl is Common.Forms.ScriptTab;
			bool IsTextTab = MyTabs.CurrentControl is Common.Forms.CSSTab || MyTabs.CurrentControl is Common.Forms.HTMLTab || MyTabs.CurrentControl is Common.Forms.XMLTab || MyTabs.CurrentControl is Common.Forms.TXTTab;
			bool IsTimeline = MyTabs.CurrentControl is Animator.Forms.TimelineTab;
			bool IsDrawing = MyTabs.CurrentControl is Animator.Forms.DrawingTab;
			bool IsImage = MyTabs.CurrentControl is Animator.Forms.ImageTab;
			bool IsLanguageTab = MyTabs.CurrentControl is LanguageTab;
			bool IsClipArtTab = MyTabs.CurrentControl is Forms.ClipArtTab;
			bool IsPreferencesTab = MyTabs.CurrentControl is Forms.PreferencesTab;
			bool IsLoaderTab = MyTabs.CurrentControl is Forms.LoaderTab;
			// Tab-key navigation follows whatever the current tab allows, and is allowed when no
			// tab is open.
			if (MyTabs.CurrentControl != null)
				AllowTabbing = MyTabs.CurrentControl.AllowTabbing;
			else
				AllowTabbing = true;
			ToolBar.Show("Print", IsHelpTab);
			ToolBar.Show("PrintAll", IsHelpTab);
			ToolBar.Show("Align", IsAnimator || IsTimeline);
			ToolBar.Show("Rotate", IsAnimator || IsTimeline);
			ToolBar.Show("Resize", IsAnimator || IsTimeline);
			ToolBar.Show("Move", IsAnimator || IsTimeline);
			ToolBar.Show("Duplicate", IsAnimator || IsTimeline);
			ToolBar.Show("Rename", IsAnimator || IsTimeline);
			ToolBar.Show("Transform", IsAnimator || IsTimeline);
			ToolBar.Show("Grid", IsAnimator || IsTimeline || IsDrawing);
			ToolBar.Show("Guides", IsAnimator || IsTimeline);
			ToolBar.Show("ClearGuides", IsAnimator || IsTimeline);
			ToolBar.Show("ShowGuides", IsAnimator || IsTimeline);
			ToolBar.Show("ShowRulers", IsAnimator || IsTimeline || IsDrawing);
			ToolBar.Show("~TopLibrary", IsAnimator || IsTimeline);
			ToolBar.Show("Timeline", IsAnimator || IsTimeline);
			ToolBar.Show("PlayFromFrame", IsAnimator);
			ToolBar.Show("PlayScene", IsAnimator);
			ToolBar.Show("EditMovie", IsAnimator || IsTimeline);
			ToolBar.Show("AddLayer", IsAnimator || IsTimeline);
			ToolBar.Show("ZoomPlus", IsAnimator || IsTimeline || IsHelpTab || IsDrawing);
			ToolBar.Show("ZoomMinus", IsAnimator || IsTimeline || IsHelpTab || IsDrawing);
			ToolBar.Show("ResizeDrawing", IsDrawing);
			ToolBar.Show("Adjust", IsDrawing);
			ToolBar.Show("AddPoint", IsDrawing);
			ToolBar.Show("Trace", IsDrawing);
			ToolBar.Show("Erase", IsDrawing);
			ToolBar.Show("Draw", IsDrawing);
			ToolBar.Show("DrawLine", IsDrawing);
			ToolBar.Show("DrawBox", IsDrawing);
			ToolBar.Show("DrawCircle", IsDrawing);
			ToolBar.Show("RotateShape", IsDrawing);
			ToolBar.Show("MoveShape", IsDrawing);
			ToolBar.Show("ScaleShape", IsDrawing);
			ToolBar.Show("~TopDrawShape", IsDrawing || IsImage);
			ToolBar.Show("DrawShape", IsDrawing);
			ToolBar.Show("DrawLines", IsDrawing);
			ToolBar.Show("Tools", IsDrawing);
			ToolBar.Show("Filters", IsImage);
			ToolBar.Show("~TopImage", IsImage);
			ToolBar.Show("ResizeImage", IsImage);
			ToolBar.Show("FlipHorizontal", IsImage);
			ToolBar.Show("FlipVertical", IsImage);
			ToolBar.Show("PaintBrush", IsImage);
			ToolBar.Show("ImageDraw", IsImage);
			ToolBar.Show("ImageDrawLine", IsImage);
			ToolBar.Show("ImageDrawBox", IsImage);
			ToolBar.Show("ImageDrawCircle", IsImage);
			ToolBar.Show("ImageErase", IsImage);
			ToolBar.Show("Crop", IsImage);
			ToolBar.Show("Cutout", IsImage);
			ToolBar.Show("ColorDropper", IsImage);
			ToolBar.Show("FloodFill", IsImage);
			ToolBar.Show("Blur", IsImage);
			ToolBar.Show("Sharpen", IsImage);
			ToolBar.Show("Grayscale", IsImage);
			ToolBar.Show("Sepia", IsImage);
			ToolBar.Show("Tint", IsImage);
			ToolBar.Show("Shadow", IsImage);
			ToolBar.Show("Noise", IsImage);
			ToolBar.Show("Negative", IsImage);
			ToolBar.Show("Brighten", IsImage);
			ToolBar.Show("Darken", IsImage);
			ToolBar.Show("IncreaseContrast", IsImage);
			ToolBar.Show("DecreaseContrast", IsImage);
			ToolBar.Show("TiltX", IsImage);
			ToolBar.Show("TiltY", IsImage);
			ToolBar.Show("Indent", IsScriptTab || IsTextTab);
			ToolBar.Show("Unindent", IsScriptTab || IsTextTab);
			ToolBar.Show("Comment", IsScriptTab);
			ToolBar.Show("Uncomment", IsScriptTab);
			// The shape ids are rebuilt the same way as in the constructor, with Box replaced by
			// Rectangle, so they match the registered entries.
			for (int i = 0; i < ShapeList.Length; i++) {
				ToolBar.Show("Add" + ShapeList[i].Replace("Box", "Rectangle"), IsAnimator || IsTimeline);
			}
			// On the movie tab every object entry is shown. On a timeline tab only names in this
			// set are shown. For example, AddSound appears on both tabs, while AddVideo and
			// AddTextBox appear only on the movie tab.
			if (MyTimelineObjects == null) {
				MyTimelineObjects = new Dictionary<string, bool>();
				string[] TimelineOnly = new string[] { "Timeline", "Button", "ToggleButton", "HotSpot", "Link", "GIF", "ImageSequence", "Sound", "SoundLink", "Cursor" };
				for (int i = 0; i < TimelineOnly.Length; i++)
					MyTimelineObjects.Add(TimelineOnly[i], true);
			}
			for (int i = 0; i < ObjectList.Length; i++) {
				ToolBar.Show("Add" + ObjectList[i], IsAnimator || (IsTimeline && MyTimelineObjects.ContainsKey(ObjectList[i])));
			}
			ToolBar.Show("Drawing", IsAnimator || IsTimeline);
			ToolBar.Show("AddImage", IsAnimator || IsTimeline);
			ToolBar.Show("AddText", IsAnimator || IsTimeline);
			ToolBar.Show("MoreShapes", IsAnimator || IsTimeline);
			ToolBar.Show("MoreObjects", IsAnimator || IsTimeline);
			ToolBar.Show("Scenes", IsAnimator);
			// The search box registered with false serves the listed viewer and editor tabs; the
			// one registered with true serves script and text editors. Tabs in neither group, such
			// as Demos, show neither box.
			ToolBar.ShowSearch(
				false,
				IsHelpTab || IsLanguageTab || IsClipArtTab || IsPreferencesTab || IsLoaderTab || IsStartTab || IsAnimator || IsTimeline || IsSearchTab || IsImage || IsDrawing);
			ToolBar.ShowSearch(true, IsScriptTab || IsTextTab);
			ToolBar.ShowControl("ClipArtChoice", IsClipArtTab);
			ToolBar.Show("~ScriptOptions", IsScriptTab);
			// MyLibrary is the holder whose selection LocalChange tracks. Transform needs one
			// selected frame and Align needs more than one. SelectNone is also enabled when a text
			// box has focus, to clear the text selection.
			ISceneHolder MyLibrary = null;
			if (IsAnimator) {
				MyLibrary = MyAnimatorTab.Movie;
			} else if (IsTimeline) {
				MyLibrary = ((Animator.Forms.TimelineTab)MyTabs.CurrentControl).Movie;
			}
			ToolBar.Enable("Transform", MyLibrary != null && LocalChange.Get(MyLibrary).SelectedFrame != null);
			ToolBar.Enable("SelectNone", (MyLibrary != null && LocalChange.Get(MyLibrary).SelectedFrame != null) || Control is HCTextBox);
			ToolBar.Enable("Align", MyLibrary != null && LocalChange.Get(MyLibrary).SelectedFrameCount > 1);
			// HoldValue mirrors the tool that the image tab reports, so exactly the button of the
			// active tool appears held. Each is set from a comparison, so switching tools also
			// releases the previous button.
			if (IsImage) {
				CustomValues.ImageTools Tool = MyTabs.CurrentControl.ImageTool;
				CropButton.HoldValue = Tool == CustomValues.ImageTools.Crop;
				CutoutButton.HoldValue = Tool == CustomValues.ImageTools.Cutout;
				DropperButton.HoldValue = Tool == CustomValues.ImageTools.Dropper;
				PaintBrushButton.HoldValue = Tool == CustomValues.ImageTools.PaintBrush;
				ImageDrawButton.HoldValue = Tool == CustomValues.ImageTools.Draw;
				ImageDrawLineButton.HoldValue = Tool == CustomValues.ImageTools.DrawLine;
				ImageDrawCircleButton.HoldValue = Tool == CustomValues.ImageTools.DrawEllipse;
				ImageDrawBoxButton.HoldValue = Tool == CustomValues.ImageTools.DrawRectangle;
				ImageEraseButton.HoldValue = Tool == CustomValues.ImageTools.Erase;
				FloodFillButton.HoldValue = Tool == CustomValues.ImageTools.FloodFill;
			}
			// Drawing tools in the Tools drop list show as check marks through SetCheck, while
			// those on the main bar use HoldValue.
			if (IsDrawing) {
				CustomValues.DrawTools Tool = MyTabs.CurrentControl.DrawTool;
				AdjustButton.HoldValue = Tool == CustomValues.DrawTools.Adjust;
				MoveButton.HoldValue = Tool == CustomValues.DrawTools.Move;
				RotateButton.HoldValue = Tool == CustomValues.DrawTools.Rotate;
				ScaleButton.HoldValue = Tool == CustomValues.DrawTools.Scale;
				ToolBar.SetCheck("Draw", Tool == CustomValues.DrawTools.Draw, false);
				ToolBar.SetCheck("AddPoint", Tool == CustomValues.DrawTools.AddPoint, false);
				ToolBar.SetCheck("DrawCircle", Tool == CustomValues.DrawTools.Circle, false);
				ToolBar.SetCheck("DrawBox", Tool == CustomValues.DrawTools.Box, false);
				ToolBar.SetCheck("Erase", Tool == CustomValues.DrawTools.Erase, false);
				ToolBar.SetCheck("DrawLine", Tool == CustomValues.DrawTools.Line, false);
				ToolBar.SetCheck("Trace", MyAnimatorTab.Movie.Trace, false);
			}
			ToolBar.RefreshToolbar();

			//Resize may be necessary
			string NewTab = null;
			// The toolbar is resized only when the selected tab's id differs from the last call.
			// Switching between two tabs with the same id, such as two Script tabs, does not force
			// a resize.
			if (MyTabs.SelectedIndex >= 0 && MyTabs.SelectedIndex < MyTabs.Count) {
				NewTab = MyTabs[MyTabs.SelectedIndex].Id;
			}
			if (NewTab != LastTab) {
				ToolBar.ForceResize();
				LastTab = NewTab;
			}
			Rendering = true;
		}
		void Tools_OnFocusChanged() {
			UpdateToolbar();
		}
		#endregion
		#region AnimatorTab
		/// <summary>
		/// Editor tabs are looked up by the owner's name as title together with a tab id, so each
		/// owner gets one tab per text kind. A second request for the same owner selects that tab
		/// and calls SetEvent with the new event. For example, opening the click script and then
		/// the mouse-over script of Button1 reuses one Script tab titled Button1. SetEvent runs on
		/// a new tab before AddPage.
		/// </summary>
		void MyProperties_OnScriptEdit(object NewOwner, string NewOwnerName, string NewEvent, TextBoxParseTypes ParseType) {
			Rendering = false;
			if (ParseType == TextBoxParseTypes.Script) {
				int Index = MyTabs.FindTitle(new LangText(NewOwnerName), "Script");
				if (Index == -1) {
					var ST = new Common.Forms.ScriptTab();
					ST.SetEvent(NewOwner, NewOwnerName, NewEvent);
					MyTabs.AddPage(new LangText(NewOwnerName), "Script", "Script", true, ST);
					MyTabs.Show(ST);
				} else {
					MyTabs.SelectedIndex = Index;
					if (MyTabs.CurrentControl is Common.Forms.ScriptTab) {
						((Common.Forms.ScriptTab)MyTabs.CurrentControl).SetEvent(NewOwner, NewOwnerName, NewEvent);
					}
				}
			} else if (ParseType == TextBoxParseTypes.CSS) {
				int Index = MyTabs.FindTitle(new LangText(NewOwnerName), "CSS");
				if (Index == -1) {
					var TS = new Common.Forms.CSSTab();
					TS.SetEvent(NewOwner, NewOwnerName, NewEvent);
					MyTabs.AddPage(new LangText(NewOwnerName), "CSS", "CSSFile", true, TS);
					MyTabs.Show(TS);
				} else {
					MyTabs.SelectedIndex = Index;
					if (MyTabs.CurrentControl is Common.Forms.CSSTab) {
						((Common.Forms.CSSTab)MyTabs.CurrentControl).SetEvent(NewOwner, NewOwnerName, NewEvent);
					}
				}
			} else if (ParseType == TextBoxParseTypes.Normal) {
				int Index = MyTabs.FindTitle(new LangText(NewOwnerName), "TXT");
				if (Index == -1) {
					var TS = new Common.Forms.TXTTab();
					TS.SetEvent(NewOwner, NewOwnerName, NewEvent);
					MyTabs.AddPage(new LangText(NewOwnerName), "TXT", "Text", true, TS);
					MyTabs.Show(TS);
				} else {
					MyTabs.SelectedIndex = Index;
					if (MyTabs.CurrentControl is Common.Forms.TXTTab) {
						((Common.Forms.TXTTab)MyTabs.CurrentControl).SetEvent(NewOwner, NewOwnerName, NewEvent);
					}
				}
			} else if (ParseType == TextBoxParseTypes.HTML) {
				int Index = MyTabs.FindTitle(new LangText(NewOwnerName), "HTML");
				if (Index == -1) {
					var TS = new Common.Forms.HTMLTab();
					TS.SetEvent(NewOwner, NewOwnerName, NewEvent);
					MyTabs.AddPage(new LangText(NewOwnerName), "HTML", "HTML", true, TS);
					MyTabs.Show(TS);
				} else {
					MyTabs.SelectedIndex = Index;
					if (MyTabs.CurrentControl is Common.Forms.HTMLTab) {
						((Common.Forms.HTMLTab)MyTabs.CurrentControl).SetEvent(NewOwner, NewOwnerName, NewEvent);
					}
				}
			} else if (ParseType == TextBoxParseTypes.XML) {
				int Index = MyTabs.FindTitle(new LangText(NewOwnerName), "XML");
				if (Index == -1) {
					var TS = new Common.Forms.XMLTab();
					TS.SetEvent(NewOwner, NewOwnerName, NewEvent);
					MyTabs.AddPage(new LangText(NewOwnerName), "XML", "XMLFile", true, TS);
					MyTabs.Show(TS);
				} else {
					MyTabs.SelectedIndex = Index;
					if (MyTabs.CurrentControl is Common.Forms.XMLTab) {
						((Common.Forms.XMLTab)MyTabs.CurrentControl).SetEvent(NewOwner, NewOwnerName, NewEvent);
					}
				}
			}
			MyTabs.Refresh();
			UpdateToolbar();
			MyTabs.Invalidate();
			Rendering = true;
		}
		/// <summary>
		/// The tab title is the timeline's library name. Library_OnRename keeps that title up to
		/// date so FindTitle keeps finding the tab after a rename. Handlers are attached per new
		/// tab, and SetTimeline receives the movie so the timeline edits within that movie's
		/// library.
		/// </summary>
		void ShowTimelineTab(Timeline D) {
			Rendering = false;
			int Index = MyTabs.FindTitle(new LangText(MyAnimatorTab.Movie.Library.GetName(D)), "Timeline");
			if (Index == -1) {
				var Timeline = new Animator.Forms.TimelineTab();
				Timeline.OnImport += new VObject(MyTimelineTab_OnImport);
				Timeline.OnScriptEdit += new VObjectStringStringParse(MyProperties_OnScriptEdit);
				Timeline.OnCustomChoice += new StringArrayString(MyProperties_OnCustomChoice);
				Timeline.OnCustomEdit += new Core.ObjectObject(MyProperties_OnCustomEdit);
				Timeline.SetTimeline(D, MyAnimatorTab.Movie);
				MyTabs.AddPage(new LangText(MyAnimatorTab.Movie.Library.GetName(D)), "Timeline", "Timeline", true, Timeline);
				MyTabs.Show(Timeline);
				MyTabs.Refresh();
			} else {
				MyTabs.SelectedIndex = Index;
			}
			MyTabs.Invalidate();
			UpdateToolbar();
			Rendering = true;
		}
		/// <summary>
		/// Opens the editor that matches the value's runtime type and returns the value the caller
		/// should keep. List values return a new list only when the dialog was confirmed and
		/// produced a different instance; cancelling, or getting the same instance back, falls
		/// through to return the original. Image sequence, viewer and grid values have their list
		/// assigned in place, and the object itself is returned.
		/// </summary>
		object MyProperties_OnCustomEdit(object Value) {
			if (Value is Timeline) {
				Timeline MyTimeline = (Timeline)Value;
				ShowTimelineTab(MyTimeline);
			} else if (Value is Loader) {
				Tools.Track(Tools.PlatformCode + "Loader");
				Rendering = false;
				// One LoaderTab is shared by all loaders. SetLoader refills it each time, and
				// FindIndex by id keeps it to one page.
				if (MyLoaderTab == null) {
					MyLoaderTab = new Animator.Forms.LoaderTab();
					MyLoaderTab.OnCustomChoice += new StringArrayString(MyProperties_OnCustomChoice);
				}
				MyLoaderTab.SetLoader(MyAnimatorTab.Movie, (Loader)Value, MyAnimatorTab.Movie.BackColor);
				int Index = MyTabs.FindIndex("Loader");
				if (Index == -1) {
					MyTabs.AddPage(new LangText("~Loader"), "Loader", "Loader", true, MyLoaderTab);
					Index = MyTabs.FindIndex("Loader");
					MyTabs.Refresh();
				}
				MyTabs.SelectedIndex = Index;
				UpdateToolbar();
				MyTabs.Invalidate();
				Rendering = true;
			} else if (Value is BitmapItem) {
				Rendering = false;
				BitmapItem ImageObject = (BitmapItem)Value;
				int Index = MyTabs.FindTitle(new LangText(MyAnimatorTab.Movie.Library.GetName(ImageObject)), "Image");
				if (Index == -1) {
					var P = new Animator.Forms.ImageTab();
					P.OnImageToolChanged += new VObject(MyImageTab_OnImageToolChanged);
					P.SetImage(MyAnimatorTab.Movie, (BitmapItem)Value);
					MyTabs.AddPage(new LangText(MyAnimatorTab.Movie.Library.GetName(ImageObject)), "Image", "Image", true, P);
					MyTabs.Show(P);
					MyTabs.Refresh();
				} else {
					MyTabs.SelectedIndex = Index;
				}
				MyTabs.Invalidate();
				UpdateToolbar();
				Rendering = true;
			} else if (Value is CustomValues.ImageList) {
				var IL = (CustomValues.ImageList)Value;
				var P = Forms.ImageListForm.Create(MyAnimatorTab.Movie.Library, IL);
				DialogResult Result = P.ShowDialog(this);
				CustomValues.ImageList Image = IL;
				if (Result == DialogResult.OK) {
					Image = P.FinalList;
				}
				if (Image != IL) {
					return Image;
				}
			} else if (Value is CustomValues.OptionList) {
				var O = (CustomValues.OptionList)Value;
				var P = Forms.OptionListForm.Create(MyAnimatorTab.Movie.Library, O);
				DialogResult Result = P.ShowDialog(this);
				CustomValues.OptionList Option = O;
				if (Result == DialogResult.OK) {
					Option = P.FinalList;
				}
				if (Option != O) {
					return Option;
				}
			} else if (Value is SoundItem) {
				// Linked sounds get no dialog; only embedded sounds open SoundForm.
				SoundItem S = (SoundItem)Value;
				if (!S.IsLink) {
					var P = Forms.SoundForm.Create(S);
					P.ShowDialog(this);
				}
			} else if (Value is Drawing) {
				Rendering = false;
				Drawing D = (Drawing)Value;
				int Index = MyTabs.FindTitle(new LangText(MyAnimatorTab.Movie.Library.GetName(D)), "Drawing");
				if (Index == -1) {
					Animator.Forms.DrawingTab P = new Animator.Forms.DrawingTab();
					P.OnDrawToolChanged += new VObject(MyDrawingTab_OnDrawToolChanged);
					P.SetDrawing(D, MyAnimatorTab.Movie);
					MyTabs.AddPage(new LangText(MyAnimatorTab.Movie.Library.GetName(D)), "Drawing", "Drawing", true, P);
					MyTabs.Show(P);
					MyTabs.Refresh();
				} else {
					MyTabs.SelectedIndex = Index;
				}
				MyTabs.Invalidate();
				UpdateToolbar();
				Rendering = true;
			} else if (Value is ImageSequence) {
				var I = ((ImageSequence)Value).ImageList;
				var P = Forms.ImageListForm.Create(MyAnimatorTab.Movie.Library, I);
				DialogResult Result = P.ShowDialog(this);
				CustomValues.ImageList Image = I;
				if (Result == DialogResult.OK) {
					Image = P.FinalList;
				}
				if (Image != I) {
					((ImageSequence)Value).ImageList = Image;
				}
			} else if (Value is ImageViewer) {
				var I = ((ImageViewer)Value).ImageList;
				var P = Forms.ImageListForm.Create(MyAnimatorTab.Movie.Library, I);
				DialogResult Result = P.ShowDialog(this);
				CustomValues.ImageList Image = I;
				if (Result == DialogResult.OK) {
					Image = P.FinalList;
				}
				if (Image != I) {
					((ImageViewer)Value).ImageList = Image;
				}
			} else if (Value is ImageGrid) {
				var I = ((ImageGrid)Value).ImageList;
				var P = Forms.ImageListForm.Create(MyAnimatorTab.Movie.Library, I);
				DialogResult Result = P.ShowDialog(this);
				CustomValues.ImageList Image = I;
				if (Result == DialogResult.OK) {
					Image = P.FinalList;
				}
				if (Image != I) {
					((ImageGrid)Value).ImageList = Image;
				}
			}
			return Value;
		}
		void MyImageTab_OnImageToolChanged(object Value) {
			UpdateToolbar();
		}
		void MyDrawingTab_OnDrawToolChanged(object Value) {
			UpdateToolbar();
		}
		void MyTimelineTab_OnImport(object Value) {
			Import();
		}
		/// <summary>
		/// Returns library names whose item matches the requested kind. Lib[i] gives the i-th name
		/// and Lib[name] gives the item. Slot 0 of the result is always left null. For example, a
		/// library with image bg, ogg click and cursor arrow returns null and bg for #LibraryImage.
		/// Any other key returns just the one null slot.
		/// </summary>
		string[] MyProperties_OnCustomChoice(string Value1) {
			var Lib = MyAnimatorTab.Movie.Library;
			List<string> Images = new List<string>();
			for (int i = 0; i < Lib.Count; i++) {
				switch (Value1) {
					case "#LibraryImage":
						if (!(Lib[Lib[i]] is BitmapItem)) {
							continue;
						}
						Images.Add(Lib[i]);
						continue;
					case "#LibraryCursor":
						if (!(Lib[Lib[i]] is CursorItem)) {
							continue;
						}
						Images.Add(Lib[i]);
						continue;
					case "#LibraryOgg":
						if (!(Lib[Lib[i]] is OggItem)) {
							continue;
						}
						Images.Add(Lib[i]);
						continue;
					default:
						break;
				}
			}
			var Result = new string[1 + Images.Count];
			for (int i = 0; i < Images.Count; i++) {
				Result[i + 1] = Images[i];
			}
			return Result;
		}
		/// <summary>
		/// Search is forwarded to the current tab, and its return value goes back to the toolbar.
		/// </summary>
		int ToolBar_OnSearch(object Value1, string Value2) {
			return MyTabs.CurrentControl.Search(Value2);
		}
		void ToolBar_OnShowSearch(object Value1, int Value2) {
			MyTabs.CurrentControl.ShowSearch(Value2);
		}
		#endregion
		#region MouseMove
		protected override void OnBaseMouseMove(HCMouseEvent e) {
			if (!Tools.Namespace) {
				Top = -Height * 3;
			}
			base.OnBaseMouseMove(e);
		}
		#endregion
		#region OnToolBarSelect
		/* Called from outside the form */
		public override void ShowTab(string Name, object Data) {
			// Language opens or selects the language tab and passes Data to SetID after the tab is
			// current. Help relies on the OnToolBarSelect branch to create MyHelpTab before
			// searching. Any other name is ignored.
			if (Name == "Language") {
				Tools.Track(Tools.PlatformCode + "Language");
				Rendering = false;
				if (MyLanguageTab == null) {
					MyLanguageTab = new LanguageTab();
				}
				int Index = MyTabs.FindIndex("Language");
				if (Index == -1) {
					MyTabs.AddPage(new LangText("~Language"), "Language", "Earth", true, MyLanguageTab);
					Index = MyTabs.FindIndex("Language");
					MyTabs.Refresh();
				}
				MyTabs.SelectedIndex = Index;
				UpdateToolbar();
				MyTabs.Invalidate();
				MyLanguageTab.SetID((string)Data);
				Rendering = true;
				return;
			}
			if (Name == "Movie") {
				ShowMovieTab();
				return;
			}
			if (Name == "Search") {
				ShowSearchTab((string)Data);
				return;
			}
			if (Name == "Help") {
				OnToolBarSelect(MyStartTab, "Help");
				MyHelpTab.Search((string)Data);
			}
		}
		/// <summary>
		/// Each command first nudges the save manager and blurs the focused control, so that
		/// control's blur handling runs before the command acts on the document. Any exception from
		/// a command is only sent to TrackError along with the id; the user sees no message. The
		/// position of the default case inside the switch has no effect on matching.
		/// </summary>
		protected override void OnToolBarSelect(object Value1, string NewId) {
			MySaveManager.Move();
			if (Tools.ActiveControl != null)
				Tools.ActiveControl.RunBlur();
			try {
				int Index = 0;
				switch (NewId) {
					case "LanguageEditor":
						Tools.Track(Tools.PlatformCode + "Language");
						Rendering = false;
						if (MyLanguageTab == null) {
							MyLanguageTab = new LanguageTab();
						}
						Index = MyTabs.FindIndex("Language");
						if (Index == -1) {
							MyTabs.AddPage(new LangText("~Language"), "Language", "Earth", true, MyLanguageTab);
							Index = MyTabs.FindIndex("Language");
							MyTabs.Refresh();
						}
						MyTabs.SelectedIndex = Index;
						UpdateToolbar();
						MyTabs.Invalidate();
						Rendering = true;
						break;
					case "Import":
						Import();
						break;
					case "About":
						// After the dialog closes, the form is redrawn and the title rebuilt.
						Common.Forms.SpriteCache About = Common.Forms.SpriteCache.Create(true);
						About.ShowDialog(this);
						AddInvalidate();
						this.Refresh();
						UpdateTitle();
						break;
					case "Update":
						Common.Forms.Update Update = Common.Forms.Update.Create(true);
						Update.ShowDialog(this);
						break;
					case "Help":
						Tools.Track(Tools.PlatformCode + "Help");
						Rendering = false;
						if (MyHelpTab == null) {
							MyHelpTab = new Common.Help.HelpTab(this, "Drarevex." + SoftwareSettings.SoftwareName + ".Help.xml", "Drarevex." + SoftwareSettings.SoftwareName + ".HelpImages");
							MyHelpTab.OnRequestSearch += new VObjectString(MyTab_OnRequestSearch);
							MyHelpTab.OnNextSearch += new VObject(MyTab_OnNextSearch);
						}
						Index = MyTabs.FindIndex("Help");
						if (Index == -1) {
							MyTabs.AddPage(new LangText("~Help"), "Help", "Help", true, MyHelpTab);
							Index = MyTabs.FindIndex("Help");
							MyTabs.Refresh();
						}
						MyTabs.SelectedIndex = Index;
						UpdateToolbar();
						MyTabs.Invalidate();
						Rendering = true;
						break;
					case "Start":
						ShowStartTab();
						break;
					// The check of the entry shows or hides the rulers of the stage, timeline and drawing tabs.
					case "ShowRulers":
						RulerControl.Shown = ((HCToolbarButton)Value1).Checked;
						break;
					// On a timeline tab the timeline's own movie plays from the start, provided it
					// has scenes. Otherwise the main movie plays only if it exists, has scenes and
					// has a current scene.
					case "Play":
						if (MyTabs.CurrentControl is Animator.Forms.TimelineTab) {
							Animator.Forms.TimelineTab MyTimeline = (Animator.Forms.TimelineTab)MyTabs.CurrentControl;
							if (MyTimeline.Movie.SceneCount > 0)
								Animator.Forms.TimelinePlayer.Show(this, MyTimeline.Movie, 0);
						} else if (MyAnimatorTab.Movie != null && MyAnimatorTab.Movie.SceneCount > 0 && MyAnimatorTab.Movie.CurrentScene != null) {
							Tools.Track(Tools.PlatformCode + "Play");
							Animator.Forms.Player.Show(this, MyAnimatorTab.Movie, 0, 0);
						}
						break;
					// The scene index is found by comparing references with CurrentScene and
					// defaults to 0 if there is no match. For example, with scenes A, B and C and
					// B current, playback starts in scene 1 at the movie's current LocalChange
					// time. PlayScene below does the same but starts at time 0.
					case "PlayFromFrame":
						if (MyAnimatorTab.Movie.SceneCount > 0) {
							Tools.Track(Tools.PlatformCode + "Play");
							int CurrentScene = 0;
							for (int i = 0; i < MyAnimatorTab.Movie.SceneCount; i++) {
								if (MyAnimatorTab.Movie[i] == MyAnimatorTab.Movie.CurrentScene) {
									CurrentScene = i;
									break;
								}
							}
							Animator.Forms.Player.Show(this, MyAnimatorTab.Movie, LocalChange.Get(MyAnimatorTab.Movie).Time, CurrentScene);
						}
						break;
					case "PlayScene":
						if (MyAnimatorTab.Movie.SceneCount > 0) {
							Tools.Track(Tools.PlatformCode + "Play");
							int CurrentScene = 0;
							for (int i = 0; i < MyAnimatorTab.Movie.SceneCount; i++) {
								if (MyAnimatorTab.Movie[i] == MyAnimatorTab.Movie.CurrentScene) {
									CurrentScene = i;
									break;
								}
							}
							Animator.Forms.Player.Show(this, MyAnimatorTab.Movie, 0, CurrentScene);
						}
						break;
					case "ClipArt":
						Tools.Track(Tools.PlatformCode + "ClipArt");
						Rendering = false;
						if (MyClipArtTab == null) {
							MyClipArtTab = new Animator.Forms.ClipArtTab();
							MyClipArtTab.OnDownload += new VObjectString(MyClipArtTab_OnDownload);
						}
						Index = MyTabs.FindIndex("ClipArt");
						if (Index == -1) {
							MyTabs.AddPage(new LangText("~ClipArt"), "ClipArt", "ClipArt", true, MyClipArtTab);
							Index = MyTabs.FindIndex("ClipArt");
							MyTabs.Refresh();
						}
						MyTabs.SelectedIndex = Index;
						UpdateToolbar();
						MyTabs.Invalidate();
						Rendering = true;
						break;
					case "Demos":
						Tools.Track(Tools.PlatformCode + "Demos");
						Rendering = false;
						if (MyDemosTab == null) {
							MyDemosTab = new DemosTab();
							MyDemosTab.OnDownload += new VObjectString(MyDemosTab_OnDownload);
						}
						Index = MyTabs.FindIndex("Demos");
						if (Index == -1) {
							MyTabs.AddPage(new LangText("~Demos"), "Demos", "Download", true, MyDemosTab);
							Index = MyTabs.FindIndex("Demos");
							MyTabs.Refresh();
						}
						MyTabs.SelectedIndex = Index;
						UpdateToolbar();
						MyTabs.Invalidate();
						Rendering = true;
						break;
					// A timeline tab handles EditMovie itself. From any other tab, the movie tab
					// is shown first and then handles it.
					case "EditMovie":
						if (MyTabs.CurrentControl is Animator.Forms.TimelineTab) {
							MyTabs.CurrentControl.OnToolBarSelect(Value1, NewId);
						} else {
							ShowMovieTab();
							MyAnimatorTab.OnToolBarSelect(Value1, NewId);
						}
						break;
					default:
						// On the start tab the listed social, forum and pro ids are run by the
						// toolbar itself. Every other unmatched id goes to the current tab, if
						// there is one.
						if (MyTabs.CurrentControl is StartTab && (NewId == "Facebook" || NewId == "Twitter" || NewId == "Google+" || NewId == "Drarevex" || NewId == "EMail" || NewId == "Forum" || NewId == "TryPro")) {
							ToolBar.Run(NewId);
						} else if (MyTabs.CurrentControl != null)
							MyTabs.CurrentControl.OnToolBarSelect(Value1, NewId);
						break;
					case "Scenes":
						Animator.Forms.SceneListForm P = Animator.Forms.SceneListForm.Create(MyAnimatorTab.Movie, MyAnimatorTab.Movie.SceneList);
						DialogResult Result = P.ShowDialog(this);
						// The undo step is recorded before SceneList is replaced, so undo restores
						// the previous list. ApplyTempNames runs on the new list before it is
						// assigned, and SetSceneName then refreshes the shown scene name.
						if (Result == DialogResult.OK) {
							LocalChange.Get(MyAnimatorTab.Movie).Undo.ChangeProperty(MyAnimatorTab.Movie, "SceneList");
							Rendering = false;
							SceneList NewList = P.SceneList;
							NewList.ApplyTempNames();
							MyAnimatorTab.Movie.SceneList = NewList;
							MyAnimatorTab.SetSceneName();
							Rendering = true;
						}
						break;
					case "Preferences":
						Tools.Track(Tools.PlatformCode + "Preferences");
						Rendering = false;
						if (MyPreferencesTab == null) {
							MyPreferencesTab = new Animator.Forms.PreferencesTab();
						}
						Index = MyTabs.FindIndex("Preferences");
						if (Index == -1) {
							MyTabs.AddPage(new LangText("~Preferences"), "Preferences", "Edit", true, MyPreferencesTab);
							Index = MyTabs.FindIndex("Preferences");
							MyTabs.Refresh();
						}
						MyTabs.SelectedIndex = Index;
						UpdateToolbar();
						MyTabs.Invalidate();
						Rendering = true;
						break;
					// New and Open can discard the current movie, so both go through the
					// unsaved-changes prompt first; a cancel there stops them.
					case "New":
						if (CheckSaved()) {
							NewMovie();
						}
						break;
					case "ImportLibrary":
						ImportLibrary();
						break;
					case "Open":
						if (CheckSaved()) {
							Open();
						}
						break;
					case "SaveAs":
						SaveAs();
						break;
					case "Save":
						Save(false);
						break;
					// The playhead time is stored before the export dialog and restored after it,
					// so exporting leaves the movie where it was. The suggested export name is
					// Untitled for a movie that has never been saved, and the file's base name
					// otherwise.
					case "Export":
						int Time = LocalChange.Get(MyAnimatorTab.Movie).Time;
						Tools.Track(Tools.PlatformCode + "Export");
						Animator.Forms.Export ExportForm = null;
						if (MyAnimatorTab.Movie.Filename == null) {
							ExportForm = Animator.Forms.Export.Create(MyAnimatorTab.Movie, Lang.Get("Untitled"));
						} else {
							ExportForm = Animator.Forms.Export.Create(MyAnimatorTab.Movie, System.IO.Path.GetFileNameWithoutExtension(MyAnimatorTab.Movie.Filename));
						}
						ExportForm.ShowDialog(this);
						MyAnimatorTab.Movie.MoveToTime(Time);
						MyAnimatorTab.Invalidate();
						break;
					case "BuyNow":
						Core.Keyboard.F4(this, false);
						break;
				}
			} catch (Exception E) {
				Tools.TrackError("MainMenu " + E.ToString() + "," + NewId);
			}
		}
		/// <summary>
		/// A finished download is imported only if the downloaded file exists; a cancelled or
		/// failed download does nothing.
		/// </summary>
		void MyClipArtTab_OnDownload(object Value1, string Value2) {
			Common.Forms.Download D = Common.Forms.Download.Create(Value2);
			DialogResult Result = D.ShowDialog(this);
			if (Result == DialogResult.OK) {
				if (System.IO.File.Exists(D.Filename)) {
					Import(new string[] {D.Filename});
				}
			}
		}
		/// <summary>
		/// A downloaded demo replaces the current movie and the movie tab is shown.
		/// </summary>
		void MyDemosTab_OnDownload(object Value1, string Value2) {
			Common.Forms.Download D = Common.Forms.Download.Create(Value2);
			DialogResult Result = D.ShowDialog(this);
			if (Result == DialogResult.OK) {
				if (System.IO.File.Exists(D.Filename)) {
					LoadMovie(D.Filename);
					ShowMovieTab();
				}
			}
		}
		void MyTabs_OnSelectedIndexChanged(object Value) {
			UpdateToolbar();
		}
		void MyTab_OnNextSearch(object Value) {
			ToolBar.NextSearch();
		}
		void MyTab_OnRequestSearch(object Value1, string Value2) {
			ToolBar.Search(Value2);
		}
		/// <summary>
		/// The focused control is blurred and the unsaved-changes prompt shown before a recent file
		/// replaces the movie.
		/// </summary>
		protected override void OnToolBarSelectRecent(object Value1, string Value2) {
			if (Tools.ActiveControl != null)
				Tools.ActiveControl.RunBlur();
			if (CheckSaved()) {
				LoadMovie(Value2);
			}
		}
		/// <summary>
		/// Only the first filename is loaded and the rest are ignored. A null or empty array does
		/// nothing.
		/// </summary>
		public void OpenFiles(string[] filenames) {
			if (filenames != null && filenames.Length > 0) {
				if (CheckSaved()) {
					LoadMovie(filenames[0]);
				}
			}
		}
		/// <summary>
		/// The chosen project file is passed to MyAnimatorTab.LoadLibrary; it is tracked only when
		/// the dialog is confirmed.
		/// </summary>
		void ImportLibrary() {
			OpenFileDialog Open = new OpenFileDialog();
			Open.DefaultExt = "hani";
			Open.Filter = "Drarevex Animation (*.hani)|*.hani;|All files (*.*)|*.*";
			Open.InitialDirectory = SoftwareSettings.GetRecentDirectory();
			DialogResult Result = Open.ShowDialog(this);
			if (Result == DialogResult.OK) {
				MyAnimatorTab.LoadLibrary(Open.FileName);
				Tools.Track(Tools.PlatformCode + "ImportLibrary");
			}
		}
		/// <summary>
		/// The rename handler is removed before MyAnimatorTab.NewMovie and added again afterwards
		/// on the current library. Whether or not the library object changes, it ends up attached
		/// exactly once. Tabs tied to the old movie's items are closed first.
		/// </summary>
		void NewMovie() {
			Rendering = false;
			MyAnimatorTab.Movie.Library.OnRename -= new VStringString(Library_OnRename);
			CloseOldTabs();
			MyAnimatorTab.NewMovie();
			ShowMovieTab();
			UpdateTitle();
			MyAnimatorTab.Movie.Library.OnRename += new VStringString(Library_OnRename);
			Rendering = true;
		}
		/// <summary>
		/// Examples: with no movie page the title is the software name plus Major.Minor. An
		/// untitled movie gives "Untitled.hani : " before that, and the movie page is titled
		/// Untitled. A movie saved as C:\x\a.hani gives "a.hani : " before it, and the page is
		/// titled a. Beta builds append [Beta]. When Keyboard.F5 is false, the translated
		/// FreeVersion text is appended in brackets.
		/// </summary>
		public override void UpdateTitle() {
			Version Version = Tools.Version;
			if (MyAnimator == null) {
				Text = Core.SoftwareSettings.FullSoftwareName + " " + Version.Major + "." + Version.Minor;
			} else if (MyAnimatorTab.Movie.Filename == null) {
				Text = Lang.Get("Untitled") + ".hani : " + Core.SoftwareSettings.FullSoftwareName + " " + Version.Major + "." + Version.Minor;
				MyAnimator.Text = new LangText(Lang.Get("Untitled"));
			} else {
				Text = System.IO.Path.GetFileName(MyAnimatorTab.Movie.Filename) + " : " + Core.SoftwareSettings.FullSoftwareName + " " + Version.Major + "." + Version.Minor;
				MyAnimator.Text = new LangText(System.IO.Path.GetFileNameWithoutExtension(MyAnimatorTab.Movie.Filename));
			}
			if (Tools.IsBeta)
				Text += " [Beta]";
			if (!Keyboard.F5)
				Text = Text + " [" + Lang.Get("FreeVersion") + "]";
		}
		/// <summary>
		/// After an error is reported, the user is offered a chance to save unsaved work.
		/// </summary>
		void ErrorForm_OnError() {
			CheckSaved();
		}
		/// <summary>
		/// Returns true when the caller may go on. That is the case when there is no movie page,
		/// when nothing is unsaved, when the user answers No, or when the user answers Yes and Save
		/// returns true. Cancel returns false. Save(false) returns false when writing fails, or when
		/// it falls back to SaveAs and that dialog is cancelled or throws.
		/// </summary>
		bool CheckSaved() {
			if (!HasAnimator)
				return true;
			if (Tools.ActiveControl != null)
				Tools.ActiveControl.RunBlur();
			if (LocalChange.Saved) {
				return true;
			} else {
				DialogResult Result = MessageForm.Show(this, Lang.Get("SaveWarning"), Lang.Get("Save"), "Save", MessageBoxButtons.YesNoCancel);
				if (Result == DialogResult.Yes) {
					return Save(false);
				} else if (Result == DialogResult.Cancel) {
					return false;
				}
				return true;
			}
		}
		#endregion
		#region KeyDown
		/// <summary>
		/// Keys go to the toolbar shortcuts first. For Ctrl+Right and Ctrl+Left with a text box
		/// focused, the key skips the current tab and goes straight to the base handler, so the tab
		/// cannot claim it. Everything else is offered to the current tab before the base handler.
		/// </summary>
		protected override bool OnBaseCmdKeyPressed(ShortcutKey keyData) {
			MySaveManager.Move();
			if (ToolBar.RunShortcut(keyData))
				return true;
			//Check if the two simple combinations will effect the current control -> Pass to control before running
			if (keyData == ShortcutKey.ControlRight) {
				if (GetActiveControl() is HCTextBox) {
					return base.OnBaseCmdKeyPressed(keyData);
				}
			} else if (keyData == ShortcutKey.ControlLeft) {
				if (GetActiveControl() is HCTextBox) {
					return base.OnBaseCmdKeyPressed(keyData);
				}
			}
			//Next pass to the children
			if (MyTabs.CurrentControl != null)
				if (MyTabs.CurrentControl.RunShortcut(keyData))
					return true;
			//Last pass all not matching key combinations
			return base.OnBaseCmdKeyPressed(keyData);
		}
		#endregion
		#region GlobalChange
		/// <summary>
		/// Any value change restarts or nudges the save manager.
		/// </summary>
		void GlobalChange_OnValueChanged(object Value1, string Value2) {
			MySaveManager.Move();
		}
		/// <summary>
		/// Move runs on the raising thread and again after the call is marshalled through Invoke.
		/// DrarevexSettings.Refresh itself runs only on the UI thread.
		/// </summary>
		void DrarevexSettings_OnChanged() {
			MySaveManager.Move();
			if (InvokeRequired) {
				Invoke(new VEmpty(DrarevexSettings_OnChanged));
				return;
			}
			Core.DrarevexSettings.Refresh();
		}
		protected override void OnActivated(EventArgs e) {
			base.OnActivated(e);
			Tools.F24(this);
		}
		protected override void OnDeactivate(EventArgs e) {
			Rendering = false;
			if (Tools.FindNextDate()) {
				if (Core.Keyboard.F7 == null || Core.Keyboard.F7.Length != 12) {
					Tools.TrackError("SmileDeactivateFormEmpty");
					Visible = false;
					Core.Keyboard.F24();
				}
			}
			base.OnDeactivate(e);
			Rendering = true;
		}
		// Called when documents are changed
		void GlobalChange_OnItemChanged(string Value1) {
			// Every item change nudges the save manager, but only a change to the saved state or
			// to a frame selection refreshes the toolbar. Those are what drive Save, Transform,
			// SelectNone and Align.
			MySaveManager.Move();
			switch (Value1) {
				case "Saved":
				case "MovieSelectedFrame":
				case "TimelineSelectedFrame":
					UpdateToolbar();
					break;
			}
		}
		#endregion
		#region Update
		/// <summary>
		/// The update check can report from a worker thread, so the dialog is shown through Invoke
		/// on the UI thread.
		/// </summary>
		void Update_OnUpdateFound(string NewVersion) {
			if (InvokeRequired) {
				Invoke(new VString(this.TSUpdate), NewVersion);
				return;
			}
			TSUpdate(NewVersion);
		}
		void TSUpdate(string NewVersion) {
			// Any failure while prompting or running the updater is swallowed, so an update
			// problem never interrupts editing.
			try {
				DialogResult Result = MessageForm.Show(this, Lang.Get("Update") + " " + NewVersion + "\r\n\r\n" + Lang.Get("UpdateAvailable"), Lang.Get("Update") + " " + NewVersion, "Update", MessageBoxButtons.YesNo);
				if (Result == DialogResult.Yes) {
					var Up = Common.Forms.Update.Create(true);
					Up.ShowDialog(this);
				}
			} catch {
			}
		}
		#endregion
		#region InterfaceSizeChanged
		/// <summary>
		/// OnResize reapplies the tab bounds after the interface scale changes.
		/// </summary>
		void Art_OnInterfaceSizeChanged() {
			OnResize(null);
		}
		#endregion
		#region SaveManager
		/// <summary>
		/// Autosave does nothing when the movie is already saved. When the event comes from another
		/// thread, the save runs through Invoke, and an exception from Invoke itself is ignored.
		/// </summary>
		void MySaveManager_OnSave() {
			if (!LocalChange.Saved) {
				if (InvokeRequired) {
					try {
						Invoke(new VEmpty(this.TSSave));
					} catch { }
				} else {
					TSSave();
				}
			}
		}
		/// <summary>
		/// The save manager is disposed before the base form, so it stops firing OnSave once
		/// disposal starts.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (MySaveManager != null)
				MySaveManager.Dispose();
			base.Dispose(disposing);
		}
		void TSSave() {
			// Only movies that already have a filename are autosaved; an untitled movie would need
			// the SaveAs dialog. The Save button is highlighted while the save runs.
			if (MyAnimatorTab.Movie.Filename != null) {
				ToolBar.Highlight("Save", true);
				Save(true);
				ToolBar.Highlight("Save", false);
			}
		}
		#endregion
		#region TestSoftware
		bool SaveTest() {
			int Time = -1;
			try {
				Time = Core.Keyboard.F15();
			} catch {
			}
			if (Time < 0 && Keyboard.F5) {
				if (Core.Keyboard.F7 == null || Core.Keyboard.F7.Length != 12) {
					LocalChange.Saved = true;
					Tools.TrackError("SmileDeactivate" + MouseCache.E30 + " " + Tools.F11());
					Core.Keyboard.F4(this, true);
					return true;
				}
			}
			if (Tools.FindNextDate()) {
				if (Core.Keyboard.F7 == null || Core.Keyboard.F7.Length != 12) {
					LocalChange.Saved = true;
					Tools.TrackError("SmileDeactivateKey " + Tools.F11());
					Tools.FindPrevious();
					return true;
				}
			}
			return false;
		}
		#endregion
		#region Extensions
		/* Used to test if the extension is allowed to be opened */
		bool AllowExtension(string Filename) {
			// A null or empty name is refused without any prompt.
			if (string.IsNullOrEmpty(Filename))
				return false;
			// Matching is case-insensitive through ToLower. For example, Clip.MOV gets the video
			// warning and false, logo.PNG gets the import hint and false, and notes.txt asks Yes
			// or No, returning true only for Yes.
			string Extension = System.IO.Path.GetExtension(Filename).ToLower();
			switch (Extension) {
				case ".hani":
					return true;
				case ".mp4":
				case ".wmv":
				case ".avi":
				case ".mov":
					MessageForm.Show(
						Lang.Get("UnknownVideoExtension", System.IO.Path.GetFileName(Filename)),
						Lang.Get("Open"),
						"Video",
						MessageBoxButtons.OK);
					return false;
				case ".bmp":
				case ".gif":
				case ".jpg":
				case ".png":
				case ".jpeg":
				case ".tif":
				case ".tiff":
				case ".wmf":
				case ".hdrw":
				case ".svg":
				case ".js":
				case ".css":
				case ".xml":
				case ".wav":
				case ".mp3":
				case ".ogg":
					MessageForm.Show(
						Lang.Get("UnknownImportExtension", System.IO.Path.GetFileName(Filename)),
						Lang.Get("Open"),
						"Import",
						MessageBoxButtons.OK);
					return false;
				default:
					DialogResult Result = MessageForm.Show(
						Lang.Get("UnknownExtension", System.IO.Path.GetFileName(Filename)),
						Lang.Get("Open"),
                        "Document",
						MessageBoxButtons.YesNo);
					if (Result == DialogResult.Yes) {
						return true;
					}
					break;
			}
			return false;
		}
		/// <summary>
		/// Closes every tab that edits something inside the current movie, so no tab still points
		/// at items of a movie being replaced. The start, help, language, demos, preferences and
		/// clip art tabs stay open. The loop runs backwards so that closing does not shift the
		/// indexes still to be visited.
		/// </summary>
		void CloseOldTabs() {
			for (int i = MyTabs.Count - 1; i >= 0; i--) {
				if (MyTabs[i].Id == "Script" || MyTabs[i].Id == "Timeline" || MyTabs[i].Id == "Drawing" ||
						MyTabs[i].Id == "Image" || MyTabs[i].Id == "CSS" || MyTabs[i].Id == "TXT" || MyTabs[i].Id == "HTML" || MyTabs[i].Id == "XML" ||
						MyTabs[i].Id == "Loader" || MyTabs[i].Id == "Search") {
					MyTabs[i].Control.Clear();
					MyTabs.ClosePage(i);
				}
			}
		}
		/// <summary>
		/// Closes editor tabs whose title equals the deleted item's name. Loader and search tabs
		/// are not matched here.
		/// </summary>
		void AnimatorForm_OnDeleteItem(object Value1, string Value2) {
			for (int i = MyTabs.Count - 1; i >= 0; i--) {
				if ((string)MyTabs[i].Text == Value2) {
					if (MyTabs[i].Id == "Script" ||
						MyTabs[i].Id == "Timeline" ||
						MyTabs[i].Id == "Drawing" ||
						MyTabs[i].Id == "Image" ||
						MyTabs[i].Id == "CSS" ||
						MyTabs[i].Id == "TXT" ||
						MyTabs[i].Id == "HTML" ||
						MyTabs[i].Id == "XML") {
						MyTabs.ClosePage(i);
					}
				}
			}
		}
		/// <summary>
		/// Editor tabs titled with the old name are retitled with the new one and told to rename.
		/// For example, a Drawing tab titled Ball becomes Ball2, so a later FindTitle with Ball2
		/// finds it instead of opening a duplicate.
		/// </summary>
		void Library_OnRename(string Value1, string Value2) {
			for (int i = MyTabs.Count - 1; i >= 0; i--) {
				if (MyTabs[i].Id == "Script" || MyTabs[i].Id == "Image" || MyTabs[i].Id == "Drawing" || MyTabs[i].Id == "Timeline" ||
					MyTabs[i].Id == "CSS" || MyTabs[i].Id == "TXT" || MyTabs[i].Id == "HTML" || MyTabs[i].Id == "XML") {
					if (MyTabs[i].Text.ToString() == Value1) {
						MyTabs[i].Text = new LangText(Value2);
						if (MyTabs[i].Control != null)
							MyTabs[i].Control.Rename(Value1, Value2);
						MyTabs.Refresh();
						MyTabs.Invalidate();
					}
				}
			}
		}
		/// <summary>
		/// A refused extension leaves the current movie and its tabs untouched. Otherwise the
		/// rename handler is moved to the loaded library in the same way as in NewMovie.
		/// </summary>
		private void LoadMovie(string FileName) {
			if (AllowExtension(FileName)) {
				Rendering = false;
				MyAnimatorTab.Movie.Library.OnRename -= new VStringString(Library_OnRename);
				CloseOldTabs();
				MyAnimatorTab.Load(FileName);
				ToolBar.UpdateRecent();
				ShowMovieTab();
				UpdateTitle();
				MyAnimatorTab.Movie.Library.OnRename += new VStringString(Library_OnRename);
				Rendering = true;
			}
		}
		/// <summary>
		/// The starting folder is the movie's path with the file name and one separator removed.
		/// For example, C:\Movies\a.hani is 16 characters and a.hani is 6, so the first 16 minus 6
		/// minus 1, which is 9, characters give C:\Movies. The new filename is set on the movie and
		/// stored as last and recent file before Save runs. On OK the method returns what Save
		/// returns.
		/// </summary>
		private bool SaveAs() {
			try {
				SaveFileDialog Dialog = new SaveFileDialog();
				Dialog.Filter = "Drarevex Animation (*.hani)|*.hani;";
				Dialog.FilterIndex = 1;
				Dialog.InitialDirectory = SoftwareSettings.GetRecentDirectory();
				if (MyAnimatorTab.Movie.Filename == null) {
					Dialog.FileName = Lang.Get("Untitled");
				} else {
                    string Filename = System.IO.Path.GetFileName(MyAnimatorTab.Movie.Filename);
                    Dialog.InitialDirectory = MyAnimatorTab.Movie.Filename.Substring(0, MyAnimatorTab.Movie.Filename.Length - Filename.Length - 1);
                    Dialog.FileName = Filename;
				}
				DialogResult Result = Dialog.ShowDialog(this);
				if (Result == DialogResult.OK) {
					MyAnimatorTab.Movie.Filename = Dialog.FileName;
					SoftwareSettings.SetString("LastFile", Dialog.FileName);
					SoftwareSettings.AddRecent(Dialog.FileName);
					SoftwareSettings.Save();
					UpdateTitle();
					MyAnimatorTab.Focus();
					bool Saved = Save(false);
					ToolBar.UpdateRecent();
					AddInvalidate();
					return Saved;
				} else {
					return false;
				}
			} catch (Exception E) {
				MessageForm.Show(this, Lang.Get("ErrorSave") + "\r\n\r\n" + E.Message, Lang.Get("Save"), "Save", MessageBoxButtons.OK);
				return false;
			}
		}
		/// <summary>
		/// ShowMovieTab is called again after LoadMovie, so the movie tab is selected even when the
		/// extension was refused.
		/// </summary>
		private void Open() {
			OpenFileDialog Open = new OpenFileDialog();
			Open.DefaultExt = "hani";
			Open.Filter = "Drarevex Animation (*.hani)|*.hani;|All files (*.*)|*.*";
			Open.InitialDirectory = SoftwareSettings.GetRecentDirectory();
			DialogResult Result = Open.ShowDialog(this);
			if (Result == DialogResult.OK) {
				LoadMovie(Open.FileName);
				Tools.Track(Tools.PlatformCode + "Open");
				ShowMovieTab();
			}
		}
		/// <summary>
		/// The write order protects the existing file. Backups are taken first. Then the XML and
		/// media go into a fresh temp folder, the folder is zipped into a fresh temp file, and only
		/// a non-empty zip is copied over the movie file. Any exception before the copy leaves the
		/// previous file as it was.
		/// </summary>
		private bool Save(bool AutoSave) {
			// When SaveTest returns true, Save returns true at once without writing anything.
			if (SaveTest())
				return true;
			if (MyAnimatorTab.Movie.Filename == null) {
				return SaveAs();
			} else {
				string TempFilename = null, TempFolder = null;
				try {
					MySaveManager.SaveBackups(MyAnimatorTab.Movie.Filename);
					string Folder = SystemInformation.TempFolder + System.IO.Path.DirectorySeparatorChar;
					//Filename
					TempFilename = SystemInformation.TempFolder + "TempHani.hani";
					if (System.IO.File.Exists(TempFilename)) {
						int I = 0;
						do {
							I++;
							TempFilename = SystemInformation.TempFolder + "TempHani" + I + ".hani";
						} while (System.IO.File.Exists(TempFilename));
					}
					//Folder
					TempFolder = Folder + "DrarevexAnimationSave" + System.IO.Path.DirectorySeparatorChar;
					if (System.IO.Directory.Exists(TempFolder)) {
						int I = 0;
						do {
							I++;
							TempFolder = Folder + "DrarevexAnimation" + I + System.IO.Path.DirectorySeparatorChar;
						} while (System.IO.Directory.Exists(TempFolder));
					}
					System.IO.Directory.CreateDirectory(TempFolder);
					HCIO.Save(TempFolder + "Animation.xml", MyAnimatorTab.Movie.ToXml());
					MyAnimatorTab.Movie.Library.SaveMedia(TempFolder + "Images" + System.IO.Path.DirectorySeparatorChar);
					Drarevex.Common.ZipLib.Zip.FastZip Zip = new Drarevex.Common.ZipLib.Zip.FastZip();
					Zip.CreateZip(TempFilename, TempFolder, true, null);
					// A zero-length zip is treated as a failure, so an empty archive never
					// overwrites the movie file.
					if (new System.IO.FileInfo(TempFilename).Length == 0) {
						throw new Exception("File Zip Failed.");
					}
					System.IO.File.Copy(TempFilename, MyAnimatorTab.Movie.Filename, true);
					if (System.IO.File.Exists(TempFilename))
						System.IO.File.Delete(TempFilename);
					if (System.IO.Directory.Exists(TempFolder))
						System.IO.Directory.Delete(TempFolder, true);
					// Saved becomes true only after the copy and cleanup succeed. On failure it
					// keeps its previous value.
					LocalChange.Saved = true;
					if (AutoSave) {
						Tools.Track(Tools.PlatformCode + "AutoSave");
					} else {
						Tools.Track(Tools.PlatformCode + "Save");
					}
				} catch (Exception E) {
					// Each cleanup step has its own try, so a failed file delete does not stop the
					// folder delete. The error is tracked and shown, and the method returns
					// false.
					try {
						if (TempFilename != null && System.IO.File.Exists(TempFilename))
							System.IO.File.Delete(TempFilename);
					} catch {
					}
					try {
						if (TempFolder != null && System.IO.Directory.Exists(TempFolder))
							System.IO.Directory.Delete(TempFolder, true);
					} catch {
					}
					Tools.TrackError("Save " + E.ToString());
					MessageForm.Show(this, Lang.Get("ErrorSave") + "\r\n\r\n" + E.Message, Lang.Get("Save"), "Save", MessageBoxButtons.OK);
					return false;
				}
				UpdateTitle();
				Tools.WriteLine("Save");
				return true;
			}
		}
		#endregion
		#region OnBaseClosing
		/// <summary>
		/// Closing is cancelled when the user cancels the unsaved-changes prompt; otherwise the
		/// form is marked for destruction. The quit event is tracked only when closing goes ahead
		/// and this is not the debug machine.
		/// </summary>
		public override void OnBaseClosing(HCCancelEvent e) {
			if (!CheckSaved()) {
				e.Cancel = true;
			} else {
				e.Destroy = true;
			}
			if (!e.Cancel && !Tools.IsDebugPC) {
				Tools.TSTrack(Tools.PlatformCode + "Quit");
			}
		}
		#endregion
		#region OnResize
		/// <summary>
		/// The tab control always fills the form's inner area. This is also reapplied when the
		/// interface size changes.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			MySaveManager.Move();
			MyTabs.Bounds = InnerBounds;
			base.OnResize(e);
		}
		#endregion
		#region IKeyControl
		public KeyControlTypes AllowedKeyTypes {
			get {
				// At form level only Align is reported as allowed.
				return KeyControlTypes.Align;
			}
		}
		/// <summary>
		/// Starting at the movie tab, each IKeyControl up the Parent chain is offered the id, and
		/// the first one that returns true ends the walk. If none handles it, the result is false.
		/// </summary>
		public bool RunShortcut(string NewId) {
			HCControl Control = MyAnimatorTab;
			bool Value = false;
			while (Control != null) {
				if (Control is IKeyControl) {
					Value = ((IKeyControl)Control).RunShortcut(NewId);
					if (Value)
						return true;
				}
				Control = Control.Parent;
			}
			return false;
		}
		#endregion
		/// <summary>
		/// AnimatorOnly and PlayerOnly are empty, so Count equals the number of
		/// CustomValues.Scripts names and every name is kept as "~" plus the name. Index 0 is left
		/// out of both the sort and the menu loop, so the first enum name keeps its position and
		/// gets no entry.
		/// </summary>
		private void AddScriptOptions() {
			string[] Names = Enum.GetNames(typeof(CustomValues.Scripts));
			int Count = Names.Length;
			string[] AnimatorOnly = new string[] { };
			string[] PlayerOnly = new string[] { };
			if (!Tools.IsVersion5) {
				Count -= AnimatorOnly.Length;
			} else {
				Count -= PlayerOnly.Length;
			}
			LangText[] NewValues = new LangText[Count]; int P = 0;
			bool OK = true;
			for (int i = 0; i < Names.Length; i++) {
				OK = true;
				if (!Tools.IsVersion5) {
					for (int j = 0; j < AnimatorOnly.Length; j++) {
						if (AnimatorOnly[j] == Names[i]) {
							OK = false;
							break;
						}
					}
				} else {
					for (int j = 0; j < PlayerOnly.Length; j++) {
						if (PlayerOnly[j] == Names[i]) {
							OK = false;
							break;
						}
					}
				}
				if (OK) {
					NewValues[P] = new LangText("~" + Names[i]);
					P++;
				}
			}
			// This bubble sort uses the translated text, ignoring case. For example, captions Stop
			// and Play swap so that Play comes first. Entries are added in this order, so each
			// submenu lists its functions alphabetically.
			bool IsChange = false;
			do {
				IsChange = false;
				for (int i = 1; i < NewValues.Length - 1; i++) {
					if (string.Compare(NewValues[i].Text, NewValues[i + 1].Text, true) > 0) {
						LangText Temp = NewValues[i];
						NewValues[i] = NewValues[i + 1];
						NewValues[i + 1] = Temp;
						IsChange = true;
					}
				}
			} while (IsChange);
			// These group entries become the parents named with a leading dot in the switch below.
			// The Math, document, navigator and Global groups are filled from fixed lists.
			ToolBar.Add("~Movie", "ScriptOptionsMovie", null, "Movie", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Scene", "ScriptOptionsScene", null, "Scene", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Timeline", "ScriptOptionsTimeline", null, "Timeline", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Player", "ScriptOptionsPlayer", null, "Play", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Timer", "ScriptOptionsTimer", null, "Time", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~ImageSequence", "ScriptOptionsImageSequence", null, "ImageSequence", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~ImageViewer", "ScriptOptionsImageViewer", null, "ImageViewer", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~ImageGrid", "ScriptOptionsImageGrid", null, "ImageGrid", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~TextBox", "ScriptOptionsTextBox", null, "TextBox", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Input", "ScriptOptionsInput", null, "InputText", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~ToggleButton", "ScriptOptionsToggleButton", null, "ToggleButton", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Link", "ScriptOptionsLink", null, "Link", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Page", "ScriptOptionsPage", null, "Page", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Sound", "ScriptOptionsSound", null, "Sound", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Video", "ScriptOptionsVideo", null, "Video", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~Vimeo", "ScriptOptionsVimeo", null, "Vimeo", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~YouTube", "ScriptOptionsYouTube", null, "YouTube", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~XML", "ScriptOptionsXML", null, "XMLFile", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~HTMLItem", "ScriptOptionsHTMLItem", null, "HTML", "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("Math", "ScriptOptionsMath", null, null, "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("document", "ScriptOptionsdocument", null, null, "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("navigator", "ScriptOptionsnavigator", null, null, "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			ToolBar.Add("~HelpJavascriptTitleGlobal", "ScriptOptionsGlobal", null, null, "~ScriptOptions", default(ShortcutKey), default(ShortcutKey), false);
			for (int i = 1; i < NewValues.Length; i++) {
				string Item = NewValues[i].Value;
				// The switch matches on Value, the "~" plus enum name, not on the translated text,
				// so the grouping works in any language. Names without a case are written to the
				// console as missing and get no entry.
				switch (Item) {
					case "~OpenImageViewerIndex":
					case "~OpenImageViewerImage":
					case "~OpenImageSequenceIndex":
					case "~OpenImageSequenceImage":
						break; //Dont add any argument variants
					case "~GotoAndPlay":
					case "~GotoAndStop":
					case "~Play":
					case "~Pause":
					case "~PlayClip":
					case "~PlayLoop":
					case "~Stop":
					case "~GetFrame":
					case "~SetFrame":
					case "~GetTime":
					case "~SetTime":
					case "~GetSpeed":
					case "~SetSpeed":
					case "~GetMovieWidth":
					case "~GetMovieHeight":
					case "~PlayThenLoop":
					case "~Resume":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsMovie", default(ShortcutKey), false);
						break;
					case "~ItemDuplicate":
					case "~ItemDelete":
					case "~ItemMoveForward":
					case "~ItemMoveBackward":
					case "~ItemMoveToFront":
					case "~ItemMoveToBack":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsMovie", default(ShortcutKey), false);
						break;
					case "~TimerStart":
					case "~TimerStop":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsTimer", default(ShortcutKey), false);
						break;
					case "~TimelineGotoAndPlay":
					case "~TimelineGotoAndStop":
					case "~TimelinePlay":
					case "~TimelinePause":
					case "~TimelinePlayClip":
					case "~TimelinePlayLoop":
					case "~TimelineStop":
					case "~TimelineGetFrame":
					case "~TimelineSetFrame":
					case "~TimelineGetSpeed":
					case "~TimelineSetSpeed":
					case "~TimelineGetTime":
					case "~TimelineSetTime":
					case "~TimelineGetMovieWidth":
					case "~TimelineGetMovieHeight":
					case "~TimelinePlayThenLoop":
					case "~TimelineResume":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsTimeline", default(ShortcutKey), false);
						break;
					case "~GetSceneIndex":
					case "~GetSceneName":
					case "~GotoSceneIndex":
					case "~GotoSceneName":
					case "~GotoSceneIndexAndPlay":
					case "~GotoSceneNameAndPlay":
					case "~GotoSceneIndexAndStop":
					case "~GotoSceneNameAndStop":
					case "~SceneFirst":
					case "~SceneLast":
					case "~SceneNext":
					case "~ScenePrevious":
					case "~SceneGetLength":
					case "~SceneGetName":
					case "~SceneGetIndex":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsScene", default(ShortcutKey), false);
						break;
					case "~ClosePage":
					case "~OpenPage":
					case "~PageExecute":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsPage", default(ShortcutKey), false);
						break;
					case "~CloseVideo":
					case "~OpenVideo":
					case "~VideoPause":
					case "~VideoCanPlay":
					case "~VideoPlay":
					case "~VideoResume":
					case "~VideoStop":
					case "~VideoGetDuration":
					case "~VideoGetPosition":
					case "~VideoSetPosition":
					case "~VideoGetVolume":
					case "~VideoSetVolume":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsVideo", default(ShortcutKey), false);
						break;
					case "~CloseVimeo":
					case "~OpenVimeo":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsVimeo", default(ShortcutKey), false);
						break;
					case "~CloseYouTube":
					case "~OpenYouTube":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsYouTube", default(ShortcutKey), false);
						break;
					case "~Debug":
					case "~Fullscreen":
					case "~FullscreenToggle":
					case "~GetAvailableWidth":
					case "~GetAvailableHeight":
					case "~GetLeft":
					case "~GetTop":
					case "~GetWidth":
					case "~GetHeight":
					case "~GetCookie":
					case "~SetCookie":
					case "~GetEMail":
					case "~GetUrl":
					case "~GetQueryString":
					case "~SubmitGetUrl":
					case "~SubmitPostUrl":
					case "~GetTopUrl":
					case "~GetNewUrl":
					case "~GetFrameUrl":
					case "~RemoveCookie":
					case "~IsMovieTop":
					case "~IsDrarevex":
					case "~IsMobile":
					case "~CanAutoPlay":
					case "~ScrollBy":
					case "~ScrollTo":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsPlayer", default(ShortcutKey), false);
						break;
					case "~ImageSequenceAddUrl":
					case "~ImageSequenceRemoveUrl":
					case "~ImageSequenceFirst":
					case "~ImageSequenceLast":
					case "~ImageSequenceNext":
					case "~ImageSequencePrevious":
					case "~ImageSequencePlay":
					case "~ImageSequenceStop":
					case "~ImageSequenceSetIndex":
					case "~ImageSequenceSetImage":
					case "~ImageSequenceGetIndex":
					case "~ImageSequenceGetImage":
					case "~ImageSequenceGetSpeed":
					case "~ImageSequenceSetSpeed":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsImageSequence", default(ShortcutKey), false);
						break;
					case "~ImageViewerAddUrl":
					case "~ImageViewerRemoveUrl":
					case "~ImageViewerFirst":
					case "~ImageViewerLast":
					case "~ImageViewerNext":
					case "~ImageViewerPrevious":
					case "~ImageViewerPlay":
					case "~ImageViewerStop":
					case "~ImageViewerGetIndex":
					case "~ImageViewerGetImage":
					case "~ImageViewerSetIndex":
					case "~ImageViewerSetImage":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsImageViewer", default(ShortcutKey), false);
						break;
					case "~ImageGridScrollBy":
					case "~ImageGridScrollTo":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsImageGrid", default(ShortcutKey), false);
						break;
					case "~InputFocus":
					case "~InputGet":
					case "~InputSet":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsInput", default(ShortcutKey), false);
						break;
					case "~InputGetChecked":
					case "~InputSetChecked":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsInput", default(ShortcutKey), false);
						break;
					case "~LinkGet":
					case "~LinkSet":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsLink", default(ShortcutKey), false);
						break;
					case "~LinkGetFontSize":
					case "~LinkSetFontSize":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsLink", default(ShortcutKey), false);
						break;
					case "~TextBoxGet":
					case "~TextBoxSet":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsTextBox", default(ShortcutKey), false);
						break;
					case "~TextBoxGetFontSize":
					case "~TextBoxSetFontSize":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsTextBox", default(ShortcutKey), false);
						break;
					case "~HTMLGet":
					case "~HTMLSet":
					case "~HTMLGetColor":
					case "~HTMLSetColor":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsHTMLItem", default(ShortcutKey), false);
						break;
					case "~OpenXML":
					case "~OpenXMLUrl":
					case "~OpenXMLMethodUrl":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsXML", default(ShortcutKey), false);
						break;
					case "~CloseSound":
					case "~OpenSound":
					case "~SoundPause":
					case "~SoundPlay":
					case "~SoundResume":
					case "~SoundStop":
					case "~SoundGetDuration":
					case "~SoundGetPosition":
					case "~SoundSetPosition":
					case "~SoundGetVolume":
					case "~SoundSetVolume":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsSound", default(ShortcutKey), false);
						break;
					case "~ToggleButtonPress":
					case "~ToggleButtonRelease":
					case "~ToggleButtonToggle":
					case "~ToggleButtonPressed":
						ToolBar.Add(NewValues[i].Value, NewValues[i].Value, null, null, ".ScriptOptionsToggleButton", default(ShortcutKey), false);
						break;
					default:
						System.Console.WriteLine("Missing function: " + Item);
						break;
				}
			}
			// Each literal serves as both caption and id, so choosing one passes the snippet text
			// itself to the script tab. The same array variable is reused for each group, and each
			// list is sorted with Tools.Sort before its entries are added.
			string[] Math = new string[] { "Math.abs(Value)", "Math.acos(Value)", "Math.asin(Value)", "Math.atan(Value)", "Math.atan2(Value)", "Math.ceil(Value)",
										 "Math.cos(Value)", "Math.exp(Value)", "Math.floor(Value)", "Math.log(Value)", "Math.tan(Value)", "Math.sqrt(Value)",
										 "Math.sin(Value)", "Math.round(Value)", "Math.random()", "Math.pow(Value1,Value2)", "Math.min(Value1,Value2,...)", "Math.max(Value1,Value2,...)",
										 "Math.E", "Math.LN10", "Math.LN2", "Math.LOG2E", "Math.LOG10E", "Math.PI", "Math.SQRT1_2", "Math.SQRT2" };
			Math = Tools.Sort(Math);
			for (int i = 0; i < Math.Length; i++) {
				ToolBar.Add(Math[i], Math[i], null, null, ".ScriptOptionsMath", default(ShortcutKey), false);
			}
			Math = new string[] { "document.location", "document.title", "document.body" };
			Math = Tools.Sort(Math);
			for (int i = 0; i < Math.Length; i++) {
				ToolBar.Add(Math[i], Math[i], null, null, ".ScriptOptionsdocument", default(ShortcutKey), false);
			}
			Math = new string[] { "navigator.userAgent", "navigator.appName", "navigator.appVersion" };
			Math = Tools.Sort(Math);
			for (int i = 0; i < Math.Length; i++) {
				ToolBar.Add(Math[i], Math[i], null, null, ".ScriptOptionsnavigator", default(ShortcutKey), false);
			}
			Math = new string[] { "alert(\"Message\")", "confirm(\"Message\")", "prompt(\"Message\",\"Value\")", "Nan", "Infinity", "undefined", "Null", "parseInt(Value)",
									"parseFloat(Value)", "isNaN(Value)", "isFinite(Value)", "encodeURI(\"Value\")", "decodeURI(\"Value\")", "encodeURIComponent(\"Value\")",
									"decodeURIComponent(\"Value\")", "escape(\"Value\")", "unescape(\"Value\")" };
			Math = Tools.Sort(Math);
			for (int i = 0; i < Math.Length; i++) {
				ToolBar.Add(Math[i], Math[i], null, null, ".ScriptOptionsGlobal", default(ShortcutKey), false);
			}
		}
		#region Import
		/* Files to be opened */
		public void Import(string[] FileNames) {
			//Open Files
			bool Continue = false;
			// Each file is named after its file name without extension. A name already in the
			// library asks for confirmation, and No skips that file. A failure in one file shows
			// an error and the loop moves on to the next. Cancelling the SVG quality dialog
			// returns from the whole method, so later files and the final refresh are skipped. An
			// extension with no case, such as .txt, adds nothing and shows no message.
			Drawing NewDrawing = null;
			BitmapItem Image = null;
			ScriptFile Script = null;
			CSSFile CSS = null;
			XMLFile XML = null;
			SoundItem Sound;
			GIFItem GIF = null;
			CursorItem Cursor = null;
			OggItem Ogg = null;
			object NewItem = null;
			string Name = null, Extension = null;
			for (int i = 0; i < FileNames.Length; i++) {
				try {
					Continue = true;
					Extension = Tools.StringToLower(System.IO.Path.GetExtension(FileNames[i]));
					Name = System.IO.Path.GetFileNameWithoutExtension(FileNames[i]);
					if (MyAnimatorTab.Movie.Library.Contains(Name)) {
						DialogResult Result = MessageForm.Show(this, Lang.Get("ErrorFileExists", Name), Lang.Get("Import"), "Import", MessageBoxButtons.YesNo);
						if (Result != DialogResult.Yes) {
							Continue = false;
						}
					}
					if (Continue) {
						switch (Extension) {
							// A file with no extension raises an error that carries its file name
							// as the message.
							case "":
								throw new Exception(System.IO.Path.GetFileName(FileNames[i]));
							case ".wav":
							case ".mp3":
								string Filename = FileNames[i];
								// A .wav file is first converted to Temp.mp3 in the temp folder,
								// and those bytes are stored. The original path is still passed as
								// the source. Each .wav reuses the same temp name.
								if (Tools.StringToLower(Filename).EndsWith(".wav")) {
									Filename = SystemInformation.TempFolder + System.IO.Path.DirectorySeparatorChar + "Temp.mp3";
									Common.Utilities.Lame.WavToMp3(FileNames[i], Filename);
								}
								Sound = MyAnimatorTab.Movie.Library.AddSound(Name, HCIO.LoadBytes(Filename), FileNames[i]);
								// A new item goes into the current tab's CurrentFolderName. That
								// tab is the one current before the movie tab may be shown below.
								Sound.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = Sound;
								break;
							case ".ogg":
								Ogg = MyAnimatorTab.Movie.Library.AddOgg(Name, HCIO.LoadBytes(FileNames[i]), FileNames[i]);
								Ogg.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = Ogg;
								break;
							case ".jpg":
							case ".bmp":
							case ".png":
							case ".jpeg":
							case ".tif":
							case ".tiff":
							case ".wmf":
								HCImage MyImage = null;
								try {
									MyImage = new HCImage(FileNames[i]);
								} catch {
									// Decoder errors are replaced by the translated invalid-image
									// message, so the user sees that text instead of the
									// decoder's.
									throw new Exception(Lang.Get("ErrorInvalidImage"));
								}
								Image = MyAnimatorTab.Movie.Library.AddImage(Name, MyImage, FileNames[i]);
								Image.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = Image;
								break;
							case ".gif":
								byte[] TempData = HCIO.LoadBytes(FileNames[i]);
								GIF = MyAnimatorTab.Movie.Library.AddGIF(Name, TempData, FileNames[i]);
								GIF.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = GIF;
								break;
							case ".cur":
							case ".ani":
								TempData = HCIO.LoadBytes(FileNames[i]);
								Cursor = MyAnimatorTab.Movie.Library.AddCursor(Name, TempData, FileNames[i]);
								Cursor.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = Cursor;
								break;
							case ".svg":
							case ".hdrw":
								// Drawings load at quality 100. Only SVG asks for a quality first;
								// a native drawing keeps 100.
								int Quality = 100;
								if (Extension == ".svg") {
									Forms.ImportQualityForm Selection = Forms.ImportQualityForm.Create(MyAnimatorTab.Movie);
									if (Selection.ShowDialog(this) != DialogResult.OK) {
										return;
									} else {
										Quality = Selection.NewQuality;
									}
								}
								Common.VectorDrawing.DrawingData MyDrawing = new Common.VectorDrawing.DrawingData(FileNames[i], Quality);
								NewDrawing = MyAnimatorTab.Movie.Library.AddDrawing(MyDrawing, Name);
								NewDrawing.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = NewDrawing;
								break;
							case ".js":
								Script = MyAnimatorTab.Movie.Library.AddScriptFile(Name, HCIO.Load(FileNames[i]), LinkFileTypes.External, FileNames[i]);
								Script.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = Script;
								break;
							case ".css":
								CSS = MyAnimatorTab.Movie.Library.AddCSSFile(Name, HCIO.Load(FileNames[i]), LinkFileTypes.External, FileNames[i]);
								CSS.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = CSS;
								break;
							case ".xml":
								XML = MyAnimatorTab.Movie.Library.AddXMLFile(Name, HCIO.Load(FileNames[i]), LinkOnlyFileTypes.External, FileNames[i]);
								XML.Folder = MyTabs.CurrentControl.CurrentFolderName;
								NewItem = XML;
								break;
						}
					}
				} catch (Exception E) {
					MessageForm.Show(this, Lang.Get("ErrorFile") + "\r\n\r\n" + E.Message, Lang.Get("Import"), "Import", MessageBoxButtons.OK);
				}
			}
			// The library is refreshed once after all files. The last successfully imported item
			// is selected, and the movie tab is shown if neither the movie nor a timeline tab is
			// current. SetProperty gets that item together with the name of the last file
			// attempted. Saved is set to false even if no file was added.
			Rendering = false;
			GlobalChange.ChangeItem("Library");
			bool IsAnimatorTab = MyTabs.CurrentControl is Animator.Controls.AnimatorTab;
			bool IsTimeline = MyTabs.CurrentControl is Animator.Forms.TimelineTab;
			if (!IsAnimatorTab && !IsTimeline) {
				ShowMovieTab();
			}
			if (NewItem != null) {
				MyTabs.CurrentControl.SelectLibrary(NewItem, true);
			}
			MyTabs.CurrentControl.SetProperty(NewItem, Name);
			LocalChange.Saved = false;
			Rendering = true;
		}
		void Import() {
			OpenFileDialog Open = new OpenFileDialog();
			// The dialog opens in the remembered import folder only if it still exists.
			string LastDir = Core.SoftwareSettings.GetString("LastImportDir");
			try {
				if (System.IO.Directory.Exists(LastDir)) {
					Open.InitialDirectory = LastDir;
				}
			} catch { }
			Open.Filter = Lang.Get("Import") + "|*.jpg;*.gif;*.bmp;*.png;*.jpeg;*.tif;*.tiff;*.wmf;*.hdrw;*.svg;*.js;*.css;*.xml;*.wav;*.mp3;*.ogg;*.cur;|" +
				Lang.Get("Image") + "|*.jpg;*.gif;*.bmp;*.png;*.jpeg;|" +
				Lang.Get("Sound") + "|*.wav;*.mp3;*.ogg;|" +
				Lang.Get("Drawing") + "|*.hdrw;*.svg;|" +
				Lang.Get("ScriptFile") + "|*.js;|" +
				Lang.Get("CSSFile") + "|*.css;|" +
				Lang.Get("XMLFile") + "|*.xml;|" +
				Lang.Get("Cursor") + "|*.cur;";
			Open.Multiselect = true;
			if (DialogResult.OK == Open.ShowDialog(this)) {
				if (Open.FileNames.Length > 0) {
					// The folder of the first selected file is remembered for the next import
					// before the files are processed.
					Core.SoftwareSettings.SetString("LastImportDir", System.IO.Path.GetDirectoryName(Open.FileNames[0]));
					Core.SoftwareSettings.Save();
					Import(Open.FileNames);
				}
			}
		}
		#endregion
	}
}
