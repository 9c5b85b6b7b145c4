/*
 * Builds the text of an outer browser script that adds the source of each helper a project script
 * asks for to a variable B. Helpers are chosen by the lowercase keys of ScriptsUsed, and each key
 * adds one B+="..." statement. Some parts are raw outer-script branches, such as
 * if(HasVideo){...}else{...}, the audio test chain and the placeholder test, so the browser picks
 * a variant at run time. Helpers that find items by script id raise local flags. After the main
 * loop those flags pull in shared support code: the ScriptId_ table with FindScriptId, the XML
 * request queue, BoolToInt and the placeholder clearer. Sound helpers also need HED.SoundsUsed,
 * and the audio functions are appended last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        /// <summary>
        /// Returns the outer-script text for every helper named in ScriptsUsed; only the keys are
        /// read, never the bool values. Keys are compared exactly and case-sensitively against
        /// lowercase names, so an unknown or differently cased key emits nothing. As side effects
        /// it sets the class flags HasCustomStyles, HasToggle and HasScenes, so anything reading
        /// those flags sees them only after this call.
        /// </summary>
        private static string AddScripts(
            Dictionary<string, bool> ScriptsUsed,
            Movie NewMovie,
            HTMLExporterDetails HED)
        {
            // Everything appended ends up in one returned string, with helpers in the order the
            // dictionary enumerates its keys.
            HCStringBuilder Code = new HCStringBuilder();
            // An empty ScriptsUsed skips all helpers and support code, but the audio functions at
            // the end are still appended when sounds are used.
            if (ScriptsUsed.Count > 0)
            {
                // NeedsScriptIds records that an emitted helper calls FindScriptId, so the ScriptId_ table and
                // FindScriptId must be written. NeedsClearPlaceHolders asks for the placeholder clearer, NeedsXML for the
                // XML request code and NeedsBoolToInt for BoolToInt. They are read only after the loop, so
                // support code always follows the helpers that need it.
                bool NeedsScriptIds = false, NeedsClearPlaceHolders = false, NeedsXML = false, NeedsBoolToInt = false;
                // Dictionary keys are unique, so this loop defines each helper at most once.
                foreach (var UsedScript in ScriptsUsed)
                {
                    // Each case appends one helper as B+="...";, with its inner quotes escaped so
                    // they survive inside the outer string literal. HED.ER is placed inside the
                    // literal and HED.E after the statement.
                    switch (UsedScript.Key)
                    {
                        // Per-item timeline helpers turn the script id into an element id and then
                        // read the state object at window[Id+"Details"]. For a sprite whose script
                        // id "Ball" maps to "C1L0S3", that object is window["C1L0S3Details"].
                        case "timelineplay":
                            // TimelinePlay clears both InClip and InLoop before it sets Playing,
                            // so the flags left by an earlier clip or loop call are reset and Time
                            // is kept where it is.
                            Code.Append("B+=\"function TimelinePlay(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=false;Details.InLoop=false;Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            // Every case that calls FindScriptId sets NeedsScriptIds; leaving it out would emit
                            // a helper that calls an undefined function.
                            NeedsScriptIds = true;
                            break;
                        case "timelinestop":
                            // Like TimelinePlay but sets Playing to false; unlike TimelinePause it
                            // also clears the clip and loop flags.
                            Code.Append("B+=\"function TimelineStop(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=false;Details.InLoop=false;Details.Playing=false;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelineresume":
                            // TimelineResume changes only Playing, so InClip, InLoop, StartTime
                            // and EndTime keep the values a paused clip or loop had.
                            Code.Append("B+=\"function TimelineResume(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinepause":
                            // TimelinePause clears only Playing and leaves the clip and loop
                            // settings for a later TimelineResume.
                            Code.Append("B+=\"function TimelinePause(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Playing=false;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinegotoandplay":
                            // Jumps to NewTime in plain playback mode. NewTime is stored as given
                            // and not truncated, unlike in TimelineSetFrame.
                            Code.Append("B+=\"function TimelineGotoAndPlay(ScriptId,NewTime){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=false;Details.InLoop=false;Details.Time=NewTime;Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinegotoandstop":
                            // Same jump as TimelineGotoAndPlay, ending with Playing false, so the
                            // item rests on NewTime.
                            Code.Append("B+=\"function TimelineGotoAndStop(ScriptId,NewTime){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=false;Details.InLoop=false;Details.Time=NewTime;Details.Playing=false;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelineplayclip":
                            // TimelinePlayClip starts at NewStart, stores NewEnd as EndTime and
                            // sets InClip. StartTime is not touched, unlike in the loop variants.
                            Code.Append("B+=\"function TimelinePlayClip(ScriptId,NewStart,NewEnd){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=true;Details.InLoop=false;Details.Time=NewStart;Details.EndTime=NewEnd;Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelineplayloop":
                            // Both Time and StartTime take NewStart, so the loop begins at its own
                            // start. TimelinePlayLoop(id,5,20) gives Time 5, StartTime 5 and
                            // EndTime 20.
                            Code.Append("B+=\"function TimelinePlayLoop(ScriptId,NewStart,NewEnd){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=false;Details.InLoop=true;Details.Time=NewStart;Details.StartTime=NewStart;Details.EndTime=NewEnd;Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelineplaythenloop":
                            // Play-then-loop keeps the two starts apart:
                            // TimelinePlayThenLoop(id,1,10,20) gives Time 1, StartTime 10 and
                            // EndTime 20, with InLoop set.
                            Code.Append("B+=\"function TimelinePlayThenLoop(ScriptId,NewStart,NewStartLoop,NewEnd){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.InClip=false;Details.InLoop=true;Details.Time=NewStart;Details.StartTime=NewStartLoop;Details.EndTime=NewEnd;Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinegettime":
                            // Returns Time exactly, which may be fractional; TimelineGetFrame
                            // below gives the truncated form.
                            Code.Append("B+=\"function TimelineGetTime(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Time;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinesettime":
                            // Stores Frame unchanged, so a fractional time set here is reported as
                            // is by TimelineGetTime.
                            Code.Append("B+=\"function TimelineSetTime(ScriptId,Frame){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Time=Frame;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinegetframe":
                            // parseInt truncates toward zero, so a Time of 12.6 is reported as
                            // frame 12.
                            Code.Append("B+=\"function TimelineGetFrame(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return parseInt(Details.Time);}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinesetframe":
                            // TimelineSetFrame stores parseInt(Frame), so "7.9" becomes 7 and a
                            // non-numeric argument becomes NaN.
                            Code.Append("B+=\"function TimelineSetFrame(ScriptId,Frame){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Time=parseInt(Frame);}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinegetspeed":
                            Code.Append("B+=\"function TimelineGetSpeed(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Speed;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "timelinesetspeed":
                            // Speed is stored without any check; zero or negative values go
                            // straight into the item's Details.
                            Code.Append("B+=\"function TimelineSetSpeed(ScriptId,Speed){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Speed=Speed;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "play":
                            // The main-timeline helpers write the renamed global playback
                            // variables returned by GetVariableName rather than a Details object.
                            // They need no script-id lookup and leave NeedsScriptIds unchanged.
                            Code.Append("B+=\"function Play(){" + GetVariableName("InClip") + "=false;" + GetVariableName("InLoop") + "=false;" + GetVariableName("Playing") + "=true;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "stop":
                            Code.Append("B+=\"function Stop(){" + GetVariableName("InClip") + "=false;" + GetVariableName("InLoop") + "=false;" + GetVariableName("Playing") + "=false;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "resume":
                            // Resume sets only the Playing variable, so clip and loop state set
                            // before a Pause still apply.
                            Code.Append("B+=\"function Resume(){" + GetVariableName("Playing") + "=true;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "pause":
                            Code.Append("B+=\"function Pause(){" + GetVariableName("Playing") + "=false;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotoandplay":
                            // GotoAndPlay clears the clip and loop flags before the jump, the same
                            // as its per-item counterpart.
                            Code.Append("B+=\"function GotoAndPlay(NewTime){" + GetVariableName("InClip") + "=false;" + GetVariableName("InLoop") + "=false;" + GetVariableName("Time") + "=NewTime;" + GetVariableName("Playing") + "=true;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotoandstop":
                            Code.Append("B+=\"function GotoAndStop(NewTime){" + GetVariableName("InClip") + "=false;" + GetVariableName("InLoop") + "=false;" + GetVariableName("Time") + "=NewTime;" + GetVariableName("Playing") + "=false;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "playclip":
                            // PlayClip(3,12) sets Time to 3, EndTime to 12 and InClip to true;
                            // StartTime keeps its previous value.
                            Code.Append("B+=\"function PlayClip(NewStart,NewEnd){" + GetVariableName("InClip") + "=true;" + GetVariableName("InLoop") + "=false;" + GetVariableName("Time") + "=NewStart;" + GetVariableName("EndTime") + "=NewEnd;" + GetVariableName("Playing") + "=true;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "playloop":
                            Code.Append("B+=\"function PlayLoop(NewStart,NewEnd){" + GetVariableName("InClip") + "=false;" + GetVariableName("InLoop") + "=true;" + GetVariableName("Time") + "=NewStart;" + GetVariableName("StartTime") + "=NewStart;" + GetVariableName("EndTime") + "=NewEnd;" + GetVariableName("Playing") + "=true;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "playthenloop":
                            // PlayThenLoop(0,24,48) starts at frame 0 with StartTime 24 and
                            // EndTime 48.
                            Code.Append("B+=\"function PlayThenLoop(NewStart,NewStartLoop,NewEnd){" + GetVariableName("InClip") + "=false;" + GetVariableName("InLoop") + "=true;" + GetVariableName("Time") + "=NewStart;" + GetVariableName("StartTime") + "=NewStartLoop;" + GetVariableName("EndTime") + "=NewEnd;" + GetVariableName("Playing") + "=true;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "debug":
                            // Debug is always defined when it is asked for, so calls in project
                            // scripts never hit an undefined name. Whether it logs depends on
                            // ShowErrors at export time.
                            if (HED.ShowErrors)
                            {
                                // The check for window.console.log keeps Debug from throwing in
                                // browsers that have no console.
                                Code.Append("B+=\"function Debug(M){if (window.console && window.console.log){window.console.log(M);}}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                // With ShowErrors off, Debug is an empty function, so debug calls
                                // cost nothing and print nothing.
                                Code.Append("B+=\"function Debug(M){}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "geturl":
                            // GetUrl navigates the parent window, so a page shown in a frame
                            // replaces its host page. GetTopUrl below uses top, and GetNewUrl
                            // opens a separate window.
                            Code.Append("B+=\"function GetUrl(NewUrl){parent.location=NewUrl;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getquerystring":
                            // GetQueryString builds a case-insensitive regular expression from the
                            // escaped name, with dots, plus signs and asterisks escaped again, and
                            // replaces the whole query string with the captured value. The outer
                            // group is optional, so the pattern always matches; a missing name, or
                            // one with no "=", yields an empty string. For "?a=1&b=x%20y",
                            // GetQueryString("b") returns "x y" after unescape.
                            Code.Append("B+=\"function GetQueryString(Name){var U=document.location;return unescape(U.search.replace(new RegExp(\\\"^(?:.*[&\\\\\\\\?]\\\" + escape(Name).replace(/[\\\\.\\\\+\\\\*]/g, \\\"\\\\\\\\$&\\\") + \\\"(?:\\\\\\\\=([^&]*))?)?.*$\\\", \\\"i\\\"), \\\"$1\\\"));}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getemail":
                            // GetEMail sets the parent location to a mailto: address, which hands
                            // it to the browser's mail handler.
                            Code.Append("B+=\"function GetEMail(NewEMail){parent.location='mailto:'+NewEMail;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gettopurl":
                            // top.location leaves every frame level at once, whatever depth the
                            // movie is shown at.
                            Code.Append("B+=\"function GetTopUrl(NewUrl){top.location=NewUrl;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getnewurl":
                            // window.open gets no name or features here, so each call asks for a
                            // new window.
                            Code.Append("B+=\"function GetNewUrl(NewUrl){window.open(NewUrl);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getframeurl":
                            // GetFrameUrl looks the frame up by FrameId in top.frames and does
                            // nothing when no frame has that id.
                            Code.Append("B+=\"function GetFrameUrl(NewUrl,FrameId){var F=top.frames[FrameId];if(F!=undefined){F.location=NewUrl;}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "openyoutube":
                            // OpenYouTube builds an embed URL whose loop, autoplay and controls
                            // values are 0 or 1 through BoolToInt, and repeats VideoId as
                            // playlist. It sets both title and src of the element found by script
                            // id. NeedsBoolToInt brings in BoolToInt, and NeedsScriptIds brings in the lookup table.
                            Code.Append("B+=\"function OpenYouTube(ScriptId,VideoId,Loop,AutoPlay,ShowControls){var NewSrc=\\\"http://www.youtube.com/embed/\\\"+VideoId+\\\"?version=3&iv_load_policy=3&rel=0&showinfo=0&showsearch=0&modestbranding=1&loop=\\\"+" + GetFunctionName("BoolToInt") + "(Loop)+\\\"&playlist=\\\"+VideoId+\\\"&autoplay=\\\"+" + GetFunctionName("BoolToInt") + "(AutoPlay)+\\\"&controls=\\\"+" + GetFunctionName("BoolToInt") + "(ShowControls);var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.title=NewSrc;Details.src=NewSrc;}" + HED.ER + "\";" + HED.E);
                            NeedsBoolToInt = true;
                            NeedsScriptIds = true;
                            break;
                        case "closeyoutube":
                            // Pointing title and src at about:blank unloads whatever the frame was
                            // showing.
                            Code.Append("B+=\"function CloseYouTube(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.title=\\\"about:blank\\\";Details.src=\\\"about:blank\\\";}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "openvimeo":
                            // Follows the OpenYouTube pattern with the Vimeo player URL; it passes
                            // only loop and autoplay and takes no controls argument.
                            Code.Append("B+=\"function OpenVimeo(ScriptId,VideoId,Loop,AutoPlay){var NewSrc=\\\"http://player.vimeo.com/video/\\\"+VideoId+\\\"?title=0&byline=0&portrait=0&loop=\\\"+" + GetFunctionName("BoolToInt") + "(Loop)+\\\"&autoplay=\\\"+" + GetFunctionName("BoolToInt") + "(AutoPlay);var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.title=NewSrc;Details.src=NewSrc;}" + HED.ER + "\";" + HED.E);
                            NeedsBoolToInt = true;
                            NeedsScriptIds = true;
                            break;
                        case "closevimeo":
                            // Same unloading step as CloseYouTube, applied to the element found by
                            // script id.
                            Code.Append("B+=\"function CloseVimeo(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.title=\\\"about:blank\\\";Details.src=\\\"about:blank\\\";}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagegridscrollby":
                            // ImageGridScrollBy moves the grid's first child by (-X,-Y) from its
                            // current offset and then clamps it. The offset never goes above 0, is
                            // reset to 0 when the content fits, and never goes below
                            // InnerWidth-MaxWidth. With InnerWidth 200, MaxWidth 500, offsetLeft
                            // -100 and X 250, NewX is -350 and is clamped to -300.
                            Code.Append("B+=\"function ImageGridScrollBy(ScriptId,X,Y){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];var Div=" + GetFunctionName("GetElement") + "(Id);var NewX=Div.firstChild.offsetLeft-X;var NewY=Div.firstChild.offsetTop-Y;if(Details.InnerWidth>Details.MaxWidth||NewX>0){NewX=0;}if(Details.InnerHeight>Details.MaxHeight||NewY>0){NewY=0;}if(Details.MaxWidth>Details.InnerWidth&&NewX<Details.InnerWidth-Details.MaxWidth){NewX=Details.InnerWidth-Details.MaxWidth;}if(Details.MaxHeight>Details.InnerHeight&&NewY<Details.InnerHeight-Details.MaxHeight){NewY=Details.InnerHeight-Details.MaxHeight;}Div.firstChild.style.left=NewX+'px';Div.firstChild.style.top=NewY+'px';}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "openimageviewerindex":
                            // Project scripts number images from 1, so Index-- turns the argument
                            // into the 0-based slot; OpenImageViewerIndex(id,3) targets slot 2.
                            // The call is ignored when the slot is out of range or already shown.
                            // IVSetImg gets false as its last argument.
                            Code.Append("B+=\"function OpenImageViewerIndex(ScriptId,Index){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Index--;if(Index>-1&&Index<Details.Imgs.length&&Index!=Details.Img){" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "openimageviewerimage":
                            // Finds the name in ImgNames and opens the first match. A missing
                            // name, or the image already on show, does nothing.
                            Code.Append("B+=\"function OpenImageViewerImage(ScriptId,Image){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];var Index=-1;for(var i=0;i<Details.ImgNames.length;i++){if(Details.ImgNames[i]==Image){Index=i;break;}}if(Index>-1&&Index!=Details.Img){" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewersetindex":
                            // ImageViewerSetIndex has the same body as OpenImageViewerIndex; the
                            // two keys emit separately named functions.
                            Code.Append("B+=\"function ImageViewerSetIndex(ScriptId,Index){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Index--;if(Index>-1&&Index<Details.Imgs.length&&Index!=Details.Img){" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewersetimage":
                            // Same name lookup as OpenImageViewerImage under the setter's name.
                            Code.Append("B+=\"function ImageViewerSetImage(ScriptId,Image){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];var Index=-1;for(var i=0;i<Details.ImgNames.length;i++){if(Details.ImgNames[i]==Image){Index=i;break;}}if(Index>-1&&Index!=Details.Img){" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewergetindex":
                            // Returns Img+1 to match the 1-based numbering of the setters, so an
                            // Img of -1 is reported as 0.
                            Code.Append("B+=\"function ImageViewerGetIndex(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Img+1;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewergetimage":
                            // An empty viewer returns the number 0 rather than a name, so callers
                            // cannot tell it from a name that is 0.
                            Code.Append("B+=\"function ImageViewerGetImage(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.Imgs.length==0){return 0;}else{return Details.ImgNames[Details.Img];}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagevieweraddurl":
                            // Adding by URL pushes onto the three parallel arrays Imgs, ImgNames
                            // and ImgUrls at the same index, and ImgUrls true marks the entry as
                            // added this way. A viewer still in state 'Loading' is moved to
                            // 'Waiting'.
                            Code.Append("B+=\"function ImageViewerAddUrl(ScriptId,Name,Url){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.State=='Loading'){Details.State='Waiting';}Details.Imgs.push(Url);Details.ImgNames.push(Name);Details.ImgUrls.push(true);}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequenceaddurl":
                            // Image sequences use the same Details layout as viewers, so this body
                            // matches ImageViewerAddUrl.
                            Code.Append("B+=\"function ImageSequenceAddUrl(ScriptId,Name,Url){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.State=='Loading'){Details.State='Waiting';}Details.Imgs.push(Url);Details.ImgNames.push(Name);Details.ImgUrls.push(true);}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewerremoveurl":
                            // Removal takes the first entry with that name whose ImgUrls flag is
                            // true. Images not added by URL are never removed, and only one of
                            // several equal names goes per call. When the list becomes empty, the
                            // first element inside the item's first child and inside its last
                            // child is hidden with the Hidden variable.
                            Code.Append("B+=\"function ImageViewerRemoveUrl(ScriptId,Name){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];for(var i=0;i<Details.ImgNames.length;i++){if(Details.ImgNames[i]==Name&&Details.ImgUrls[i]){Details.Imgs.splice(i,1);Details.ImgNames.splice(i,1);Details.ImgUrls.splice(i,1);break;}}if(Details.Imgs.length==0){window[Id].firstChild.firstChild.style.display=" + GetVariableName("Hidden") + ";window[Id].lastChild.firstChild.style.display=" + GetVariableName("Hidden") + ";}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequenceremoveurl":
                            // Same removal rule as for viewers: first matching entry added by URL
                            // only, hiding the children once nothing is left.
                            Code.Append("B+=\"function ImageSequenceRemoveUrl(ScriptId,Name){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];for(var i=0;i<Details.ImgNames.length;i++){if(Details.ImgNames[i]==Name&&Details.ImgUrls[i]){Details.Imgs.splice(i,1);Details.ImgNames.splice(i,1);Details.ImgUrls.splice(i,1);break;}}if(Details.Imgs.length==0){window[Id].firstChild.firstChild.style.display=" + GetVariableName("Hidden") + ";window[Id].lastChild.firstChild.style.display=" + GetVariableName("Hidden") + ";}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewerplay":
                            // ImageViewerPlay sets Playing and, only while the state is 'Waiting',
                            // also overwrites StateTime.
                            Code.Append("B+=\"function ImageViewerPlay(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Playing=true;if(Details.State==\\\"Waiting\\\"){Details.StateTime=1000000;}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewerstop":
                            // Clears Playing only; the current image and state stay as they are.
                            Code.Append("B+=\"function ImageViewerStop(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Playing=false;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewernext":
                            // Manual stepping works only in the 'Waiting' state. Without Loop it
                            // stops at the last image; with Loop it wraps, so with 3 images and
                            // Img 2 the next is 0. Img is updated before IVSetImg is called.
                            Code.Append("B+=\"function ImageViewerNext(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img<Details.Imgs.length-1)){Details.Img++;if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewerprevious":
                            // Stepping back wraps from 0 to the last image when Loop is set. It
                            // sets MoveNext to false before IVSetImg, which ImageViewerNext does
                            // not do.
                            Code.Append("B+=\"function ImageViewerPrevious(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&(Details.Loop||Details.Img>0)){Details.Img--;if(Details.Img<0){Details.Img=Details.Imgs.length-1;}Details.MoveNext=false;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewerlast":
                            // Jumps to the last image, only in the 'Waiting' state and only when
                            // that image is not already current.
                            Code.Append("B+=\"function ImageViewerLast(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&Details.Img!=Details.Imgs.length-1){Details.Img=Details.Imgs.length-1;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imageviewerfirst":
                            // Jumps to image 0 under the same state rule, and also clears MoveNext
                            // as ImageViewerPrevious does.
                            Code.Append("B+=\"function ImageViewerFirst(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.State==\\\"Waiting\\\"&&Details.Img!=0){Details.Img=0;Details.MoveNext=false;" + GetFunctionName("IVSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img,false);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencegetindex":
                            // Sequence getters mirror the viewer ones: the index is 1-based, so
                            // Img 0 reports 1.
                            Code.Append("B+=\"function ImageSequenceGetIndex(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Img+1;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencegetspeed":
                            // Returns the stored Speed, the same field ImageSequenceSetSpeed
                            // writes.
                            Code.Append("B+=\"function ImageSequenceGetSpeed(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Speed;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencegetimage":
                            // Returns 0 for an empty sequence, as ImageViewerGetImage does.
                            Code.Append("B+=\"function ImageSequenceGetImage(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.Imgs.length==0){return 0;}else{return Details.ImgNames[Details.Img];}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "openimagesequenceindex":
                            // Sequence jumps use ISSetImg, which takes no fourth argument, with
                            // the same 1-based conversion and range check as the viewer.
                            Code.Append("B+=\"function OpenImageSequenceIndex(ScriptId,Index){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Index--;if(Index>-1&&Index<Details.Imgs.length&&Index!=Details.Img){" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "openimagesequenceimage":
                            // Opens the first image with that name; a missing name or the image
                            // already shown does nothing.
                            Code.Append("B+=\"function OpenImageSequenceImage(ScriptId,Image){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];var Index=-1;for(var i=0;i<Details.ImgNames.length;i++){if(Details.ImgNames[i]==Image){Index=i;break;}}if(Index>-1&&Index!=Details.Img){" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencesetindex":
                            Code.Append("B+=\"function ImageSequenceSetIndex(ScriptId,Index){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Index--;if(Index>-1&&Index<Details.Imgs.length&&Index!=Details.Img){" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencesetspeed":
                            // The speed is stored unchecked in Details.Speed.
                            Code.Append("B+=\"function ImageSequenceSetSpeed(ScriptId,Speed){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Speed=Speed;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencesetimage":
                            Code.Append("B+=\"function ImageSequenceSetImage(ScriptId,Image){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];var Index=-1;for(var i=0;i<Details.ImgNames.length;i++){if(Details.ImgNames[i]==Image){Index=i;break;}}if(Index>-1&&Index!=Details.Img){" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Index);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequenceplay":
                            // Sequence play and stop only flip Playing; unlike the viewer there is
                            // no State test.
                            Code.Append("B+=\"function ImageSequencePlay(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Playing=true;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencestop":
                            Code.Append("B+=\"function ImageSequenceStop(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];Details.Playing=false;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencenext":
                            // Sequence stepping has no 'Waiting' check and works in any state.
                            // Without Loop it stops at the end; with Loop, 5 images and Img 4, the
                            // next is 0.
                            Code.Append("B+=\"function ImageSequenceNext(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.Loop||Details.Img<Details.Imgs.length-1){Details.Img++;if(Details.Img>=Details.Imgs.length){Details.Img=0;}" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequenceprevious":
                            // Stepping back wraps to the last image only when Loop is set;
                            // otherwise it stops at 0.
                            Code.Append("B+=\"function ImageSequencePrevious(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.Loop||Details.Img>0){Details.Img--;if(Details.Img<0){Details.Img=Details.Imgs.length-1;}" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencelast":
                            // Moves to the last image unless it is already current.
                            Code.Append("B+=\"function ImageSequenceLast(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.Img!=Details.Imgs.length-1){Details.Img=Details.Imgs.length-1;" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "imagesequencefirst":
                            // Moves to image 0 unless it is already current.
                            Code.Append("B+=\"function ImageSequenceFirst(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];if(Details.Img!=0){Details.Img=0;" + GetFunctionName("ISSetImg") + "(Id," + GetFunctionName("GetElement") + "(Id),Details.Img);}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "openpage":
                            // OpenPage sets src and title of the element found by script id to the
                            // URL as given.
                            Code.Append("B+=\"function OpenPage(ScriptId,Url){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.src=Url;Details.title=Url;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "closepage":
                            // Same about:blank unloading as the video-site close helpers.
                            Code.Append("B+=\"function ClosePage(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.src=\\\"about:blank\\\";Details.title=\\\"about:blank\\\";}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "pageexecute":
                            // PageExecute evaluates Script in the embedded page's own window
                            // through contentWindow.eval, so names in Script resolve there.
                            // Browsers refuse this access when the page comes from another origin.
                            Code.Append("B+=\"function PageExecute(ScriptId,Script){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.contentWindow.eval(Script);}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "textboxset":
                            // TextBoxSet walks down through first children until it reaches a TD
                            // or DIV whose own first child is not a DIV, the innermost container.
                            // Newlines become <br /> and carriage returns are dropped, so "a\r\nb"
                            // is stored as "a<br />b". A null Text is assigned unchanged.
                            Code.Append("B+=\"function TextBoxSet(ScriptId,Text){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return;}while(Details!=null&&((Details.nodeName.toUpperCase()!='TD'&&Details.nodeName.toUpperCase()!='DIV')||(Details.firstChild!=null&&Details.firstChild.nodeName.toUpperCase()=='DIV'))){Details=Details.firstChild};if(Text!=null){Text=Text.toString().replace(/\\\\n/g,'<br />').replace(/\\\\r/g,'');}Details.innerHTML=Text;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "textboxget":
                            // TextBoxGet reverses the conversion, turning <br /> and <br> into
                            // \r\n, so "a<br />b" reads back as "a\r\nb". A missing element
                            // returns null.
                            Code.Append("B+=\"function TextBoxGet(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return null;}while(Details!=null&&((Details.nodeName.toUpperCase()!='TD'&&Details.nodeName.toUpperCase()!='DIV')||(Details.firstChild!=null&&Details.firstChild.nodeName.toUpperCase()=='DIV'))){Details=Details.firstChild};var Text=Details.innerHTML;if(Text!=null){Text=Text.replace(/<br \\\\/>/g,'\\\\r\\\\n').replace(/<br>/g,'\\\\r\\\\n');}return Text;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "textboxsetfontsize":
                            // The new size is stored only when the current stored FontSize is not
                            // 0, so an item whose stored size is 0 ignores every call. Nothing in
                            // this helper redraws the text.
                            Code.Append("B+=\"function TextBoxSetFontSize(ScriptId,FontSize){if(window[" + GetFunctionName("FindScriptId") + "(ScriptId)+\\\"FontSize\\\"]!=0){window[" + GetFunctionName("FindScriptId") + "(ScriptId)+\\\"FontSize\\\"]=FontSize;}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "textboxgetfontsize":
                            // Returns the stored size variable, which may be 0.
                            Code.Append("B+=\"function TextBoxGetFontSize(ScriptId){return window[" + GetFunctionName("FindScriptId") + "(ScriptId)+\\\"FontSize\\\"];}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "linkset":
                            // Links use the same descent as text boxes but stop at an A or DIV
                            // element, so the text lands inside the anchor.
                            Code.Append("B+=\"function LinkSet(ScriptId,Text){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return;}while(Details!=null&&((Details.nodeName.toUpperCase()!='A'&&Details.nodeName.toUpperCase()!='DIV')||(Details.firstChild!=null&&Details.firstChild.nodeName.toUpperCase()=='DIV'))){Details=Details.firstChild};if(Text!=null){Text=Text.toString().replace(/\\\\n/g,'<br />').replace(/\\\\r/g,'');}Details.innerHTML=Text;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "linkget":
                            // Reads link text back with the same <br> to \r\n conversion as
                            // TextBoxGet.
                            Code.Append("B+=\"function LinkGet(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return null;}while(Details!=null&&((Details.nodeName.toUpperCase()!='A'&&Details.nodeName.toUpperCase()!='DIV')||(Details.firstChild!=null&&Details.firstChild.nodeName.toUpperCase()=='DIV'))){Details=Details.firstChild};var Text=Details.innerHTML;if(Text!=null){Text=Text.replace(/<br \\\\/>/g,'\\\\r\\\\n').replace(/<br>/g,'\\\\r\\\\n');}return Text;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "linksetfontsize":
                            Code.Append("B+=\"function LinkSetFontSize(ScriptId,FontSize){if(window[" + GetFunctionName("FindScriptId") + "(ScriptId)+\\\"FontSize\\\"]!=0){window[" + GetFunctionName("FindScriptId") + "(ScriptId)+\\\"FontSize\\\"]=FontSize;}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "linkgetfontsize":
                            // Returns the size stored for the link, read the same way as for text
                            // boxes.
                            Code.Append("B+=\"function LinkGetFontSize(ScriptId){return window[" + GetFunctionName("FindScriptId") + "(ScriptId)+\\\"FontSize\\\"];}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "htmlset":
                            // HTMLSet assigns Text as raw markup, without the newline conversion
                            // that TextBoxSet applies.
                            Code.Append("B+=\"function HTMLSet(ScriptId,Text){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return;}Details.innerHTML=Text;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "htmlget":
                            // Returns the element's markup unchanged, or null when the element is
                            // missing.
                            Code.Append("B+=\"function HTMLGet(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return null;}return Details.innerHTML;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "htmlsetcolor":
                            // Besides the inline background color, the value is written into a
                            // cstyle attribute, and the shared HasCustomStyles flag is set.
                            Code.Append("B+=\"function HTMLSetColor(ScriptId,Color){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return;}Details.style.backgroundColor=Color;Details.setAttribute('cstyle','background-color:'+Color+';');}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            HasCustomStyles = true;
                            break;
                        case "htmlgetcolor":
                            // Reads the inline style only, so a color set by a style sheet reads
                            // as an empty string.
                            Code.Append("B+=\"function HTMLGetColor(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));if(Details==null){return null;}return Details.style.backgroundColor;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            HasCustomStyles = true;
                            break;
                        case "inputset":
                            // An element with a src is an image-based input, and its text is kept
                            // on a companion element with id Id+'Hidden'. That element's alt
                            // always takes Text, and its value is replaced early only while value
                            // still equals alt. Finally value is set on whichever element Details
                            // now refers to.
                            Code.Append("B+=\"function InputSet(ScriptId,Text){var DetailsId=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(DetailsId);if(Details.src){Details=" + GetFunctionName("GetElement") + "(DetailsId+'Hidden');if(Details!=null){if(Details.alt==Details.value){Details.value=Text;}Details.alt=Text;}};if(Details!=null){Details.value=Text;}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "inputget":
                            // With placeholder support, a value equal to alt counts as the
                            // placeholder and is reported as an empty string.
                            if (HasPlaceHolder)
                            {
                                Code.Append("B+=\"function InputGet(ScriptId){var DetailsId=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(DetailsId);if(Details.src){Details=" + GetFunctionName("GetElement") + "(DetailsId+'Hidden');return Details.alt;};if(Details.alt==Details.value){return '';}else{return Details.value;}}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                // Without placeholders the value is returned as is; image-based
                                // inputs still read from the Hidden element's alt.
                                Code.Append("B+=\"function InputGet(ScriptId){var DetailsId=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(DetailsId);if(Details.src){Details=" + GetFunctionName("GetElement") + "(DetailsId+'Hidden');return Details.alt;};return Details.value;}" + HED.ER + "\";" + HED.E);
                            }
                            NeedsScriptIds = true;
                            break;
                        case "inputgetchecked":
                            // Image-based checkboxes keep their state in window[Id+'Checked']
                            // instead of a checked property.
                            Code.Append("B+=\"function InputGetChecked(ScriptId){var DetailsId=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(DetailsId);if(Details.src){return window[DetailsId+'Checked'];};return Details.checked;}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "inputsetchecked":
                            // For image-based checkboxes the onmouseup handler fires only when the
                            // stored state differs from Checked, so setting the same value twice
                            // changes nothing. For native inputs onchange is called by hand,
                            // because assigning checked does not fire a change event.
                            Code.Append("B+=\"function InputSetChecked(ScriptId,Checked){var DetailsId=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(DetailsId);if(Details.src){if(window[DetailsId+'Checked']!=Checked){Details.onmouseup();}return;};Details.checked=Checked;Details.onchange();}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "inputfocus":
                            Code.Append("B+=\"function InputFocus(ScriptId){var Details=" + GetFunctionName("GetElement") + "(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.focus();}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "togglebuttonpress":
                            // A press is simulated only when the button is not already toggled. It
                            // uses the mouse handlers when onmousedown exists and the touch
                            // handlers otherwise.
                            Code.Append("B+=\"function ToggleButtonPress(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(Id);var Toggle=window[Id+\\\"Toggle\\\"];if(!Toggle){if(Details.onmousedown){Details.onmousedown();Details.onmouseup();}else{Details.ontouchstart();Details.ontouchend();}}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                        case "togglebuttonrelease":
                            // Releasing clears the Toggle flag first, then calls onmouseout with
                            // RunRelease set to true only for the duration of that call.
                            Code.Append("B+=\"function ToggleButtonRelease(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(Id);var Toggle=window[Id+\\\"Toggle\\\"];if(Toggle){window[Id+\\\"Toggle\\\"]=false;" + GetVariableName("RunRelease") + "=true;Details.onmouseout();" + GetVariableName("RunRelease") + "=false;}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            HasToggle = true;
                            break;
                        case "togglebuttontoggle":
                            // Combines the two: a toggled button is released and any other button
                            // is pressed.
                            Code.Append("B+=\"function ToggleButtonToggle(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(Id);var Toggle=window[Id+\\\"Toggle\\\"];if(Toggle){window[Id+\\\"Toggle\\\"]=false;" + GetVariableName("RunRelease") + "=true;Details.onmouseout();" + GetVariableName("RunRelease") + "=false;}else{if(Details.onmousedown){Details.onmousedown();Details.onmouseup();}else{Details.ontouchstart();Details.ontouchend();}}}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            HasToggle = true;
                            break;
                        case "togglebuttonpressed":
                            // Returns the stored toggle flag for the item.
                            Code.Append("B+=\"function ToggleButtonPressed(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=" + GetFunctionName("GetElement") + "(Id);return window[Id+\\\"Toggle\\\"];}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            HasToggle = true;
                            break;
                        case "scenegetlength":
                            // Scene helpers set HasScenes when they are emitted. They read
                            // CurrentSceneLength, Scene, SceneNames and Scenes through
                            // GetVariableName.
                            HasScenes = true;
                            Code.Append("B+=\"function SceneGetLength(){return " + GetVariableName("CurrentSceneLength") + ";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "scenegetindex":
                            HasScenes = true;
                            // Scene is 0-based in the script but reported 1-based, so the first
                            // scene is 1.
                            Code.Append("B+=\"function SceneGetIndex(){return " + GetVariableName("Scene") + "+1;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "scenegetname":
                            HasScenes = true;
                            // SceneNames is indexed by the 0-based Scene, so this returns the
                            // current scene's name.
                            Code.Append("B+=\"function SceneGetName(){return " + GetVariableName("SceneNames") + "[" + GetVariableName("Scene") + "];}" + HED.ER + "\";" + HED.E);
                            break;
                        case "scenenext":
                            HasScenes = true;
                            // SceneNext hands everything to NextScene, so wrapping past the last
                            // scene follows whatever NextScene does.
                            Code.Append("B+=\"function SceneNext(){" + GetFunctionName("NextScene") + "();}" + HED.ER + "\";" + HED.E);
                            break;
                        case "sceneprevious":
                            HasScenes = true;
                            // ScenePrevious wraps: from scene 0 it loads Scenes-1, the last scene.
                            // It always starts at time 0 and keeps the current Playing value.
                            Code.Append("B+=\"function ScenePrevious(){if(" + GetVariableName("Scene") + ">0){" + GetFunctionName("LoadScene") + "(" + GetVariableName("Scene") + "-1,0," + GetVariableName("Playing") + ");}else{" + GetFunctionName("LoadScene") + "(" + GetVariableName("Scenes") + "-1,0," + GetVariableName("Playing") + ");}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "scenelast":
                            HasScenes = true;
                            // The last scene is Scenes-1, loaded at time 0 with the current
                            // Playing value.
                            Code.Append("B+=\"function SceneLast(){" + GetFunctionName("LoadScene") + "(" + GetVariableName("Scenes") + "-1,0," + GetVariableName("Playing") + ");}" + HED.ER + "\";" + HED.E);
                            break;
                        case "scenefirst":
                            HasScenes = true;
                            // Loads scene 0 at time 0, keeping the current play state.
                            Code.Append("B+=\"function SceneFirst(){" + GetFunctionName("LoadScene") + "(0,0," + GetVariableName("Playing") + ");}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotosceneindex":
                            HasScenes = true;
                            // GotoSceneIndex(1) loads scene 0 at time 0 and keeps the current play
                            // state. No range check is made here.
                            Code.Append("B+=\"function GotoSceneIndex(Index){" + GetFunctionName("LoadScene") + "(Index-1,0," + GetVariableName("Playing") + ");}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotoscenename":
                            HasScenes = true;
                            // Every scene whose name matches is loaded in turn, because the loop
                            // does not stop at the first match; a name with no match loads
                            // nothing.
                            Code.Append("B+=\"function GotoSceneName(Name){for(var i=0;i<" + GetVariableName("SceneNames") + ".length;i++){if(" + GetVariableName("SceneNames") + "[i]==Name){" + GetFunctionName("LoadScene") + "(i,0," + GetVariableName("Playing") + ");}}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotosceneindexandplay":
                            HasScenes = true;
                            // The AndPlay and AndStop variants pass an explicit Start time and
                            // force playing to true or false.
                            Code.Append("B+=\"function GotoSceneIndexAndPlay(Index,Start){" + GetFunctionName("LoadScene") + "(Index-1,Start,true);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotoscenenameandplay":
                            HasScenes = true;
                            // Matches names like GotoSceneName but starts at Start and forces
                            // playing to true.
                            Code.Append("B+=\"function GotoSceneNameAndPlay(Name,Start){for(var i=0;i<" + GetVariableName("SceneNames") + ".length;i++){if(" + GetVariableName("SceneNames") + "[i]==Name){" + GetFunctionName("LoadScene") + "(i,Start,true);}}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotosceneindexandstop":
                            HasScenes = true;
                            // 1-based index, explicit start time, and playing forced to false.
                            Code.Append("B+=\"function GotoSceneIndexAndStop(Index,Start){" + GetFunctionName("LoadScene") + "(Index-1,Start,false);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "gotoscenenameandstop":
                            HasScenes = true;
                            Code.Append("B+=\"function GotoSceneNameAndStop(Name,Start){for(var i=0;i<" + GetVariableName("SceneNames") + ".length;i++){if(" + GetVariableName("SceneNames") + "[i]==Name){" + GetFunctionName("LoadScene") + "(i,Start,false);}}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "fullscreen":
                            // Fullscreen helpers are emitted only when Keyboard.F5 is true;
                            // otherwise the key is ignored and no function is defined.
                            if (Keyboard.F5)
                            {
                                // Uses the first vendor-specific request or cancel method that
                                // exists. If none exists, showing opens the page again in a new
                                // window named 'fs' sized to the screen, and hiding closes the top
                                // window.
                                Code.Append("B+=\"function Fullscreen(Show){var el=document.documentElement;var CM;if(Show){CM=el.requestFullScreen||el.webkitRequestFullScreen||el.mozRequestFullScreen||el.msRequestFullScreen||el.oRequestFullScreen;}else{el=document;CM=el.cancelFullScreen||el.webkitCancelFullScreen||el.mozCancelFullScreen||el.exitFullscreen||el.msExitFullscreen;}if(CM){CM.call(el);}else{if(Show){window.open(document.location,'fs','fullscreen=yes,left=0,top=0,width='+screen.width+',height='+screen.height);}else{window.top.close();}}}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "fullscreentoggle":
                            if (Keyboard.F5)
                            {
                                // FullscreenToggle chooses the direction itself. The page counts
                                // as fullscreen when a fullscreen element is reported, when
                                // PageWidth and PageHeight reach the screen size, or when the top
                                // window is the 'fs' window. With a 1920x1080 screen a 1920x1080
                                // page passes, since 1080>1079 and 1920>1919.
                                Code.Append("B+=\"function FullscreenToggle(){var el=document.documentElement;var Show=!((document.fullScreenElement&&document.fullScreenElement!==null)||(document.mozFullScreen||document.webkitIsFullScreen)||(" + GetVariableName("PageHeight") + ">screen.height-1&&" + GetVariableName("PageWidth") + ">screen.width-1)||window.top.name=='fs');var CM;if(Show){CM=el.requestFullScreen||el.webkitRequestFullScreen||el.mozRequestFullScreen||el.msRequestFullScreen||el.oRequestFullScreen;}else{el=document;CM=el.cancelFullScreen||el.webkitCancelFullScreen||el.mozCancelFullScreen||el.exitFullscreen||el.msExitFullscreen;}if(CM){CM.call(el);}else{if(Show){window.open(document.location,'fs', 'fullscreen=yes,left=0,top=0,width='+screen.width+',height='+screen.height)}else{window.top.close('fs');}}}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "gettime":
                            // GetTime and SetTime read and write the global Time directly, with no
                            // truncation.
                            Code.Append("B+=\"function GetTime(){return " + GetVariableName("Time") + ";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "settime":
                            Code.Append("B+=\"function SetTime(Frame){" + GetVariableName("Time") + "=Frame;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getframe":
                            // GetFrame and SetFrame truncate with parseInt, so a Time of 4.5
                            // reports frame 4.
                            Code.Append("B+=\"function GetFrame(){return parseInt(" + GetVariableName("Time") + ");}" + HED.ER + "\";" + HED.E);
                            break;
                        case "setframe":
                            Code.Append("B+=\"function SetFrame(Frame){" + GetVariableName("Time") + "=parseInt(Frame);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getsceneindex":
                            // GetSceneIndex gives the same value as SceneGetIndex, but this case
                            // does not set HasScenes.
                            Code.Append("B+=\"function GetSceneIndex(){return " + GetVariableName("Scene") + "+1;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getscenename":
                            // Same lookup as SceneGetName, without setting HasScenes.
                            Code.Append("B+=\"function GetSceneName(){return " + GetVariableName("SceneNames") + "[" + GetVariableName("Scene") + "];}" + HED.ER + "\";" + HED.E);
                            break;
                        case "submitgeturl":
                            // Form submission uses the form whose id is 'M' plus the scene index,
                            // for example 'M2' in scene 2. With placeholders, ClearPlaceHolders
                            // runs first so that inputs still showing their placeholder are
                            // emptied before sending, and NeedsClearPlaceHolders asks for that function.
                            NeedsClearPlaceHolders = HasPlaceHolder;
                            if (HasPlaceHolder)
                            {
                                Code.Append("B+=\"function SubmitGetUrl(NewUrl){" + GetVariableName("ClearPlaceHolders") + "();var F=document.getElementById('M'+" + GetVariableName("Scene") + ");F.method='get';F.action=NewUrl;F.submit();}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                // Without placeholders the form is submitted as is, with GET and
                                // the given action.
                                Code.Append("B+=\"function SubmitGetUrl(NewUrl){var F=document.getElementById('M'+" + GetVariableName("Scene") + ");F.method='get';F.action=NewUrl;F.submit();}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "submitposturl":
                            NeedsClearPlaceHolders = HasPlaceHolder;
                            if (HasPlaceHolder)
                            {
                                Code.Append("B+=\"function SubmitPostUrl(NewUrl){" + GetVariableName("ClearPlaceHolders") + "();var F=document.getElementById('M'+" + GetVariableName("Scene") + ");F.method='post';F.action=NewUrl;F.submit();}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                // Same as SubmitGetUrl but sets the method to 'post'.
                                Code.Append("B+=\"function SubmitPostUrl(NewUrl){var F=document.getElementById('M'+" + GetVariableName("Scene") + ");F.method='post';F.action=NewUrl;F.submit();}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "setcookie":
                            // SetCookie escapes the text and sets an expiry Days days from now in
                            // UTC form; Days 7 gives a date one week ahead.
                            Code.Append("B+=\"function SetCookie(Name,Text,Days){var E=new Date();E.setDate(E.getDate()+Days);var C=escape(Text) + ((E==null) ? \\\"\\\" : \\\"; expires=\\\"+E.toUTCString());document.cookie=Name+\\\"=\\\"+C;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getcookie":
                            // Splits document.cookie on ';', trims spaces around each name and
                            // compares it exactly. The value after the first '=' is unescaped, and
                            // no match returns null.
                            Code.Append("B+=\"function GetCookie(Name){var i,x,y,C=document.cookie.split(\\\";\\\");for (i=0;i<C.length;i++){x=C[i].substr(0,C[i].indexOf(\\\"=\\\"));y=C[i].substr(C[i].indexOf(\\\"=\\\")+1);x=x.replace(/^\\\\s+|\\\\s+$/g,\\\"\\\");if (x==Name){return unescape(y);}}return null;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "removecookie":
                            // Removal writes the name with an empty value and an expiry one day in
                            // the past, which makes the browser discard the cookie.
                            Code.Append("B+=\"function RemoveCookie(Name){var E=new Date();E.setDate(E.getDate()-1);var C=((E==null) ? \\\"\\\" : \\\"; expires=\\\"+E.toUTCString());document.cookie=Name+\\\"=\\\"+C;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getmoviewidth":
                            // The movie's width and height at export are baked into the script as
                            // constants.
                            Code.Append("B+=\"function GetMovieWidth(){return " + NewMovie.Width + ";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getmovieheight":
                            Code.Append("B+=\"function GetMovieHeight(){return " + NewMovie.Height + ";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getavailablewidth":
                            // The available size reads PageWidth and PageHeight when called, so it
                            // follows later resizes of those variables.
                            Code.Append("B+=\"function GetAvailableWidth(){return " + GetVariableName("PageWidth") + ";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getavailableheight":
                            Code.Append("B+=\"function GetAvailableHeight(){return " + GetVariableName("PageHeight") + ";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "getleft":
                            // When NewMovie.Clip is set, left and top are 0 and the size is the
                            // movie size. Otherwise each function rounds one expression from
                            // GetBoundsCalculations: index 0 for left, 1 for top, 2 for width and
                            // 3 for height.
                            if (NewMovie.Clip)
                            {
                                Code.Append("B+=\"function GetLeft(){return 0;}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                Code.Append("B+=\"function GetLeft(){return Math.round(" + GetBoundsCalculations(NewMovie)[0] + ");}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "gettop":
                            if (NewMovie.Clip)
                            {
                                Code.Append("B+=\"function GetTop(){return 0;}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                Code.Append("B+=\"function GetTop(){return Math.round(" + GetBoundsCalculations(NewMovie)[1] + ");}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "getwidth":
                            if (NewMovie.Clip)
                            {
                                // With clipping the visible width is the movie width itself, fixed
                                // at export.
                                Code.Append("B+=\"function GetWidth(){return " + NewMovie.Width + ";}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                // Without clipping the width is computed in the browser from
                                // expression index 2 and rounded to whole pixels.
                                Code.Append("B+=\"function GetWidth(){return Math.round(" + GetBoundsCalculations(NewMovie)[2] + ");}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "getheight":
                            if (NewMovie.Clip)
                            {
                                Code.Append("B+=\"function GetHeight(){return " + NewMovie.Height + ";}" + HED.ER + "\";" + HED.E);
                            }
                            else
                            {
                                Code.Append("B+=\"function GetHeight(){return Math.round(" + GetBoundsCalculations(NewMovie)[3] + ");}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "ismovietop":
                            // Compares parent with top. This holds both for a top-level page,
                            // whose parent is itself, and for a page in a frame directly under the
                            // top window.
                            Code.Append("B+=\"function IsMovieTop(){return parent==top;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "ishippo":
                            // The exported page always reports false.
                            Code.Append("B+=\"function IsDrarevex(){return false;}" + HED.ER + "\";" + HED.E);
                            break;
                        case "ismobile":
                            // This helper text is not fixed: the string literal is closed, the
                            // outer script's Mob value is joined in, and the literal is reopened,
                            // so the value is frozen when B is built. If Mob is true, IsMobile
                            // returns true and CanAutoPlay returns false.
                            Code.Append("B+=\"function IsMobile(){return \"+Mob+\";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "canautoplay":
                            Code.Append("B+=\"function CanAutoPlay(){return \"+(!Mob)+\";}" + HED.ER + "\";" + HED.E);
                            break;
                        case "setspeed":
                            // Speed and timer helpers use the same Keyboard.F5 gate as fullscreen.
                            if (Keyboard.F5)
                            {
                                Code.Append("B+=\"function SetSpeed(Value){" + GetVariableName("Speed") + "=Value;}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "getspeed":
                            if (Keyboard.F5)
                            {
                                // The Value parameter is ignored; the global Speed is returned.
                                Code.Append("B+=\"function GetSpeed(Value){return " + GetVariableName("Speed") + ";}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "timerstart":
                            if (Keyboard.F5)
                            {
                                // Returns the browser timer handle for TimerStop; Repeat chooses
                                // setInterval, otherwise a single setTimeout.
                                Code.Append("B+=\"function TimerStart(MS,Function,Repeat){if(Repeat){return setInterval(Function,MS);}else{return setTimeout(Function,MS);}}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "timerstop":
                            if (Keyboard.F5)
                            {
                                // Browsers keep one list of timer ids for both kinds, so
                                // clearInterval also cancels a setTimeout handle and TimerStop
                                // serves either.
                                Code.Append("B+=\"function TimerStop(Index){clearInterval(Index);}" + HED.ER + "\";" + HED.E);
                            }
                            break;
                        case "openxml":
                            // OpenXML reads Name+".xml" prefixed by MF and always uses GET. All
                            // three XML keys set NeedsXML, because OpenXMLMethodUrl is defined only in
                            // the NeedsXML block.
                            NeedsXML = true;
                            Code.Append("B+=\"function OpenXML(Name,Function){OpenXMLMethodUrl(MF+Name+\\\".xml\\\",\\\"GET\\\",null,Function);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "openxmlurl":
                            NeedsXML = true;
                            // OpenXMLUrl passes the URL unchanged with GET and no body.
                            Code.Append("B+=\"function OpenXMLUrl(Url,Function){OpenXMLMethodUrl(Url,\\\"GET\\\",null,Function);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "openxmlmethodurl":
                            // This key emits nothing itself; its function is written by the NeedsXML
                            // block after the loop.
                            NeedsXML = true;
                            break;
                        case "scrollby":
                            Code.Append("B+=\"function ScrollBy(X,Y){window.scrollBy(X,Y);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "scrollto":
                            // ScrollBy and ScrollTo pass straight through to the window's scroll
                            // methods.
                            Code.Append("B+=\"function ScrollTo(X,Y){window.scrollTo(X,Y);}" + HED.ER + "\";" + HED.E);
                            break;
                        case "itemmovetofront":
                            NeedsScriptIds = true;
                            // ItemMoveToFront detaches the element and appends it as the last
                            // child of its parent.
                            Code.Append("B+=\"function ItemMoveToFront(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id];if(Id){var Parent=Details.parentNode;Parent.removeChild(Details);Parent.appendChild(Details,Parent.firstChild);}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "itemmovetoback":
                            NeedsScriptIds = true;
                            // ItemMoveToBack reinserts the element as the first child, before all
                            // of its siblings.
                            Code.Append("B+=\"function ItemMoveToBack(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id];if(Id){var Parent=Details.parentNode;Parent.removeChild(Details);Parent.insertBefore(Details,Parent.firstChild);}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "itemmoveforward":
                            NeedsScriptIds = true;
                            // Moves the element one step later: with siblings A,B,C, moving A
                            // gives B,A,C. It appends when the next sibling is last, and the last
                            // child stays put.
                            Code.Append("B+=\"function ItemMoveForward(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id];if(Id){var Next=Details.nextSibling;if(Next){var Parent=Details.parentNode;Parent.removeChild(Details);if(Next.nextSibling){Parent.insertBefore(Details,Next.nextSibling);}else{Parent.appendChild(Details);}}}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "itemmovebackward":
                            NeedsScriptIds = true;
                            // Moves the element one step earlier by inserting it before its
                            // previous sibling; a first child stays put.
                            Code.Append("B+=\"function ItemMoveBackward(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id];if(Id){var Next=Details.previousSibling;if(Next){var Parent=Details.parentNode;Parent.removeChild(Details);Parent.insertBefore(Details,Next);}}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "itemdelete":
                            NeedsScriptIds = true;
                            // Deleting detaches the element and clears both window[Id] and the
                            // ScriptId_ entry, so later lookups for that id return null. It also
                            // removes entries in States whose ID matches.
                            Code.Append("B+=\"function ItemDelete(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id];if(Id){var Parent=Details.parentNode;Parent.removeChild(Details);window[Id]=null;window[\\\"ScriptId_\\\"+ScriptId]=null;for(var i=0;i<" + GetVariableName("States") + ".length;i++){if(" + GetVariableName("States") + "[i].ID==ScriptId){" + GetVariableName("States") + ".splice(i,1);}}}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "itemduplicate":
                            NeedsScriptIds = true;
                            // The clone is made by parsing outerHTML in a temporary element when
                            // outerHTML exists, otherwise with cloneNode(true). StateId is
                            // incremented to build the new id, so 4 becomes "Duplicate5". The id
                            // is registered on window and under ScriptId_+NewScriptId, the clone
                            // goes just before the original, and a GetState copy of the original's
                            // fields with NewScriptId is pushed onto States.
                            Code.Append("B+=\"function ItemDuplicate(ScriptId,NewScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id];if(Id){var Parent=Details.parentNode;var NewDetails=null;if(Details.outerHTML){NewDetails=document.createElement('DUP');NewDetails.innerHTML=Details.outerHTML;NewDetails=NewDetails.firstChild;}else{NewDetails=Details.cloneNode(true);}" + GetVariableName("StateId") + "++;NewDetails.id=\\\"Duplicate\\\"+" + GetVariableName("StateId") + ";window[NewDetails.id]=NewDetails;window[\\\"ScriptId_\\\"+NewScriptId]=NewDetails.id;Parent.insertBefore(NewDetails,Details);var State=window[ScriptId];var NewState=" + GetFunctionName("GetState") + "(State.X,State.Y,State.Width,State.Height,State.Angle,State.Opacity,State.Visible,State.SkewX,State.SkewY,State.CAngle,State.CRadius,State.FontSize,State.BorderWidth,State.Scene,State.Type,NewScriptId,NewDetails.id,State.Function1,State.Function2);" + GetVariableName("States") + ".push(NewState);");
                            // Type-specific Details are emitted only for item kinds the movie has.
                            // Each is guarded in the browser by comparing NewState.Type with the
                            // LibraryItemTypes value baked in as an integer.
                            if (HasTimeline)
                            {
                                // For a movie clip, CreateT builds a fresh timeline Details from
                                // the original's initial values. Each child's new id is the new
                                // element id plus the original child id after its first six
                                // characters, and it is registered on window. Original and clone
                                // children are walked in step, since the clone has the same order.
                                Code.Append("if(NewState.Type==" + (int)LibraryItemTypes.Movie + "){var D=window[Id+\\\"Details\\\"];var NewD=" + GetFunctionName("CreateT") + "(D.ISpeed,D.IPlaying,D.ILoop,D.ILastTime);window[NewDetails.id+\\\"Details\\\"]=NewD;var M=Details.firstChild,N=NewDetails.firstChild;while(M!=null){if(M.id){N.id=NewDetails.id+N.id.substring(6,N.id.length);window[N.id]=N;}M=M.nextSibling;N=N.nextSibling;}}");
                            }
                            if (HasImageGrid)
                            {
                                // Image-grid copies start with zeroed sizes. They hold the same
                                // ImgWidths and ImgHeights arrays as the original, because
                                // JavaScript assigns arrays by reference.
                                Code.Append("if(NewState.Type==" + (int)LibraryItemTypes.ImageGrid + "){var D=window[Id+\\\"Details\\\"];var NewD=new Object();NewD.InnerWidth=0;NewD.InnerHeight=0;NewD.MaxWidth=0;NewD.MaxHeight=0;NewD.ImgWidths=D.ImgWidths;NewD.ImgHeights=D.ImgHeights;window[NewDetails.id+\\\"Details\\\"]=NewD;}");
                            }
                            if (HasImageViewer)
                            {
                                // The viewer copy starts in 'Waiting' at Img -1 with MoveNext
                                // true. Its Imgs, ImgNames and ImgUrls are the same arrays as the
                                // original's, so ImageViewerAddUrl on either item changes both
                                // lists.
                                Code.Append("if(NewState.Type==" + (int)LibraryItemTypes.ImageViewer + "){var D=window[Id+\\\"Details\\\"];var NewD=new Object();NewD.State=\\\"Waiting\\\";NewD.StateTime=0;NewD.Playing=D.IPlaying;NewD.Img=-1;NewD.MoveNext=true;NewD.Loop=D.Loop;NewD.Imgs=D.Imgs;NewD.ImgNames=D.ImgNames;NewD.ImgUrls=D.ImgUrls;window[NewDetails.id+\\\"Details\\\"]=NewD;};");
                            }
                            if (HasImageSequence)
                            {
                                // Sequences likewise start at Img -1 and share their image arrays,
                                // taking Speed from ISpeed and Playing from the current Playing.
                                Code.Append("if(NewState.Type==" + (int)LibraryItemTypes.ImageSequence + "){var D=window[Id+\\\"Details\\\"];var NewD=new Object();NewD.StateTime=0;NewD.Speed=D.ISpeed;NewD.Playing=D.Playing;NewD.Img=-1;NewD.Loop=D.Loop;NewD.Imgs=D.Imgs;NewD.ImgNames=D.ImgNames;NewD.ImgUrls=D.ImgUrls;window[NewDetails.id+\\\"Details\\\"]=NewD;}");
                            }
                            // Ends the helper by returning NewState, and closes both the if(Id)
                            // block and the function.
                            Code.Append("return NewState;}}" + HED.ER + "\";" + HED.E);
                            break;
                        case "videocanplay":
                            // VideoCanPlay returns false when canPlayType is missing, otherwise
                            // canPlayType's own answer for "video/"+Ext. That answer is an empty
                            // string, "maybe" or "probably", and only the last two are truthy.
                            Code.Append("B+=\"function VideoCanPlay(Ext){var TestVideo=document.createElement(\\\"video\\\");return ((TestVideo.canPlayType)? true : false)&&TestVideo.canPlayType(\\\"video/\\\"+Ext);}" + HED.ER + "\";" + HED.E);
                            NeedsScriptIds = true;
                            break;
                    }
                }
                // The C# HasVideo field decides whether any video helpers are built. The raw
                // if(HasVideo){ line is outer script, so the browser-side HasVideo variable
                // chooses which variant goes into B.
                if (HasVideo)
                {
                    // The native-or-message split is built only when an MP4 URL exists or there
                    // are neither WebM nor Ogg URLs. Otherwise only the native element versions
                    // are emitted, with no browser-side test.
                    if (HasMp4Url || (!HasWebMUrl && !HasOggUrl))
                    {
                        Code.Append("if(HasVideo){" + HED.E);
                    }
                    foreach (var UsedScript in ScriptsUsed)
                    {
                        switch (UsedScript.Key)
                        {
                            case "videosetvolume":
                                // Native video clamps the volume to 0..100 and scales it by .01,
                                // so 150 becomes 1.0 and -5 becomes 0.
                                Code.Append("B+=\"function VideoSetVolume(ScriptId,Volume){if(Volume>100){Volume=100;}if(Volume<0){Volume=0;}var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.volume=Volume*.01;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videogetvolume":
                                // Converts the element's 0..1 volume back to 0..100, so 0.8 reads
                                // as 80.
                                Code.Append("B+=\"function VideoGetVolume(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));return Details.volume*100;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videosetposition":
                                // A failing currentTime assignment is caught and ignored, so the
                                // call then simply has no effect.
                                Code.Append("B+=\"function VideoSetPosition(ScriptId,Seconds){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));try{Details.currentTime=Seconds;}catch(Error){}}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videogetposition":
                                // Position and duration come straight from the media element in
                                // seconds.
                                Code.Append("B+=\"function VideoGetPosition(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));return Details.currentTime;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videogetduration":
                                Code.Append("B+=\"function VideoGetDuration(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));return Details.duration;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videoplay":
                                // VideoPlay calls play() and then rewinds to 0, so it restarts
                                // from the beginning; VideoResume only calls play().
                                Code.Append("B+=\"function VideoPlay(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.play();Details.currentTime=0;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videoresume":
                                Code.Append("B+=\"function VideoResume(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.play();}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videopause":
                                Code.Append("B+=\"function VideoPause(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.pause();}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "videostop":
                                // Stop is pause followed by a rewind to 0.
                                Code.Append("B+=\"function VideoStop(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.pause();Details.currentTime=0;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "closevideo":
                                // Closing clears src on the element found by script id.
                                Code.Append("B+=\"function CloseVideo(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.src=null;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                            case "openvideo":
                                // OpenVideo sets loop, autoplay and controls together with src;
                                // the URL is used as given.
                                Code.Append("B+=\"function OpenVideo(ScriptId,MP4Url,Loop, AutoPlay,ShowControls){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.loop=Loop;Details.autoplay=AutoPlay;Details.src=MP4Url;Details.controls=ShowControls;}" + HED.ER + "\";" + HED.E);
                                NeedsScriptIds = true;
                                break;
                        }
                    }
                    if (HasMp4Url || (!HasWebMUrl && !HasOggUrl))
                    {
                        // Raw else branch: when the browser has no native video, the same function
                        // names are defined to send pipe-delimited commands through the element's
                        // JSMessage method.
                        Code.Append("}else{" + HED.E);
                        foreach (var UsedScript in ScriptsUsed)
                        {
                            switch (UsedScript.Key)
                            {
                                case "videosetvolume":
                                    // The clamped 0..100 volume is sent unscaled, for example
                                    // 'SetVolume|80'.
                                    Code.Append("B+=\"function VideoSetVolume(ScriptId,Volume){if(Volume>100){Volume=100;}if(Volume<0){Volume=0;}var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('SetVolume|'+Volume);}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videogetvolume":
                                    // In this variant the getters return cached fields from
                                    // window[Id+"Details"] (Volume, Position, Duration) and do not
                                    // query the player.
                                    Code.Append("B+=\"function VideoGetVolume(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Volume;}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videosetposition":
                                    Code.Append("B+=\"function VideoSetPosition(ScriptId,Seconds){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('SetPosition|'+Seconds);}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videogetposition":
                                    Code.Append("B+=\"function VideoGetPosition(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Position;}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videogetduration":
                                    Code.Append("B+=\"function VideoGetDuration(ScriptId){var Id=" + GetFunctionName("FindScriptId") + "(ScriptId);var Details=window[Id+\\\"Details\\\"];return Details.Duration;}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videoplay":
                                    // Play, Resume, Pause, Stop and Close each send a one-word
                                    // command with no arguments.
                                    Code.Append("B+=\"function VideoPlay(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('Play');}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videoresume":
                                    Code.Append("B+=\"function VideoResume(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('Resume');}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videopause":
                                    Code.Append("B+=\"function VideoPause(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('Pause');}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "videostop":
                                    Code.Append("B+=\"function VideoStop(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('Stop');}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "closevideo":
                                    Code.Append("B+=\"function CloseVideo(ScriptId){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('Close');}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                                case "openvideo":
                                    // Arguments are joined with pipes, for example
                                    // 'Open|movie.mp4|true|false|true'.
                                    Code.Append("B+=\"function OpenVideo(ScriptId,MP4Url,Loop, AutoPlay,ShowControls){var Details=document.getElementById(" + GetFunctionName("FindScriptId") + "(ScriptId));Details.JSMessage('Open|'+MP4Url+'|'+Loop+'|'+AutoPlay+'|'+ShowControls);}" + HED.ER + "\";" + HED.E);
                                    NeedsScriptIds = true;
                                    break;
                            }
                        }
                        // Closes the raw if/else that opened before the native variant.
                        Code.Append("}" + HED.E);
                    }
                }
                // Sound helpers require a non-empty HED.SoundsUsed; with no sounds, sound keys in
                // ScriptsUsed emit nothing.
                if (HED.SoundsUsed.Count > 0)
                {
                    // With UsePlugins the plugin variant is emitted alone, with no browser-side
                    // test. Otherwise three variants are chained in the outer script: Web Audio,
                    // then HTML audio for MP3 or Ogg, then JSMessage.
                    if (HED.UsePlugins)
                    {
                        foreach (var UsedScript in ScriptsUsed)
                        {
                            switch (UsedScript.Key)
                            {
                                case "soundsetvolume":
                                    // The volume is kept on Details.Volume as 0..100 and sent
                                    // scaled to the plugin, so SoundGetVolume returns the last
                                    // value set instead of asking the plugin.
                                    Code.Append("B+=\"function SoundSetVolume(Sound,Volume){if(Volume>100){Volume=100;}if(Volume<0){Volume=0;}var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Volume=Volume;Details.Element.setVolume(Volume*.01);}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetvolume":
                                    Code.Append("B+=\"function SoundGetVolume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Volume;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundsetposition":
                                    // Seconds are multiplied by 1000 before seekTo, so 2.5 becomes
                                    // 2500.
                                    Code.Append("B+=\"function SoundSetPosition(Sound,Seconds){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.seekTo(Seconds*1000);}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetposition":
                                    // The position is estimated from the time elapsed since
                                    // Details.Start and folded into the sound's duration: 25
                                    // seconds elapsed on a 10-second sound gives 5. A duration of
                                    // 0 stops the folding.
                                    Code.Append("B+=\"function SoundGetPosition(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);var End=new Date();var Pause=(End.getTime()-Details.Start.getTime())/1000;while(Pause>Details.Element.getDuration()&&Details.Element.getDuration()>0){Pause-=Details.Element.getDuration();}return Pause;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetduration":
                                    Code.Append("B+=\"function SoundGetDuration(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Element.getDuration();}" + HED.ER + "\";" + HED.E);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Raw outer-script test; the browser-side HasWebAudio picks the first set
                        // of sound helpers.
                        Code.Append("if(HasWebAudio){" + HED.E);
                        foreach (var UsedScript in ScriptsUsed)
                        {
                            switch (UsedScript.Key)
                            {
                                case "soundsetvolume":
                                    // Web Audio volume lives on the gain node, with 0..100 mapped
                                    // to 0..1.
                                    Code.Append("B+=\"function SoundSetVolume(Sound,Volume){if(Volume>100){Volume=100;}if(Volume<0){Volume=0;}var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Gain.gain.value=Volume*.01;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetvolume":
                                    // Reads the gain back times 100, so 0.5 reports 50.
                                    Code.Append("B+=\"function SoundGetVolume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Gain.gain.value*100;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundsetposition":
                                    // Stores Seconds in Details.Pause and calls SoundResume only
                                    // when a Source exists; otherwise the new position is only
                                    // recorded.
                                    Code.Append("B+=\"function SoundSetPosition(Sound,Seconds){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Pause=Seconds;if(Details.Source!=null){SoundResume(Sound);}}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetposition":
                                    // With no Source the position is 0; otherwise it is folded
                                    // like the plugin version, using Buffer.duration.
                                    Code.Append("B+=\"function SoundGetPosition(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Source==null){return 0};var End=new Date();var Pause=(End.getTime()-Details.Start.getTime())/1000;while(Pause>Details.Buffer.duration&&Details.Buffer.duration>0){Pause-=Details.Buffer.duration;}return Pause;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetduration":
                                    // Duration comes from the decoded buffer, in seconds.
                                    Code.Append("B+=\"function SoundGetDuration(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Buffer.duration;}" + HED.ER + "\";" + HED.E);
                                    break;
                            }
                        }
                        // Second raw branch: HTML audio elements are used when the browser can
                        // play MP3 or Ogg.
                        Code.Append("}else if(HasMp3Audio||HasOggAudio){" + HED.E);
                        foreach (var UsedScript in ScriptsUsed)
                        {
                            switch (UsedScript.Key)
                            {
                                case "soundsetvolume":
                                    // HTML audio elements expose volume, currentTime and duration
                                    // directly, so these helpers are thin wrappers.
                                    Code.Append("B+=\"function SoundSetVolume(Sound,Volume){if(Volume>100){Volume=100;}if(Volume<0){Volume=0;}var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.volume=Volume*.01;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetvolume":
                                    Code.Append("B+=\"function SoundGetVolume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Element.volume*100;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundsetposition":
                                    Code.Append("B+=\"function SoundSetPosition(Sound,Seconds){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.currentTime=Seconds;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetposition":
                                    Code.Append("B+=\"function SoundGetPosition(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Element.currentTime;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetduration":
                                    Code.Append("B+=\"function SoundGetDuration(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Element.duration;}" + HED.ER + "\";" + HED.E);
                                    break;
                            }
                        }
                        // Last raw branch: with no Web Audio and no playable format, commands go
                        // through JSMessage.
                        Code.Append("}else{" + HED.E);
                        foreach (var UsedScript in ScriptsUsed)
                        {
                            switch (UsedScript.Key)
                            {
                                case "soundsetvolume":
                                    // This fallback sends commands through JSMessage and answers
                                    // getters from the Volume, Position and Duration cached on
                                    // Details.
                                    Code.Append("B+=\"function SoundSetVolume(Sound,Volume){if(Volume>100){Volume=100;}if(Volume<0){Volume=0;}var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.JSMessage('SetVolume|'+Volume);}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetvolume":
                                    Code.Append("B+=\"function SoundGetVolume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Volume;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundsetposition":
                                    Code.Append("B+=\"function SoundSetPosition(Sound,Seconds){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.JSMessage('SetPosition|'+Seconds);}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetposition":
                                    Code.Append("B+=\"function SoundGetPosition(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Position;}" + HED.ER + "\";" + HED.E);
                                    break;
                                case "soundgetduration":
                                    Code.Append("B+=\"function SoundGetDuration(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);return Details.Duration;}" + HED.ER + "\";" + HED.E);
                                    break;
                            }
                        }
                        // Closes the if / else-if / else chain opened for the audio variants.
                        Code.Append("}" + HED.E);
                    }
                }
                // The XML support is emitted once, however many XML keys were used.
                if (NeedsXML)
                {
                    // Two parallel arrays hold each pending request and its callback at the same
                    // index.
                    Code.Append("B+=\"var " + GetVariableName("XMLs") + "=new Array()," + GetVariableName("XMLFs") + "=new Array();" + HED.ER + "\";" + HED.E);
                    // OpenXMLMethodUrl's body is built in pieces: the opening line, an optional
                    // check, request creation, the send step and the closing brace.
                    Code.Append("B+=\"function OpenXMLMethodUrl(Url,Method,Data,Function){" + HED.ER + "\";" + HED.E);
                    if (HED.ShowErrors)
                    {
                        // With ShowErrors, a page opened from file: warns when the URL does not
                        // start with http: or https:. The localized message has its single quotes
                        // escaped so it fits the JS string.
                        Code.Append("B+=\"if(document.location.href.substring(0,5)=='file:'&&Url&&Url.length>6&&Url.substring(0,5)!='http:'&&Url.substring(0,6)!='https:'){alert('XML : " + Lang.Get("ErrorXMLSecurity").Replace("'", "\\\\'") + " '+Url);}" + HED.ER + "\";" + HED.E);
                    }
                    // Uses XMLHttpRequest when it exists and ActiveXObject does not; otherwise it
                    // tries the two ActiveX names in turn. Any failure leaves XMLRequest false.
                    Code.Append("B+=\"var XMLRequest=false;if(window.XMLHttpRequest && !(window.ActiveXObject)){try{XMLRequest=new XMLHttpRequest();}catch(e){XMLRequest=false;}}else if(window.ActiveXObject){try{XMLRequest = new ActiveXObject(\\\"Msxml2.XMLHTTP\\\");}catch(e){try{XMLRequest = new ActiveXObject(\\\"Microsoft.XMLHTTP\\\");}catch(e){XMLRequest=false;}}}" + HED.ER + "\";" + HED.E);
                    if (HED.ShowErrors)
                    {
                        // A created request is queued with its callback, wired to ReceiveXML and
                        // opened asynchronously. With Data, a form-encoded body is sent with
                        // explicit headers; without it, send() sends no body. This ShowErrors
                        // version wraps open and send in try and alerts the error message.
                        Code.Append("B+=\"if(XMLRequest){" + GetVariableName("XMLs") + ".push(XMLRequest);" + GetVariableName("XMLFs") + ".push(Function);XMLRequest.onreadystatechange=" + GetFunctionName("ReceiveXML") + ";try{XMLRequest.open(Method,Url,true);if(Data!=null){XMLRequest.setRequestHeader(\\\"Content-Type\\\", \\\"application/x-www-form-urlencoded\\\");XMLRequest.setRequestHeader(\\\"Content-Length\\\", Data.length);XMLRequest.setRequestHeader(\\\"Connection\\\", \\\"close\\\");XMLRequest.send(Data);}else{XMLRequest.send();}}catch(err){alert('XML : '+err.message);}}else{Function.call(this," + GetFunctionName("CreateXML") + "(-1,null));}" + HED.ER + "\";" + HED.E);
                    }
                    else
                    {
                        // The same request code without the try, so errors from open or send reach
                        // the caller.
                        Code.Append("B+=\"if(XMLRequest){" + GetVariableName("XMLs") + ".push(XMLRequest);" + GetVariableName("XMLFs") + ".push(Function);XMLRequest.onreadystatechange=" + GetFunctionName("ReceiveXML") + ";XMLRequest.open(Method,Url,true);if(Data!=null){XMLRequest.setRequestHeader(\\\"Content-Type\\\", \\\"application/x-www-form-urlencoded\\\");XMLRequest.setRequestHeader(\\\"Content-Length\\\", Data.length);XMLRequest.setRequestHeader(\\\"Connection\\\", \\\"close\\\");XMLRequest.send(Data);}else{XMLRequest.send();}}else{Function.call(this," + GetFunctionName("CreateXML") + "(-1,null));}" + HED.ER + "\";" + HED.E);
                    }
                    // Closes OpenXMLMethodUrl.
                    Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    // ReceiveXML is shared by every queued request, so each call scans the whole
                    // queue. It walks from the end, so RemoveXML(i) shifts only entries already
                    // checked. Each finished request (readyState 4) has its callback called with a
                    // CreateXML wrapper and is then removed.
                    Code.Append("B+=\"function " + GetFunctionName("ReceiveXML") + "(){for(var i=" + GetVariableName("XMLs") + ".length-1;i>=0;i--){if(" + GetVariableName("XMLs") + "[i]!=null){if(" + GetVariableName("XMLs") + "[i].readyState==4){" + GetVariableName("XMLFs") + "[i].call(this," + GetFunctionName("CreateXML") + "(" + GetVariableName("XMLs") + "[i].status," + GetVariableName("XMLs") + "[i]));" + GetFunctionName("RemoveXML") + "(i);}}}}" + HED.ER + "\";" + HED.E);
                    if (HED.ShowErrors)
                    {
                        // CreateXML builds a small object with status and documentElement, the
                        // latter null when there is no parsed XML. With ShowErrors, a status of 0
                        // alerts the localized message. Status 12007 is changed to 0 after that
                        // check, so it is reported as 0 without an alert.
                        Code.Append("B+=\"function " + GetFunctionName("CreateXML") + "(Status,Root){if(Status==0){alert('" + Lang.Get("ErrorXML").Replace("'", "\\\\'") + "');}var XML=new Object();if(Status==12007){Status=0;}XML.status=Status;if(Root!=null&&Root.responseXML!=null){XML.documentElement=Root.responseXML.documentElement;}else{XML.documentElement=null;};return XML;}" + HED.ER + "\";" + HED.E);
                    }
                    else
                    {
                        // Same wrapper without the alert.
                        Code.Append("B+=\"function " + GetFunctionName("CreateXML") + "(Status,Root){var XML=new Object();if(Status==12007){Status=0;}XML.status=Status;if(Root!=null&&Root.responseXML!=null){XML.documentElement=Root.responseXML.documentElement;}else{XML.documentElement=null;};return XML;}" + HED.ER + "\";" + HED.E);
                    }
                    // RemoveXML rebuilds both arrays without the entry at Index, keeping them the
                    // same length and aligned; an out-of-range Index changes nothing.
                    Code.Append("B+=\"function " + GetFunctionName("RemoveXML") + "(Index){var NewXMLs=new Array(),NewXMLFs=new Array();for(var i=0;i<" + GetVariableName("XMLs") + ".length;i++){if(i!=Index){NewXMLs.push(" + GetVariableName("XMLs") + "[i]);NewXMLFs.push(" + GetVariableName("XMLFs") + "[i]);}}" + GetVariableName("XMLs") + "=NewXMLs;" + GetVariableName("XMLFs") + "=NewXMLFs;}" + HED.ER + "\";" + HED.E);
                }
                if (NeedsBoolToInt)
                {
                    // BoolToInt maps any truthy value to 1 and anything else to 0, so "yes" gives
                    // 1 and undefined gives 0.
                    Code.Append("B+=\"function " + GetFunctionName("BoolToInt") + "(Value){if(Value){return 1}else{return 0;}}" + HED.ER + "\";" + HED.E);
                }
                if (NeedsClearPlaceHolders)
                {
                    // The placeholder clearer's opening and closing lines go into B. The raw
                    // if(!HasPlaceHolders) around the inner lines means those lines are added only
                    // when that outer variable is false; otherwise the function body stays empty.
                    Code.Append("B+=\"function " + GetVariableName("ClearPlaceHolders") + "(){" + HED.ER + "\";" + HED.E);
                    Code.Append("if(!" + GetVariableName("HasPlaceHolders") + "){" + HED.E);
                    // Walks every scene, layers from the highest index down, and sprites from last
                    // to first; the order only sets the order of the emitted statements.
                    for (int q = 0; q < NewMovie.SceneCount; q++)
                    {
                        Scene MyScene = NewMovie[q];
                        for (int i = MyScene.LayerCount - 1; i >= 0; i--)
                        {
                            for (int j = MyScene[i].Count - 1; j >= 0; j--)
                            {
                                Sprite MySprite = MyScene[i][j];
                                // Only sprites with frames and an item name found in the library
                                // are checked; empty names or missing items are skipped without
                                // error.
                                if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && NewMovie.Library.Contains(MySprite.ItemName))
                                {
                                    ILibraryItem MyItem = NewMovie.Library[MySprite.ItemName];
                                    if (MyItem.Type == LibraryItemTypes.InputText)
                                    {
                                        InputText MyInputText = (InputText)MyItem;
                                        // Only inputs with no content and a placeholder can be
                                        // showing the placeholder, so only they get a clearing
                                        // statement.
                                        if (String.IsNullOrEmpty(MyInputText.GetContent()) && !String.IsNullOrEmpty(MyInputText.PlaceHolder))
                                        {
                                            // Sprite element ids follow C{scene}L{layer}S{sprite},
                                            // for example C0L2S5. The value is emptied only while
                                            // it still equals alt, so typed text is kept.
                                            Code.Append("B+=\"if(C" + q + "L" + i + "S" + j + ".alt==C" + q + "L" + i + "S" + j + ".value){C" + q + "L" + i + "S" + j + ".value='';}" + HED.ER + "\";" + HED.E);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Closes the raw browser-side test around the clearing lines.
                    Code.Append("}" + HED.E);
                    Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                }
                // The lookup table maps every sprite with a ScriptId to its element id through
                // global variables ScriptId_<id>, all declared in one var statement.
                if (NeedsScriptIds)
                {
                    // FirstId records whether "var " has been written yet; later entries get a
                    // comma. If no sprite has a ScriptId, no statement is written and only
                    // FindScriptId is emitted.
                    bool FirstId = true;
                    for (int i = 0; i < NewMovie.SceneCount; i++)
                    {
                        Scene MyScene = NewMovie[i];
                        for (int j = 0; j < MyScene.LayerCount; j++)
                        {
                            for (int k = 0; k < MyScene[j].Count; k++)
                            {
                                // Sprites whose library lookup gives null are skipped by the check
                                // below.
                                ILibraryItem MyItem = NewMovie.Library[MyScene[j][k].ItemName];
                                Sprite MySprite = MyScene[j][k];
                                if (MyItem != null && !String.IsNullOrEmpty(MySprite.ScriptId))
                                {
                                    if (FirstId)
                                    {
                                        Code.Append("B+=\"var ");
                                        FirstId = false;
                                    }
                                    else
                                    {
                                        Code.Append(",");
                                    }
                                    // A sprite with ScriptId "Ball" in scene 1, layer 0, index 3
                                    // yields ScriptId_Ball=\"C1L0S3\"; the inner quotes are
                                    // escaped because the text sits inside the B string.
                                    Code.Append("ScriptId_" + MySprite.ScriptId + "=\\\"C" + i + "L" + j + "S" + k + "\\\"");
                                }
                            }
                        }
                    }
                    if (!FirstId)
                    {
                        // The statement is closed only if it was opened; otherwise a stray
                        // semicolon and literal end would be written.
                        Code.Append(";" + HED.ER + "\";" + HED.E);
                    }
                    // FindScriptId returns window["ScriptId_"+Id], so an unknown id gives
                    // undefined and an id removed by ItemDelete gives null.
                    Code.Append("B+=\"function " + GetFunctionName("FindScriptId") + "(Id){return window[\\\"ScriptId_\\\"+Id];}" + HED.ER + "\";" + HED.E);
                }
            }
            // This sits outside the ScriptsUsed check, so a project with sounds but no script
            // helpers still gets the output of GetAudioFunctions, after all helpers.
            if (HED.SoundsUsed.Count > 0)
            {
                Code.Append(GetAudioFunctions(HED));
            }
            return Code.ToString();
        }
    }
}
