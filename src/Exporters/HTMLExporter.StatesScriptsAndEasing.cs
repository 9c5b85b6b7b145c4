/*
 * Generates JavaScript text for an HTML export as a series of statements of the form B+="...";
 * each closed with HED.ER and HED.E, appending to a variable named B in the generated code.
 * AddStates walks every scene, layer and sprite and emits one GetState call per scripted sprite
 * that does not follow the timeline. AddScript scans a user script for names of the Scripts enum
 * and for quoted sound names. It records what it finds in ScriptsUsed and HED.SoundsUsed and
 * raises the shared static flags HasFullscreen and HasOggAudio. AddScriptToB and AddHTMLToB copy
 * script or HTML text into one escaped string literal, dropping line breaks and collapsing spaces,
 * and AddScriptToB also strips comments. AddEasingScripts uses AddEasing to collect the easing
 * types in use and emits one function for each, plus shared bounce helpers when needed.
 */
using System;
using System.Collections.Generic;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace DalraNia.Exporters
{
    /// <summary>
    /// Exporter for HTML distribution of SWF animations.
    /// </summary>
    partial class HTMLExporter
    {
        #region AddStates

        /// <summary>
        /// Saves state elements.
        /// </summary>
        /// <param name="NewMovie">The movie.</param>
        /// <param name="HED">The export details.</param>
        private static string AddStates(Movie NewMovie, HTMLExporterDetails HED)
        {
            // HasStates is a shared static flag; when it is false nothing is emitted and the empty
            // builder yields an empty string.
            HCStringBuilder Code = new HCStringBuilder();
            if (HasStates)
            {
                // Declares the array that every state is pushed onto and a counter starting at 0;
                // this must come before the per-sprite lines below, which push into that array.
                // The double quote after HED.ER closes the string literal opened by B+=\".
                Code.Append(
                    "B+=\"var " + GetVariableName("States")
                    + "=new Array()," + GetVariableName("StateId") + "=0;" + HED.ER + "\";" + HED.E);

                Scene MyScene;
                ILibraryItem MyItem;
                Sprite MySprite;
                // Visits scenes, then layers, then sprites in ascending index order; these three
                // indices also form the location tag written into each state.
                for (int SceneI = 0; SceneI < NewMovie.SceneCount; SceneI++)
                {
                    MyScene = NewMovie[SceneI];
                    for (int LayerI = 0; LayerI < MyScene.LayerCount; LayerI++)
                    {
                        for (int SpriteI = 0; SpriteI < MyScene[LayerI].Count; SpriteI++)
                        {
                            MySprite = MyScene[LayerI][SpriteI];
                            // Library lookup by item name; MyItem is null when no library item has
                            // that name, and such sprites are skipped by the test below.
                            MyItem = NewMovie.Library[MySprite.ItemName];
                            // Only sprites that do not follow the timeline and carry a ScriptId
                            // get a saved state, because ScriptId becomes the name of the
                            // generated variable; a sprite whose StateFrame is null is skipped as
                            // well.
                            if (!MySprite.UseTimeline
                                && MyItem != null 
                                && !string.IsNullOrEmpty(MySprite.ScriptId))
                            {
                                Frame StateFrame = MySprite.StateFrame;
                                if (StateFrame != null)
                                {
                                    Code.Append("B+=\"var ");

                                    // The literal text null is passed for the update and hide
                                    // callbacks unless the item type supplies its own; only
                                    // Timeline items get both a show and a hide function.
                                    string UpdateFunction = "null";
                                    string HideFunction = "null";
                                    if (MyItem.Type == LibraryItemTypes.ImageViewer)
                                    {
                                        UpdateFunction = GetFunctionName("IVUpdate" + MySprite.ItemName);
                                    }
                                    else if (MyItem.Type == LibraryItemTypes.SWFplayer)
                                    {
                                        UpdateFunction = GetFunctionName("ISUpdate" + MySprite.ItemName);
                                    }
                                    else if (MyItem.Type == LibraryItemTypes.GIFplayer)
                                    {
                                        UpdateFunction = GetFunctionName("IGUpdate" + MySprite.ItemName);
                                    }
                                    else if (MyItem.Type == LibraryItemTypes.Timeline)
                                    {
                                        UpdateFunction = GetFunctionName("ShowTimeline" + MySprite.ItemName);
                                        HideFunction = GetFunctionName("HideTimeline" + MySprite.ItemName);
                                    }
                                    // When FontBorderParams yields nothing, two zero arguments are
                                    // used instead, so the scene index and the arguments after it
                                    // are not shifted to other positions.
                                    string FontBorder = FontBorderParams(MyItem, null);
                                    if (string.IsNullOrEmpty(FontBorder))
                                    {
                                        FontBorder = ",0,0";
                                    }
                                    // GetState relies on the argument order: x, y, zoom as a
                                    // percentage (ZoomX 1.5 gives 150), angle, opacity,
                                    // visibility, skew x and y, CAngle, CRadius, the font/border
                                    // values, scene index, numeric item type, the frame's
                                    // ScriptId, a location tag, then the two callbacks.
                                    // Visible.ToString() gives True or False, which is lowered to
                                    // the script literal true or false. Each \\\" becomes \" in
                                    // the output, a quote escaped inside the outer B+= string, so
                                    // ScriptId and the tag end up quoted; sprite 5 of layer 2 in
                                    // scene 0 gets the tag C0L2S5.
                                    Code.Append(
                                        MySprite.ScriptId + "=" + GetFunctionName("GetState") + "("
                                        + Tools.ToDoubleOrInt(StateFrame.X) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.Y) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.ZoomX * 100.0) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.ZoomY * 100.0) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.Angle) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.Opacity) + ","
                                        + Tools.StringToLower(StateFrame.Visible.ToString()) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.SkewX) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.SkewY) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.CAngle) + ","
                                        + Tools.ToDoubleOrInt(StateFrame.CRadius)
                                        + FontBorder
                                        + "," + SceneI + ","
                                        + (int)MyItem.Type + ",\\\""
                                        + (string)StateFrame.ScriptId + "\\\",\\\"C" + SceneI + "L" + LayerI + "S" + SpriteI
                                        + "\\\"," + UpdateFunction + "," + HideFunction + ")");
                                    // Each state variable is pushed as soon as it is created, so
                                    // the array order follows the scene, layer and sprite loop
                                    // order.
                                    Code.Append(";" + GetVariableName("States") + ".push(" + MySprite.ScriptId + ");" + HED.ER + "\";" + HED.E);
                                }
                            }
                        }
                    }
                }
            }
            return Code.ToString();
        }

        #endregion AddStates

        #region AddScript

        /// <summary>
        /// Adds a new <see cref="Script"/> to the list of scripts only adding functions.
        /// </summary>
        /// <param name="MyMovie">The movie.</param>
        /// <param name="NewScript">The new script.</param>
        /// <param name="ScriptsUsed">The list of scripts already added.</param>
        private static void AddScript(Movie MyMovie, Script NewScript, Dictionary<string, bool> ScriptsUsed, HTMLExporterDetails HED)
        {
            // A script whose string conversion or Value is null or empty records nothing, not even
            // the placeholder entry added at the end.
            if (!string.IsNullOrEmpty((string)NewScript)
                && !string.IsNullOrEmpty(NewScript.Value))
            {
                // Every name in the Scripts enum is matched as a case-sensitive substring of the
                // script text, so a name inside a longer identifier or inside a comment also
                // counts. Matches are stored in lower case, and ContainsKey keeps each one from
                // being added twice across calls.
                string[] ScriptNames = System.Enum.GetNames(typeof(Scripts));
                string Key;
                for (int FunctionI = 0; FunctionI < ScriptNames.Length; FunctionI++)
                {
                    Key = Tools.StringToLower(ScriptNames[FunctionI]);
                    if (!ScriptsUsed.ContainsKey(Key)
                        && NewScript.Value.Contains(ScriptNames[FunctionI]))
                    {
                        ScriptsUsed.Add(Key, true);
                        // Either fullscreen function turns on the shared HasFullscreen flag; this
                        // method only ever sets it to true and never clears it.
                        if (Key == "fullscreen"
                            || Key == "fullscreentoggle")
                        {
                            HasFullscreen = true;
                        }
                    }
                }
                // audio
                string SoundKey;
                ILibraryItem MyItem;
                // Library[int] returns the item name at that index and Library[string] returns the
                // item itself, so every library entry is examined and only the two sound types go
                // further.
                for (int LibraryI = 0; LibraryI < MyMovie.Library.Count; LibraryI++)
                {
                    SoundKey = MyMovie.Library[LibraryI];
                    MyItem = MyMovie.Library[SoundKey];
                    if (MyItem.Type == LibraryItemTypes.Sound
                        || MyItem.Type == LibraryItemTypes.OggSound)
                    {
                        Key = Tools.StringToLower(SoundKey);
                        // A sound counts as used only when its exact name appears in double or
                        // single quotes in the script, such as "click" or 'click'. SoundsUsed is
                        // keyed by the original name, not the lower-case Key, and stores whether
                        // the sound is a link.
                        if (!HED.SoundsUsed.ContainsKey(SoundKey)
                            && (NewScript.Value.Contains("\"" + SoundKey + "\"")
                                || NewScript.Value.Contains("'" + SoundKey + "'")))
                        {
                            // The cast relies on the sound-type test above. The first use of a
                            // sound turns on HasOggAudio when it has the Ogg source that matches
                            // IsLink: a URL for links, a file otherwise.
                            SoundItem MySound = (SoundItem)MyItem;
                            HED.SoundsUsed.Add(SoundKey, MySound.IsLink);
                            if (MySound.IsLink
                                && !string.IsNullOrEmpty(MySound.OggUrl))
                            {
                                HasOggAudio = true;
                            }
                            else if (!MySound.IsLink
                                && !string.IsNullOrEmpty(MySound.OggFile))
                            {
                                HasOggAudio = true;
                            }
                        }
                    }
                }
                // If no enum name has been recorded, an empty key with value false is added, so
                // ScriptsUsed is not left empty once a non-empty script has been scanned; a later
                // match still adds its own key beside it.
                if (ScriptsUsed.Count == 0)
                {
                    ScriptsUsed.Add("", false);
                }
            }
        }

        /// <summary>
        /// Adds a script to the script body.
        /// </summary>
        /// <param name="Body">The script body.</param>
        /// <param name="Script">The script to add.</param>
        /// <param name="Name">The name of the script.</param>
        private static void AddScriptToB(HCStringBuilder Body, string Script, string Name, HTMLExporterDetails HED)
        {
            // get rid of any new lines in the beginning of the script
            if (Script != null)
            {
                // Trimming removes leading and trailing line breaks and spaces, so a script made
                // only of whitespace counts as empty and nothing is appended.
                Script = Script.Trim();
            }
            if (!string.IsNullOrEmpty(Script))
            {
                // A line break before a final closing brace lets a // comment on the last line end
                // before that brace; without it, f(){a();//x} would lose the brace inside the
                // comment.
                if (Script.EndsWith("}"))
                {
                    Script = Script.Substring(0, Script.Length - 1) + "\r\n}";
                }
                // StackTrace
                if (HED.ShowErrors)
                {
                    // For a script written as a function, the StackTrace assignment goes right
                    // after the first opening brace so it runs each time the function is called;
                    // other scripts get a separate statement emitted ahead of them. Name goes
                    // through Lang.Parse in both cases.
                    if (Script.StartsWith("function "))
                    {
                        int FirstBrace = Script.IndexOf('{');
                        // The inserted quotes are left bare because the whole Script then passes
                        // through the loop below, which writes each of them as \" and treats the
                        // name as a string.
                        Script = Script.Substring(0, FirstBrace + 1) + GetVariableName("StackTrace") + "=\"" 
                            + Lang.Parse(Name) + "\";" + Script.Substring(FirstBrace + 1);
                    }
                    else
                    {
                        // This statement goes straight into Body rather than through the scanning
                        // loop, so it carries its own escaping.
                        Body.Append("B+=\"" + GetVariableName("StackTrace") 
                            + "=\\\"" + Lang.Parse(Name) + "\\\";" + HED.ER + "\";" + HED.E);
                    }
                }
                // LastCharWasWhitespace drives the collapsing of space runs into a single space;
                // State tracks whether the scanner is in plain code, a string or a comment.
                bool LastCharWasWhitespace = false;
                // The whole script is emitted as one B+= string literal and line breaks are never
                // written, so everything inside must be escaped for a double-quoted literal.
                Body.Append("B+=\"");
                // states
                AddScriptStates State = AddScriptStates.None;
                char CurrentChar;
                char LastChar;
                for (int ScriptI = 0; ScriptI < Script.Length; ScriptI++)
                {
                    CurrentChar = Script[ScriptI];
                    switch (CurrentChar)
                    {
                        // Double quotes toggle the double-quoted string state and are always
                        // written as \" because the output sits inside a double-quoted literal.
                        // Inside a single-quoted string they are written without changing state,
                        // and inside comments they are dropped.
                        case '\"':
                            LastCharWasWhitespace = false;
                            {
                                if (State == AddScriptStates.None)
                                {
                                    Body.Append("\\\"");
                                    State = AddScriptStates.InDoubleQuote;
                                }
                                else if (State == AddScriptStates.InDoubleQuote)
                                {
                                    Body.Append("\\\"");
                                    State = AddScriptStates.None;
                                }
                                else if (State == AddScriptStates.InMultiComment 
                                    || State == AddScriptStates.InComment)
                                {
                                    // comments ignore these
                                }
                                else
                                {
                                    Body.Append("\\\"");
                                }
                            }
                            break;
                        // Single quotes need no escaping in the double-quoted output, so they are
                        // copied as they are; they open or close a single-quoted string only from
                        // plain code or from that same state.
                        case '\'':
                            LastCharWasWhitespace = false;
                            {
                                if (State == AddScriptStates.None)
                                {
                                    Body.Append("'");
                                    State = AddScriptStates.InSingleQuote;
                                }
                                else if (State == AddScriptStates.InSingleQuote)
                                {
                                    Body.Append("'");
                                    State = AddScriptStates.None;
                                }
                                else if (State == AddScriptStates.InMultiComment 
                                    || State == AddScriptStates.InComment)
                                {
                                    // comments ignore these
                                }
                                else
                                {
                                    Body.Append("'");
                                }
                            }
                            break;
                        // Line breaks are dropped, which joins lines. In plain code, a space is
                        // added when a letter or digit would otherwise run into the next line:
                        // return followed by a new line and x becomes "return x", not "returnx". A
                        // line break also ends a // comment.
                        case '\r':
                        case '\n':
                            if (Body.Length > 0)
                            {
                                LastChar = Body[Body.Length - 1];
                                // get rid of split variable names
                                if ((Char.IsLetterOrDigit(LastChar))
                                    && (State == AddScriptStates.None))
                                {
                                    Body.Append(" ");
                                }
                            }
                            LastCharWasWhitespace = true;
                            if (State == AddScriptStates.InComment)
                            {
                                State = AddScriptStates.None;
                            }
                            break;
                        // Tabs are never copied; they only mark whitespace, so a space right after
                        // a tab is dropped as part of the same run.
                        case '\t': // tab
                            LastCharWasWhitespace = true;
                            break;
                        // Inside a string, a backslash is written as an escaped backslash; when it
                        // escapes that string's own quote, the quote is consumed here so it does
                        // not end the string state. In plain code it is escaped the same way, and
                        // inside comments it is dropped.
                        case '\\':
                            LastCharWasWhitespace = false;
                            if (State == AddScriptStates.InDoubleQuote)
                            {
                                Body.Append("\\\\");
                                if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '"')
                                {
                                    Body.Append("\\\"");
                                    ScriptI++;
                                }
                            }
                            else if (State == AddScriptStates.InSingleQuote)
                            {
                                Body.Append("\\\\");
                                if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '\'')
                                {
                                    Body.Append("'");
                                    ScriptI++;
                                }
                            }
                            else if (State == AddScriptStates.InMultiComment 
                                || State == AddScriptStates.InComment)
                            {
                                // comments ignore these
                            }
                            else
                            {
                                Body.Append("\\\\");
                            }
                            break;
                        case '*':
                            LastCharWasWhitespace = false;
                            if (State == AddScriptStates.InMultiComment)
                            {
                                if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '/')
                                {
                                    State = AddScriptStates.None;
                                    ScriptI++;
                                }
                            }
                            else if (State == AddScriptStates.InComment)
                            {
                                // comments ignore these
                            }
                            else
                            {
                                Body.Append("*");
                            }
                            break;
                        case '/':
                            if (State == AddScriptStates.InMultiComment
                                || State == AddScriptStates.InComment)
                            {
                                // comments ignore these
                                break;
                            }
                            LastCharWasWhitespace = false;
                            if (State == AddScriptStates.InSingleQuote 
                                || State == AddScriptStates.InDoubleQuote)
                            {
                                Body.Append("/");
                            }
                            else
                            {
                                if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '/')
                                {
                                    State = AddScriptStates.InComment;
                                    ScriptI++;
                                }
                                else if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '*')
                                {
                                    State = AddScriptStates.InMultiComment;
                                    ScriptI++;
                                }
                                else
                                {
                                    Body.Append("/");
                                }
                            }
                            break;
                        // A closing brace is copied unless it is inside a comment, and it resets
                        // the whitespace run so a following space is kept.
                        case '}':
                        {
                            if (State == AddScriptStates.InComment
                                || State == AddScriptStates.InMultiComment)
                            {
                                // comments ignore these
                                break;
                            }
                            if (CurrentChar == ' '
                                && State == AddScriptStates.None)
                            {
                                if (!LastCharWasWhitespace)
                                {
                                    LastCharWasWhitespace = true;
                                    Body.Append(CurrentChar);
                                }
                            }
                            else
                            {
                                LastCharWasWhitespace = false;
                                Body.Append(CurrentChar);
                            }
                            break;
                        }
                        // Control characters below a space are dropped. Other printable characters
                        // are copied unless they are inside a comment, and outside strings a run
                        // of spaces is cut to its first space.
                        default:
                            if (CurrentChar >= ' ')
                            {
                                if (State == AddScriptStates.InComment
                                    || State == AddScriptStates.InMultiComment)
                                {
                                    // comments ignore these
                                }
                                else
                                {
                                    if (CurrentChar == ' '
                                    && State == AddScriptStates.None)
                                    {
                                        if (!LastCharWasWhitespace)
                                        {
                                            LastCharWasWhitespace = true;
                                            Body.Append(CurrentChar);
                                        }
                                    }
                                    else
                                    {
                                        LastCharWasWhitespace = false;
                                        Body.Append(CurrentChar);
                                    }
                                }
                            }
                            break;
                    }
                }
                // Closes the literal opened before the loop and ends the statement, in the same
                // format as every other emitted line.
                Body.Append(HED.ER + "\";" + HED.E);
            }
        }

        /// <summary>
        /// Adds an HTML script to the body.
        /// </summary>
        /// <param name="Body">The body text.</param>
        /// <param name="Script">The script.</param>
        private static void AddHTMLToB(HCStringBuilder Body, string Script, HTMLExporterDetails HED)
        {
            // Null or empty HTML produces no output.
            if (!string.IsNullOrEmpty(Script))
            {
                if (!string.IsNullOrEmpty(Script))
                {
                    // split a closing script tag so it doesn't end the enclosing script
                    int ScriptTagIndex = Tools.StringToLower(Script).IndexOf("</script");
                    if (ScriptTagIndex > -1)
                    {
                        // The marker character is placed right after the "</" of the first
                        // "</script" found, matched in lower case. The loop below turns the marker
                        // into "+", so the output reads </"+"script and the full tag text never
                        // appears in the literal. Only the first occurrence is split.
                        Script = Script.Substring(0, ScriptTagIndex + 2) + "\u206A" + Script.Substring(ScriptTagIndex + 2);
                    }
                }
                bool LastCharWasWhitespace = false;
                Body.Append("B+=\"");
                // states
                AddScriptStates State = AddScriptStates.None;
                char CurrentChar;
                for (int ScriptI = 0; ScriptI < Script.Length; ScriptI++)
                {
                    CurrentChar = Script[ScriptI];
                    switch (CurrentChar)
                    {
                        // The marker closes the current literal, adds a concatenation and reopens
                        // it, so the two pieces are joined again when the generated code runs.
                        case '\u206A':
                            Body.Append("\"+\"");
                            break;
                        // Quote state changes only from plain text or from a quote of the same
                        // kind, and every double quote that is written is escaped for the
                        // enclosing literal.
                        case '\"':
                            LastCharWasWhitespace = false;
                            if (State == AddScriptStates.None)
                            {
                                Body.Append("\\\"");
                                State = AddScriptStates.InDoubleQuote;
                            }
                            else if (State == AddScriptStates.InDoubleQuote)
                            {
                                Body.Append("\\\"");
                                State = AddScriptStates.None;
                            }
                            else
                            {
                                Body.Append("\\\"");
                            }
                            break;
                        case '\'':
                            LastCharWasWhitespace = false;
                            if (State == AddScriptStates.None)
                            {
                                Body.Append("'");
                                State = AddScriptStates.InSingleQuote;
                            }
                            else if (State == AddScriptStates.InSingleQuote)
                            {
                                Body.Append("'");
                                State = AddScriptStates.None;
                            }
                            else
                            {
                                Body.Append("'");
                            }
                            break;
                        // Line breaks are dropped and also reset any open quote state, so an
                        // unmatched quote on one line does not carry over to the next.
                        case '\r':
                        case '\n':
                            LastCharWasWhitespace = true;
                            State = AddScriptStates.None;
                            break;
                        case '\t':
                            LastCharWasWhitespace = true;
                            break;
                        // Backslashes are doubled inside quoted text, and an escaped quote is
                        // consumed together with its backslash so the quote state holds.
                        case '\\':
                            LastCharWasWhitespace = false;
                            if (State == AddScriptStates.InDoubleQuote)
                            {
                                Body.Append("\\\\");
                                if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '"')
                                {
                                    Body.Append("\\\"");
                                    ScriptI++;
                                }
                            }
                            else if (State == AddScriptStates.InSingleQuote)
                            {
                                Body.Append("\\\\");
                                if (ScriptI < Script.Length - 1
                                    && Script[ScriptI + 1] == '\'')
                                {
                                    Body.Append("'");
                                    ScriptI++;
                                }
                            }
                            else
                            {
                                Body.Append("\\\\");
                            }
                            break;
                        // Printable characters are copied, with runs of spaces outside quotes cut
                        // to one; control characters below a space are dropped.
                        default:
                            if (CurrentChar >= ' ')
                            {
                                if (CurrentChar == ' '
                                    && State == AddScriptStates.None)
                                {
                                    if (!LastCharWasWhitespace)
                                    {
                                        LastCharWasWhitespace = true;
                                        Body.Append(CurrentChar);
                                    }
                                }
                                else
                                {
                                    LastCharWasWhitespace = false;
                                    Body.Append(CurrentChar);
                                }
                            }
                            break;
                    }
                }
                // Ends the literal and the statement, in the same format as AddScriptToB.
                Body.Append(HED.ER + "\";" + HED.E);
            }
        }
        #endregion AddScript

        #region AddEasingScripts

        /// <summary>
        /// Emits one script function for each easing type found in the movie, plus the bounce
        /// helpers when a bounce easing is among them, and returns them as B+= lines; if no easing
        /// other than None is found, the result is an empty string.
        /// </summary>
        private static string AddEasingScripts(Movie MyMovie, HTMLExporterDetails HED)
        {
            // bounce values are used in many easings
            bool HasBounce = false;
            // the easing list
            Dictionary<EasingTypes, bool> Easings = new Dictionary<EasingTypes, bool>();
            // scan for easings used
            AddEasing(MyMovie, Easings);
            HCStringBuilder Code = new HCStringBuilder();
            string FunctionBody = null;
            
            // easings
            foreach (KeyValuePair<EasingTypes, bool> UsedEasing in Easings)
            {
                // AddEasing can add None like any other type; no function is written for it.
                if (UsedEasing.Key != EasingTypes.None)
                {
                    // Each body is written in terms of Pos with start 0, change 1 and duration 1
                    // built in, so Pos runs from 0 to 1 and the result is the eased progress. For
                    // example, QuadraticEaseOut at 0.5 gives -0.5 * (0.5 - 2) = 0.75.
                    switch (UsedEasing.Key)
                    {
                        case EasingTypes.QuadraticEaseIn:
                            FunctionBody = "return Pos * Pos;";
                            break;
                        case EasingTypes.QuadraticEaseOut:
                            FunctionBody = "return -Pos * (Pos - 2);";
                            break;
                        case EasingTypes.QuadraticEaseInOut:
                            // The InOut forms divide Pos by .5 to get a value in [0, 2], then use
                            // the in-curve on the first half and the out-curve on the second. At
                            // Pos 0.25, Pos becomes 0.5 and the result is .5 * 0.5 * 0.5 = 0.125.
                            FunctionBody = "if ((Pos /= .5) < 1) return .5 * Pos * Pos;return -.5 * ((--Pos) * (Pos - 2) - 1);";
                            break;
                        case EasingTypes.CubicEaseIn:
                            FunctionBody = "return Pos * Pos * Pos;";
                            break;
                        case EasingTypes.CubicEaseOut:
                            FunctionBody = "return ((Pos = Pos - 1) * Pos * Pos + 1);";
                            break;
                        case EasingTypes.CubicEaseInOut:
                            FunctionBody = "if ((Pos /= .5) < 1) { return .5 * Pos * Pos * Pos; }return .5 * ((Pos -= 2) * Pos * Pos + 2);";
                            break;
                        case EasingTypes.QuarticEaseIn:
                            FunctionBody = "return (Pos /= 1) * Pos * Pos * Pos;";
                            break;
                        case EasingTypes.QuarticEaseOut:
                            FunctionBody = "return -((Pos = Pos - 1) * Pos * Pos * Pos - 1);";
                            break;
                        case EasingTypes.QuarticEaseInOut:
                            FunctionBody = "if ((Pos /= .5) < 1) { return .5 * Pos * Pos * Pos * Pos; }return -.5 * ((Pos -= 2) * Pos * Pos * Pos - 2);";
                            break;
                        case EasingTypes.QuinticEaseIn:
                            FunctionBody = "return Pos * Pos * Pos * Pos * Pos;";
                            break;
                        case EasingTypes.QuinticEaseOut:
                            FunctionBody = "return ((Pos = Pos - 1) * Pos * Pos * Pos * Pos + 1);";
                            break;
                        case EasingTypes.QuinticEaseInOut:
                            FunctionBody = "if ((Pos /= .5) < 1) { return .5 * Pos * Pos * Pos * Pos * Pos; }return .5 * ((Pos -= 2) * Pos * Pos * Pos * Pos + 2);";
                            break;
                        case EasingTypes.SineEaseIn:
                            FunctionBody = "return -Math.cos(Pos * (Math.PI / 2)) + 1;";
                            break;
                        case EasingTypes.SineEaseOut:
                            FunctionBody = "return Math.sin(Pos * (Math.PI / 2));";
                            break;
                        case EasingTypes.SineEaseInOut:
                            FunctionBody = "return -.5 * (Math.cos(Math.PI * Pos) - 1);";
                            break;
                        case EasingTypes.ExponentialEaseIn:
                            // The ends are special-cased because the power term never reaches them
                            // exactly: at Pos 0 the general formula gives 2 to the power -10,
                            // about 0.001, not 0.
                            FunctionBody = "if (Pos == 0) { return 0; } else { return 1 * Math.pow(2, 10 * (Pos / 1 - 1)); }";
                            break;
                        case EasingTypes.ExponentialEaseOut:
                            FunctionBody = "if (Pos == 1) { return 1; } else { return 1 * (-Math.pow(2, -10 * Pos / 1) + 1); }";
                            break;
                        case EasingTypes.ExponentialEaseInOut:
                            FunctionBody = "if (Pos == 0) { return 0; }"
                                + "if (Pos == 1) { return 1; };"
                                + "if ((Pos /= .5) < 1) { return .5 * Math.pow(2, 10 * (Pos - 1)); }"
                                + "return .5 * (-Math.pow(2, -10 * --Pos) + 2);";
                            break;
                        case EasingTypes.CircularEaseIn:
                            FunctionBody = "return -(Math.sqrt(1 - Pos * Pos) - 1);";
                            break;
                        case EasingTypes.CircularEaseOut:
                            FunctionBody = "return Math.sqrt(1 - (Pos = Pos - 1) * Pos);";
                            break;
                        case EasingTypes.CircularEaseInOut:
                            FunctionBody = "if ((Pos /= .5) < 1) return -.5 * (Math.sqrt(1 - Pos * Pos) - 1);" +
                                "return .5 * (Math.sqrt(1 - (Pos -= 2) * Pos) + 1);";
                            break;
                        case EasingTypes.ElasticEaseIn:
                            // With p = .3, s = p / (2 * PI) * asin(1) = p / 4 = 0.075, the phase
                            // shift applied to the sine; Pos 0 and 1 are returned directly.
                            FunctionBody = "if (Pos == 0) { return 0; }" +
                                "if (Pos == 1) { return 1; }" +
                                "var p = .3;" +
                                "var s = p / (2 * Math.PI) * Math.asin(1);" +
                                "return -(1 * Math.pow(2, 10 * (Pos -= 1)) * Math.sin((Pos * 1 - s) * (2 * Math.PI) / p));";
                            break;
                        case EasingTypes.ElasticEaseOut:
                            FunctionBody = "if (Pos == 0) { return 0; }" +
                                "if (Pos == 1) { return 1; }" +
                                "var p = .3;" +
                                "var s = p / (2 * Math.PI) * Math.asin(1);" +
                                "return 1 * Math.pow(2, -10 * Pos) * Math.sin((Pos * 1 - s) * (2 * Math.PI) / p) + 1;";
                            break;
                        // Pos is doubled first, so the second test checks for the end at input 1;
                        // the period grows to .45.
                        case EasingTypes.ElasticEaseInOut:
                            FunctionBody = "if (Pos == 0) { return 0; }" +
                                "if ((Pos /= .5) == 2) { return 1; }" +
                                "var p = (.3 * 1.5);" +
                                "var s = p / (2 * Math.PI) * Math.asin(1);" +
                                "if (Pos < 1) { return -.5 * (Math.pow(2, 10 * (Pos -= 1)) * Math.sin((Pos * 1 - s) * (2 * Math.PI) / p)); }" +
                                "return Math.pow(2, -10 * (Pos -= 1)) * Math.sin((Pos * 1 - s) * (2 * Math.PI) / p) * .5 + 1;";
                            break;
                        case EasingTypes.BackEaseIn:
                            // s = 1.70158 sets how far the curve overshoots; the InOut form
                            // multiplies it by 1.525 before use.
                            FunctionBody = "var s = 1.70158;return (Pos) * Pos * ((s + 1) * Pos - s);";
                            break;
                        case EasingTypes.BackEaseOut:
                            FunctionBody = "var s = 1.70158;return ((Pos = Pos - 1) * Pos * ((s + 1) * Pos + s) + 1);";
                            break;
                        case EasingTypes.BackEaseInOut:
                            FunctionBody = "var s = 1.70158;" +
                                "if ((Pos /= .5) < 1) return .5 * (Pos * Pos * (((s *= (1.525)) + 1) * Pos - s));" +
                                "return .5 * ((Pos -= 2) * Pos * (((s *= (1.525)) + 1) * Pos + s) + 2);";
                            break;
                        // Bounce bodies call shared helper functions and set HasBounce, so those
                        // helpers are written once after the loop.
                        case EasingTypes.BounceEaseIn:
                            FunctionBody = "return " + GetFunctionName("InBounceF") + "(Pos);";
                            HasBounce = true;
                            break;
                        case EasingTypes.BounceEaseOut:
                            FunctionBody = "return " + GetFunctionName("OutBounceF") + "(Pos);";
                            HasBounce = true;
                            break;
                        case EasingTypes.BounceEaseInOut:
                            // The first half runs the in-bounce and the second half the
                            // out-bounce, each scaled to half height. At Pos .5 the second branch
                            // gives OutBounce(0) * .5 + .5 = .5.
                            FunctionBody = "if (Pos < .5) { return "
                                + GetFunctionName("InBounceF") + "(Pos * 2) * .5; }"
                                + "return " + GetFunctionName("OutBounceF") + "(Pos * 2 - 1) * .5 + 1 * .5;";
                            HasBounce = true;
                            break;
                    }
                    // Each function is named through GetFunctionName from the enum member's name
                    // and takes the single parameter Pos.
                    Code.Append("B+=\"function "
                        + GetFunctionName(UsedEasing.Key.ToString()) + "(Pos){" + FunctionBody + "}" + HED.ER + "\";" + HED.E);
                }
            }
            // The helpers are emitted once, however many bounce easings use them. They come after
            // the functions that call them, which works because the calls only happen when those
            // functions run.
            if (HasBounce)
            {
                // InBounce is OutBounce mirrored: 1 - OutBounce(1 - Pos).
                Code.Append("B+=\"function " + GetFunctionName("InBounceF") + "(Pos){return 1 - " + GetFunctionName("OutBounceF") + "(1 - Pos);}" + HED.ER + "\";" + HED.E);
                // OutBounce is four parabolas joined at 1/2.75, 2/2.75 and 2.5/2.75, each scaled
                // by 7.5625, which is 2.75 squared. The first reaches 1 at Pos 1/2.75, and at Pos
                // 1 the last gives 7.5625 * (0.125 / 2.75) squared = 0.015625, plus .984375 = 1.
                Code.Append("B+=\"function " + GetFunctionName("OutBounceF") + "(Pos){"
                    + "if ((Pos /= 1) < (1 / 2.75)){"
                    + "return (7.5625 * Pos * Pos);"
                    + "}else if (Pos < (2 / 2.75)){"
                    + "return (7.5625 * (Pos -= (1.5 / 2.75)) * Pos + .75);"
                    + "}else if (Pos < (2.5 / 2.75)){"
                    + "return (7.5625 * (Pos -= (2.25 / 2.75)) * Pos + .9375);"
                    + "}else{"
                        + "return (7.5625 * (Pos -= (2.625 / 2.75)) * Pos + .984375);"
                    + "}"
                    + "}" + HED.ER + "\";" + HED.E);
            }
            return Code.ToString();
        }

        /// <summary>
        /// Calculates the result of an InBounce easing with 1-based values.
        /// </summary>
        /// <param name="Pos">The Pos [0.0, 1.0].</param>
        private static double EaseInBounce(double Pos)
        {
            // Computes the same mirror as the emitted InBounce helper: at Pos 0 it returns 1 -
            // EaseOutBounce(1) = 0.
            return (1.0 - EaseOutBounce(1.0 - Pos));
        }

        /// <summary>
        /// Calculates the result of an OutBounce easing with 1-based values.
        /// </summary>
        /// <param name="Pos">The Pos [0.0, 1.0].</param>
        private static double EaseOutBounce(double Pos)
        {
            // Same curve, breakpoints and constants as the emitted OutBounce helper; dividing Pos
            // by 1 leaves it unchanged. For Pos 0.5 the second branch applies: 7.5625 * (0.5 -
            // 1.5/2.75) squared = 0.015625, plus 0.75 gives 0.765625.
            if ((Pos /= 1) < (1.0 / 2.75))
            {
                return (7.5625 * Pos * Pos);
            }
            else if (Pos < (2.0 / 2.75))
            {
                return (7.5625 * (Pos -= (1.5 / 2.75)) * Pos + 0.75);
            }
            else if (Pos < (2.5 / 2.75))
            {
                return (7.5625 * (Pos -= (2.25 / 2.75)) * Pos + 0.9375);
            }
            else
            {
                return (7.5625 * (Pos -= (2.625 / 2.75)) * Pos + 0.984375);
            }
        }

        /// <summary>
        /// Adds the EasingTypes of an element to the Easings list.
        /// </summary>
        /// <param name="SceneHolder">The SceneHolder.</param>
        /// <param name="Easings">The Easings list.</param>
        private static void AddEasing(ISceneHolder SceneHolder, Dictionary<EasingTypes, bool> Easings)
        {
            Sprite SpriteItem;
            Scene MyScene;
            ILibraryItem MyItem;
            ImageViewer MyViewer;
            // Works on any ISceneHolder, so the same walk serves the movie and, through recursion,
            // each timeline's data. Results go into Easings, which is used as a set.
            for (int SceneI = 0; SceneI < SceneHolder.SceneCount; SceneI++)
            {
                MyScene = SceneHolder[SceneI];
                // Layers and sprites are walked from last to first; this does not change which
                // types are collected.
                for (int LayerI = MyScene.LayerCount - 1; LayerI >= 0; LayerI--)
                {
                    for (int SpriteInstanceI = MyScene[LayerI].Count - 1; SpriteInstanceI >= 0; SpriteInstanceI--)
                    {
                        SpriteItem = MyScene[LayerI][SpriteInstanceI];
                        MyItem = SceneHolder.Library[SpriteItem.ItemName];
                        // An image viewer adds its own easing type, but only when the sprite has
                        // at least one frame.
                        if (MyItem != null
                            && MyItem.Type == LibraryItemTypes.ImageViewer
                            && SpriteItem.Count > 0)
                        {
                            MyViewer = (ImageViewer)MyItem;
                            // image viewers check later
                            if (!Easings.ContainsKey(MyViewer.EasingType))
                            {
                                Easings.Add(MyViewer.EasingType, true);
                            }
                        }
                        for (int ID = 0; ID < SpriteItem.Count; ID++)
                        {
                            // A frame contributes its easing only when it is visible, is a
                            // transition, is not a sound and follows the timeline.
                            if (SpriteItem[ID].Visible
                                && SpriteItem[ID].Transition
                                && !SpriteItem[ID].IsSound
                                && SpriteItem[ID].UseTimeline
                                && !Easings.ContainsKey(SpriteItem[ID].EasingType))
                            {
                                Easings.Add(SpriteItem[ID].EasingType, true);
                            }
                            // For a Timeline item, each visible frame recurses into the timeline's
                            // own scenes; repeat visits add nothing, because every add is guarded
                            // by ContainsKey.
                            if (SpriteItem[ID].Visible
                                && MyItem != null
                                && MyItem.Type == LibraryItemTypes.Timeline)
                            {
                                AddEasing(((Timeline)MyItem).TimelineData, Easings);
                            }
                        }
                    }
                }
            }
        }
        #endregion AddEasingScripts
    }
}
