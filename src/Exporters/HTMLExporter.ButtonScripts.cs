/*
 * Turns a movie's event scripts into JavaScript function definitions that are appended to Body,
 * each with a readable label. AddButtonScripts is the entry point: it emits the movie-wide mouse
 * and key handlers, then walks the scenes in order. For each scene it emits that scene's frame
 * scripts and then calls AddButtonSceneScripts, which emits handlers for the library items placed
 * on the scene's sprites. Every script text goes through AddScript with the shared ScriptsUsed
 * dictionary before its function is written. The static flags HasMouseButton and HasFrameScripts
 * record what kinds of functions were produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Drawing;

using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common;

namespace DalraNia.Exporters {
internal partial class HTMLExporter {

	#region Button Scripts

	/// <summary>
	/// Emits functions only for handlers whose text is non-empty, so an unset handler produces no
	/// function at all. The base name passed to GetFunctionName is fixed per handler, such as
	/// "Movie_OnClick". The label starts with "~" so that movie-level entries can be told apart
	/// from scene and element entries, which use localized text.
	/// </summary>
	private static void AddButtonScripts(Movie MyMovie, HCStringBuilder Body, Dictionary<string, bool> ScriptsUsed, HTMLExporterDetails HED) {

        // Click, move and release handlers are wrapped as (X,Y,MouseButton), so their script
        // bodies can use those three names directly, while over and out handlers take no
        // parameters.
        if (!string.IsNullOrEmpty(MyMovie.OnClick)) {
            AddScript(MyMovie, MyMovie.OnClick, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnClick") + "(X,Y,MouseButton){" + MyMovie.OnClick + "}", "~OnClick", HED);
            // HasMouseButton is set by any of the five movie mouse handlers, including the
            // parameterless over and out ones. The key handlers below leave it unchanged.
            HasMouseButton = true;
        }

        if (!string.IsNullOrEmpty(MyMovie.OnMove)) {
            AddScript(MyMovie, MyMovie.OnMove, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnMove") + "(X,Y,MouseButton){" + MyMovie.OnMove + "}", "~OnMove", HED);
            HasMouseButton = true;
        }

        if (!string.IsNullOrEmpty(MyMovie.OnOut)) {
            AddScript(MyMovie, MyMovie.OnOut, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnOut") + "(){" + MyMovie.OnOut + "}", "~OnOut", HED);
            HasMouseButton = true;
        }

        if (!string.IsNullOrEmpty(MyMovie.OnOver)) {
            AddScript(MyMovie, MyMovie.OnOver, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnOver") + "(){" + MyMovie.OnOver + "}", "~OnOver", HED);
            HasMouseButton = true;
        }

        if (!string.IsNullOrEmpty(MyMovie.OnRelease)) {
            AddScript(MyMovie, MyMovie.OnRelease, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnRelease") + "(X,Y,MouseButton){" + MyMovie.OnRelease + "}", "~OnRelease", HED);
            HasMouseButton = true;
        }

        // Key handlers are wrapped with a single Key parameter that the script body can read.
        if (!string.IsNullOrEmpty(MyMovie.OnKeyPress)) {
            AddScript(MyMovie, MyMovie.OnKeyPress, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnKeyPress") + "(Key){" + MyMovie.OnKeyPress + "}", "~OnKeyPress", HED);
        }

        if (!string.IsNullOrEmpty(MyMovie.OnKeyRelease)) {
            AddScript(MyMovie, MyMovie.OnKeyRelease, ScriptsUsed, HED);
            AddScriptToB(Body, "function " + GetFunctionName("Movie_OnKeyRelease") + "(Key){" + MyMovie.OnKeyRelease + "}", "~OnKeyRelease", HED);
        }

        // A single FunctionAdded dictionary is created for the whole movie and passed into every
        // scene and every nested timeline, so all of them share one set of keys. A sprite whose
        // ItemName is already a key is skipped.
        Dictionary<string, bool> FunctionAdded = new Dictionary<string, bool>();

        // Scenes are visited in index order, so the output keeps that order: movie handlers first,
        // then for each scene its frame functions followed by its element functions.
        for (int Index = 0; Index < MyMovie.SceneCount; Index++) {
            Scene MyScene = MyMovie[Index];
            for (int Index2 = 0; Index2 < MyScene.Scripts.Count; Index2++) {
                ScriptFrame MyScriptFrame = MyScene.Scripts[Index2];
                // Empty or null frame scripts are skipped, so a scene with no scripted frames adds
                // no Frame_ functions.
                if (!string.IsNullOrEmpty(MyScriptFrame.Script)) {
                    AddScript(MyMovie, MyScriptFrame.Script, ScriptsUsed, HED);
					// The function name uses zero-based indices, while the label shows a one-based
					// scene number next to the raw list index. For example, Index 0 and Index2 2
					// give the base name Frame_0_2 and the label Scene 1 Frame 2, with both words
					// localized through Lang.Get. The "\r\n" before the closing brace keeps a
					// script that ends in a // line comment from commenting out the brace.
					AddScriptToB(Body, "function " + GetFunctionName("Frame_" + Index + "_" + Index2) + "(){" + MyScriptFrame.Script + "\r\n}",
						Lang.Get("Scene") + " " + (Index + 1) + " " + Lang.Get("Frame") + " " + Index2, HED);
                    // Set only when at least one non-empty frame script exists anywhere in the
                    // movie.
                    HasFrameScripts = true;
                }
            }
            // Called after the frame loop, so a scene's element functions always follow its frame
            // functions in Body.
            AddButtonSceneScripts(MyMovie, MyScene, Body, FunctionAdded, ScriptsUsed, HED);
        }
    }

	/// <summary>
	/// Walks the layers from the highest index down to 0, and within each layer walks the sprites
	/// from the highest index down, so functions come out in that reverse order. Each sprite is
	/// resolved through MyMovie.Library by its ItemName, and the handlers are chosen by the library
	/// item's type. The method recurses into timelines.
	/// </summary>
	private static void AddButtonSceneScripts(Movie MyMovie, Scene CS, HCStringBuilder Body, Dictionary<string, bool> FunctionAdded, Dictionary<string, bool> ScriptsUsed, HTMLExporterDetails HED) {

        //don't add a function if it's missing
        
        for (int Index1 = CS.LayerCount - 1; Index1 >= 0; Index1--) {
            // A layer with no visible sprites is skipped entirely, so handlers of items that sit
            // only on such layers are not emitted from this scene.
            if (CS[Index1].HasVisibleSprites()) {
                for (int Index2 = CS[Index1].Count - 1; Index2 >= 0; Index2--) {
                    Sprite CSprite = CS[Index1][Index2];
                    // A sprite is processed only if its ItemName is non-empty, its Count is
                    // greater than zero and its ItemName is not yet a key in FunctionAdded.
                    if (!string.IsNullOrEmpty(CSprite.ItemName) && CSprite.Count > 0 && !FunctionAdded.ContainsKey(CSprite.ItemName)) {
                        FunctionAdded[CSprite.ItemName] = true;
                        // A sprite whose ItemName is not in the library is skipped without any
                        // error.
                        if (MyMovie.Library.Contains(CSprite.ItemName)) {
                            ILibraryItem MyLI = MyMovie.Library[CSprite.ItemName];
                            switch (MyLI.Type) {
                                // These item types carry no scripts here and produce no functions.
                                case LibraryItemTypes.UnknownItem:
                                case LibraryItemTypes.PrimitiveCircle:
                                case LibraryItemTypes.PrimitiveRectangle:
                                case LibraryItemTypes.PrimitiveLine:
                                case LibraryItemTypes.PrimitivePath:
                                case LibraryItemTypes.TriggerOnMove:
                                case LibraryItemTypes.TriggerOnOut:
                                case LibraryItemTypes.TriggerOnOver:
                                case LibraryItemTypes.WiiUI:
                                case LibraryItemTypes.WiiUI_Tag:
                                case LibraryItemTypes.WiiUI_Video:
                                case LibraryItemTypes.AudioPlayer:
                                case LibraryItemTypes.AudioPlayerArray:
                                    break;
                                // A timeline is handled by recursing into its CurrentScene with
                                // the same Body, FunctionAdded and ScriptsUsed, so handlers of
                                // items nested inside it are written into the same output as
                                // top-level ones. Only the current scene is visited. A null
                                // TimelineData or CurrentScene is skipped.
                                case LibraryItemTypes.Timeline:
                                    //add the exported timeline items into scripts
                                    Timeline CT = (Timeline) MyLI;
                                    if (CT.TimelineData != null && CT.TimelineData.CurrentScene != null) {
                                        AddButtonSceneScripts(MyMovie, CT.TimelineData.CurrentScene, Body, FunctionAdded, ScriptsUsed, HED);
                                    }
                                    break;
                                // Function names are built from the library item name, not from
                                // the sprite, so every sprite showing the same item maps to the
                                // same base name, such as Play_OnClick for an item called Play.
                                // Element handlers take no parameters, unlike the movie-level
                                // mouse handlers.
                                case LibraryItemTypes.Button:
                                case LibraryItemTypes.ToggleButton:
                                    Button MyButton = (Button) MyLI;
                                    if (!string.IsNullOrEmpty(MyButton.OnClick)) {
                                        AddScript(MyMovie, MyButton.OnClick, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnClick") + "(){" + MyButton.OnClick + "}", CSprite.ItemName + "." + Lang.Get("OnClick"), HED);
                                    }
                                    // The release handler is emitted only when UseRelease is on.
                                    // If UseRelease is off, a stored OnRelease script is ignored.
                                    if (MyButton.UseRelease && !string.IsNullOrEmpty(MyButton.OnRelease)) {
                                        AddScript(MyMovie, MyButton.OnRelease, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnRelease") + "(){" + MyButton.OnRelease + "}", CSprite.ItemName + "." + Lang.Get("OnRelease"), HED);
                                    }
                                    // The over and out handlers are emitted only when UseMouseOver
                                    // is on, and each one also needs its own non-empty script.
                                    if (MyButton.UseMouseOver) {
                                        if (!string.IsNullOrEmpty(MyButton.OnOver)) {
                                            AddScript(MyMovie, MyButton.OnOver, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnOver") + "(){" + MyButton.OnOver + "}", CSprite.ItemName + "." + Lang.Get("OnOver"), HED);
                                        }
                                        if (!string.IsNullOrEmpty(MyButton.OnOut)) {
                                            AddScript(MyMovie, MyButton.OnOut, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnOut") + "(){" + MyButton.OnOut + "}", CSprite.ItemName + "." + Lang.Get("OnOut"), HED);
                                        }
                                    }
                                    break;
                                // Hotspots follow exactly the same gating as buttons: click
                                // always, release behind UseRelease, and over and out behind
                                // UseMouseOver.
                                case LibraryItemTypes.HotSpot:
                                    HotSpot MyHotSpot = (HotSpot) MyLI;
                                    if (!string.IsNullOrEmpty(MyHotSpot.OnClick)) {
                                        AddScript(MyMovie, MyHotSpot.OnClick, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnClick") + "(){" + MyHotSpot.OnClick + "}", CSprite.ItemName + "." + Lang.Get("OnClick"), HED);
                                    }
                                    if (MyHotSpot.UseRelease && !string.IsNullOrEmpty(MyHotSpot.OnRelease)) {
                                        AddScript(MyMovie, MyHotSpot.OnRelease, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnRelease") + "(){" + MyHotSpot.OnRelease + "}", CSprite.ItemName + "." + Lang.Get("OnRelease"), HED);
                                    }
                                    if (MyHotSpot.UseMouseOver) {
                                        if (!string.IsNullOrEmpty(MyHotSpot.OnOver)) {
                                            AddScript(MyMovie, MyHotSpot.OnOver, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnOver") + "(){" + MyHotSpot.OnOver + "}", CSprite.ItemName + "." + Lang.Get("OnOver"), HED);
                                        }
                                        if (!string.IsNullOrEmpty(MyHotSpot.OnOut)) {
                                            AddScript(MyMovie, MyHotSpot.OnOut, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnOut") + "(){" + MyHotSpot.OnOut + "}", CSprite.ItemName + "." + Lang.Get("OnOut"), HED);
                                        }
                                    }
                                    break;
                                // Both checkbox types are cast to InputCheckbox. The change
                                // handler is emitted whenever it has text.
                                case LibraryItemTypes.CheckBox_MovieClip:
                                case LibraryItemTypes.CheckBox_Simple:
                                    Drarevex.Common.Animation.InputCheckbox MyInputCheckbox = (Drarevex.Common.Animation.InputCheckbox) MyLI;
                                    if (!string.IsNullOrEmpty(MyInputCheckbox.OnChange)) {
                                        AddScript(MyMovie, MyInputCheckbox.OnChange, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnChange") + "(){" + MyInputCheckbox.OnChange + "}", CSprite.ItemName + "." + Lang.Get("OnChange"), HED);
                                    }
                                    // Focus and blur handlers are emitted only when the checkbox
                                    // both skips the native style and has UseFocus on. A
                                    // native-style checkbox never gets them.
                                    if (!MyInputCheckbox.UseNativeStyle && MyInputCheckbox.UseFocus) {
                                        if (!string.IsNullOrEmpty(MyInputCheckbox.OnFocus)) {
                                            AddScript(MyMovie, MyInputCheckbox.OnFocus, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnFocus") + "(){" + MyInputCheckbox.OnFocus + "}", CSprite.ItemName + "." + Lang.Get("OnFocus"), HED);
                                        }
                                        if (!string.IsNullOrEmpty(MyInputCheckbox.OnBlur)) {
                                            AddScript(MyMovie, MyInputCheckbox.OnBlur, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnBlur") + "(){" + MyInputCheckbox.OnBlur + "}", CSprite.ItemName + "." + Lang.Get("OnBlur"), HED);
                                        }
                                    }
                                    // The key press handler does not depend on UseFocus, and it is
                                    // wrapped with a Key parameter like the movie-level key
                                    // handlers.
                                    if (!string.IsNullOrEmpty(MyInputCheckbox.OnKeyPress)) {
                                        AddScript(MyMovie, MyInputCheckbox.OnKeyPress, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnKeyPress") + "(Key){" + MyInputCheckbox.OnKeyPress + "}", CSprite.ItemName + "." + Lang.Get("OnKeyPress"), HED);
                                    }
                                    break;
                                // A link only produces a click handler.
                                case LibraryItemTypes.Link:
                                    Link MyLink = (Link) MyLI;
                                    if (!string.IsNullOrEmpty(MyLink.OnClick)) {
                                        AddScript(MyMovie, MyLink.OnClick, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnClick") + "(){" + MyLink.OnClick + "}", CSprite.ItemName + "." + Lang.Get("OnClick"), HED);
                                    }
                                    break;
									// Text, masked text and the text movie clip are all cast to
									// InputText and share the same rules.
									case LibraryItemTypes.InputText_MovieClip:
                                case LibraryItemTypes.InputText_Simple:
                                case LibraryItemTypes.InputMask_Simple:
                                    Drarevex.Common.Animation.InputText MyInputText = (Drarevex.Common.Animation.InputText) MyLI;
                                    // Focus and blur depend only on UseFocus here, with no
                                    // native-style condition as checkboxes have.
                                    if (MyInputText.UseFocus) {
                                        if (!string.IsNullOrEmpty(MyInputText.OnFocus)) {
                                            AddScript(MyMovie, MyInputText.OnFocus, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnFocus") + "(){" + MyInputText.OnFocus + "}", CSprite.ItemName + "." + Lang.Get("OnFocus"), HED);
                                        }
                                        if (!string.IsNullOrEmpty(MyInputText.OnBlur)) {
                                            AddScript(MyMovie, MyInputText.OnBlur, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnBlur") + "(){" + MyInputText.OnBlur + "}", CSprite.ItemName + "." + Lang.Get("OnBlur"), HED);
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(MyInputText.OnKeyPress)) {
                                        AddScript(MyMovie, MyInputText.OnKeyPress, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnKeyPress") + "(Key){" + MyInputText.OnKeyPress + "}", CSprite.ItemName + "." + Lang.Get("OnKeyPress"), HED);
                                    }
                                    break;
                                // Only the simple combo box type is handled, cast to InputSelect.
                                // It uses the same focus, blur and key press rules as text inputs.
                                case LibraryItemTypes.ComboBox_Simple:
                                    Drarevex.Common.Animation.InputSelect MyInputSelect = (Drarevex.Common.Animation.InputSelect) MyLI;
                                    if (MyInputSelect.UseFocus) {
                                        if (!string.IsNullOrEmpty(MyInputSelect.OnFocus)) {
                                            AddScript(MyMovie, MyInputSelect.OnFocus, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnFocus") + "(){" + MyInputSelect.OnFocus + "}", CSprite.ItemName + "." + Lang.Get("OnFocus"), HED);
                                        }
                                        if (!string.IsNullOrEmpty(MyInputSelect.OnBlur)) {
                                            AddScript(MyMovie, MyInputSelect.OnBlur, ScriptsUsed, HED);
                                            AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnBlur") + "(){" + MyInputSelect.OnBlur + "}", CSprite.ItemName + "." + Lang.Get("OnBlur"), HED);
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(MyInputSelect.OnKeyPress)) {
                                        AddScript(MyMovie, MyInputSelect.OnKeyPress, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnKeyPress") + "(Key){" + MyInputSelect.OnKeyPress + "}", CSprite.ItemName + "." + Lang.Get("OnKeyPress"), HED);
                                    }
                                    break;
                                // Image viewer handlers are wrapped as (Index,Image), so the click
                                // and change scripts can refer to the image that was acted on.
                                case LibraryItemTypes.ImageViewer:
                                    ImageViewer MyImageViewer = (ImageViewer) MyLI;
                                    if (!string.IsNullOrEmpty(MyImageViewer.OnClick)) {
                                        AddScript(MyMovie, MyImageViewer.OnClick, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnClick") + "(Index,Image){" + MyImageViewer.OnClick + "}", CSprite.ItemName + "." + Lang.Get("OnClick"), HED);
                                    }
                                    if (!string.IsNullOrEmpty(MyImageViewer.OnChange)) {
                                        AddScript(MyMovie, MyImageViewer.OnChange, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnChange") + "(Index,Image){" + MyImageViewer.OnChange + "}", CSprite.ItemName + "." + Lang.Get("OnChange"), HED);
                                    }
                                    break;
                                // An image grid only produces a click handler, with the same
                                // (Index,Image) parameters as the image viewer.
                                case LibraryItemTypes.ImageGrid:
                                    ImageGrid MyImageGrid = (ImageGrid) MyLI;
                                    if (!string.IsNullOrEmpty(MyImageGrid.OnClick)) {
                                        AddScript(MyMovie, MyImageGrid.OnClick, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnClick") + "(Index,Image){" + MyImageGrid.OnClick + "}", CSprite.ItemName + "." + Lang.Get("OnClick"), HED);
                                    }
                                    break;
                                case LibraryItemTypes.VideoPlayer:
                                    Video MyVideo = (Video) MyLI;
                                    // The end handler is emitted only for a non-looping video that
                                    // has an OnEnd script. A looping video gets no end functions.
                                    if (!string.IsNullOrEmpty(MyVideo.OnEnd) && !MyVideo.Loop) {
                                        AddScript(MyMovie, MyVideo.OnEnd, ScriptsUsed, HED);
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnEnd") + "(){" + MyVideo.OnEnd + "}", CSprite.ItemName + "." + Lang.Get("OnEnd"), HED);
                                        // A second function is written alongside the plain end
                                        // handler. It opens MP4Url with window.open and then runs
                                        // the same OnEnd script. For an item called Intro, this
                                        // gives the base names Intro_OnEnd and Intro_OnEndUrl.
                                        AddScriptToB(Body, "function " + GetFunctionName(CSprite.ItemName + "_OnEndUrl") + "(){window.open('" + MyVideo.MP4Url + "');" + MyVideo.OnEnd + "}", CSprite.ItemName + "." + Lang.Get("OnEndUrl"), HED);
                                    }   
                                    break;
                            }    
                        }    
                    }    
                }    
            }    
        }
	}

	#endregion
}

}
