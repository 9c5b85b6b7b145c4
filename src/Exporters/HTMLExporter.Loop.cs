/*
 * Generates, as C# text, the JavaScript that an exported page runs on every tick. Each emitted
 * line is a `B+="...";` statement, so the page script builds a second script whose Loop function
 * does the per-tick work. That function measures elapsed time and advances the shared Time
 * variable. It applies the clip, loop and scene-end rules and the per-state overrides, then sets
 * every sprite's position, scale, opacity, rotation, skew and pivot from its keyframes. At export
 * time the method walks the movie's scenes, layers, sprites and frames once and unrolls them into
 * a switch on the current scene. Timelines found along the way are collected for LoopTimeline,
 * frame scripts and sound cues fire only when the whole-number part of Time changes, and Loop
 * reschedules itself with setTimeout.
 */
using System;
using System.Collections.Generic;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;

namespace DalraNia.Exporters {
	internal partial class HTMLExporter {
		
	    /// <summary>
	    /// Returns the emitted text for the Update and Resize handlers, the Loop function and the
	    /// sub-timeline code. HasScripts adds the clip and loop-range checks and holds back
	    /// scene-end handling while they apply. The class members HasStates, HasSkew, HasPivot,
	    /// CountFrames, HasFrameScripts and HasMovieTimelineSounds each add a block or change an
	    /// argument list, so the emitted calls change shape with those flags.
	    /// </summary>
	    private static string Loop(Movie MyMovie, Dictionary<string, string> RepeatStyle, bool HasScripts, HTMLExporterDetails HED) {
            // Quotes meant for the final script are written here as \\\" because they pass through
            // a C# literal and then through the emitted JavaScript string literal before they
            // reach the page.
            HCStringBuilder Code = new HCStringBuilder();
            // Update is emitted only when the movie has OnUpdate script, and the call to it near
            // the end of Loop is guarded by the same test, so the two must stay in step.
            if (!string.IsNullOrEmpty((string)MyMovie.OnUpdate)) {
                Code.Append("B+=\"function " + GetFunctionName("Update") + "(TimeChange,SecondsChange){" + HED.ER + "\";" + HED.E);
                AddScriptToB(Code, (string)MyMovie.OnUpdate, "~OnUpdate", HED);
                Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }
            // Resize is emitted from OnResize in the same way as Update; the Loop code in this
            // method never calls it by this name.
            if (!string.IsNullOrEmpty((string)MyMovie.OnResize)) {
                Code.Append("B+=\"function " + GetFunctionName("Resize") + "(){" + HED.ER + "\";" + HED.E);
                AddScriptToB(Code, (string)MyMovie.OnResize, "~OnResize", HED);
                Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }
            // Keyed by library item name, so each timeline's code is generated once however many
            // sprites use it. It is filled while the sprites are scanned and handed to
            // LoopTimeline at the very end.
            Dictionary<string, TimelineData> SubTimelineNames = new Dictionary<string, TimelineData>();
            Code.Append("B+=\"function " + GetFunctionName("Loop") + "(){" + HED.ER + "\";" + HED.E);
            // With ShowErrors set, StackTrace holds "Loop" while a tick runs and is set to "Event"
            // just before the function schedules the next tick.
            if (HED.ShowErrors) Code.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"Loop\\\";" + HED.ER + "\";" + HED.E);
            // FitToWidth and FitToHeight movies poll the page size on every tick and call OnResize
            // when it differs from the stored PageWidth or PageHeight; other scale modes skip this
            // check.
            if (MyMovie.Scale == MovieScale.FitToWidth) {
                Code.Append("B+=\"if(" + GetFunctionName("GetPageWidth") + "()!=" + GetVariableName("PageWidth") + "){" + GetFunctionName("OnResize") + "();}" + HED.ER + "\";" + HED.E);
            } else if (MyMovie.Scale == MovieScale.FitToHeight) {
                Code.Append("B+=\"if(" + GetFunctionName("GetPageHeight") + "()!=" + GetVariableName("PageHeight") + "){" + GetFunctionName("OnResize") + "();}" + HED.ER + "\";" + HED.E);
            }
            // ResizedLoop runs whenever the Resized flag is set, before any timing is measured for
            // this tick.
            Code.Append("B+=\"if(" + GetVariableName("Resized") + "){" + GetFunctionName("ResizedLoop") + "();}" + HED.ER + "\";" + HED.E);

            // TSpan is the real time in milliseconds since the previous tick, measured against
            // LTime. LTime is then moved forward, so the next tick measures from here.
            Code.Append("B+=\"var CTime=new Date();" + HED.ER + "\";" + HED.E);
            Code.Append("B+=\"var TSpan=CTime.getTime()-" + GetVariableName("LTime") + ".getTime();" + HED.ER + "\";" + HED.E);
            Code.Append("B+=\"" + GetVariableName("LTime") + "=CTime;" + HED.ER + "\";" + HED.E);
            // SpanGap is the setTimeout delay used at the end of Loop. Rate 1 fixes it at 1 ms,
            // Rate -1 reads the target from the FrameRate variable at run time, and any other Rate
            // is written in as a number. The formula shortens the delay after a late tick: with
            // Rate 30, LastSpanGap 30 and TSpan 35, 30-35+30 gives 25. The result is always kept
            // between 1 and the rate.
            if (HED.Rate == 1) {
                Code.Append("B+=\"var SpanGap=1;" + HED.ER + "\";" + HED.E);
            } else if (HED.Rate == -1) {
                Code.Append("B+=\"var SpanGap=Math.min(" + GetVariableName("FrameRate") + ",Math.max(1," + GetVariableName("FrameRate") + "-TSpan+" + GetVariableName("LastSpanGap") + "));" + HED.ER + "\";" + HED.E);
            } else {
                Code.Append("B+=\"var SpanGap=Math.min(" + HED.Rate + ",Math.max(1," + HED.Rate + "-TSpan+" + GetVariableName("LastSpanGap") + "));" + HED.ER + "\";" + HED.E);
            }
            Code.Append("B+=\"" + GetVariableName("LastSpanGap") + "=SpanGap;" + HED.ER + "\";" + HED.E);
            // Converts milliseconds into time units at 12 units per second, so TSpan 50 gives Span
            // 0.6. The clamp to ±1 means a stalled page advances at most one unit per tick: TSpan
            // 250 would give 3 but becomes 1.
            Code.Append("B+=\"var Span=(TSpan/1000)*12;" + HED.ER + "\";" + HED.E);
            Code.Append("B+=\"if(Span>1){Span=1;};if(Span<-1){Span=-1;};" + HED.ER + "\";" + HED.E);
            // Time moves only while Playing and is scaled by Speed, so a negative Speed plays
            // backwards.
            Code.Append("B+=\"if(" + GetVariableName("Playing") + "){" + GetVariableName("Time") + "+=Span*" + GetVariableName("Speed") + ";}" + HED.ER + "\";" + HED.E);
            // InClip plays until EndTime and then stops there, while InLoop jumps back to
            // StartTime on reaching EndTime. Both compare in the direction of Speed, so with a
            // negative Speed EndTime is reached from above.
            if (HasScripts) {
                Code.Append("B+=\"if(" + GetVariableName("InClip") + "&&((" + GetVariableName("Speed") + ">0&&" + GetVariableName("Time") + ">=" + GetVariableName("EndTime") + ")||(" + GetVariableName("Speed") + "<0&&" + GetVariableName("Time") + "<=" + GetVariableName("EndTime") + "))){" + GetVariableName("Time") + "=" + GetVariableName("EndTime") + ";" + GetVariableName("Playing") + "=false;}" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"if(" + GetVariableName("InLoop") + "&&((" + GetVariableName("Speed") + ">0&&" + GetVariableName("Time") + ">=" + GetVariableName("EndTime") + ")||(" + GetVariableName("Speed") + "<0&&" + GetVariableName("Time") + "<=" + GetVariableName("EndTime") + "))){" + GetVariableName("Time") + "=" + GetVariableName("StartTime") + ";}" + HED.ER + "\";" + HED.E);
            }
            // When HasScripts is false this stays null, and the C# concatenations below insert
            // nothing. Otherwise scene-end handling waits while playback is paused or while a clip
            // or loop range is running.
            string ScriptsCondition = null;
            if (HasScripts) ScriptsCondition = "&&" + GetVariableName("Playing") + "&&!" + GetVariableName("InClip") + "&&!" + GetVariableName("InLoop");
            if (MyMovie.Loop) {
                // When looping across scenes, passing the end, or going below 0 when playing
                // backwards, moves to the next scene with Time 0 and runs Loop again at once. The
                // return stops the current call before it schedules a timer, so only the nested
                // call's setTimeout stays active.
                if (MyMovie.SceneCount > 1) {
                    Code.Append("B+=\"if(((" + GetVariableName("Speed") + ">0&&" + GetVariableName("Time") + ">" + GetVariableName("CurrentSceneLength") + ")||(" + GetVariableName("Speed") + "<0&&" + GetVariableName("Time") + "<0))" + ScriptsCondition + "){" + GetFunctionName("NextScene") + "();" + GetVariableName("Time") + "=0;" + GetFunctionName("Loop") + "();return;}" + HED.ER + "\";" + HED.E);
                } else {
                    // A single looping scene simply wraps Time back to 0, whichever direction it
                    // left the scene in.
                    Code.Append("B+=\"if(((" + GetVariableName("Speed") + ">0&&" + GetVariableName("Time") + ">" + GetVariableName("CurrentSceneLength") + ")||(" + GetVariableName("Speed") + "<0&&" + GetVariableName("Time") + "<0))" + ScriptsCondition + "){" + GetVariableName("Time") + "=0;}" + HED.ER + "\";" + HED.E);
                }
            } else if (!MyMovie.Loop) {
                // Without looping, running forward past the end opens a block. With several scenes
                // it moves to the next scene unless this is the last one; the else branch for the
                // last scene is opened here and closed by the double brace below.
                Code.Append("B+=\"if(" + GetVariableName("Speed") + ">0&&" + GetVariableName("Time") + ">" + GetVariableName("CurrentSceneLength") + ScriptsCondition + "){" + HED.ER + "\";" + HED.E);
                if (MyMovie.SceneCount > 1) {
                    Code.Append("B+=\"if(" + GetVariableName("Scene") + "<" + GetVariableName("Scenes") + "-1){" + GetFunctionName("NextScene") + "();" + GetVariableName("Time") + "=0;" + GetFunctionName("Loop") + "();return;}else{" + HED.ER + "\";" + HED.E);
                }
                // At the real end Playing is cleared once, and OnEnd runs inside that same guard,
                // so it fires only on the tick that stops playback.
                if (!string.IsNullOrEmpty((string)MyMovie.OnEnd)) {
                    AddScriptToB(Code, "if(" + GetVariableName("Playing") + "){" + GetVariableName("Playing") + "=false;" + (string)MyMovie.OnEnd + "}", "~OnEnd", HED);
                } else {
                    Code.Append("B+=\"if(" + GetVariableName("Playing") + "){" + GetVariableName("Playing") + "=false;}" + HED.ER + "\";" + HED.E);
                }
                if (MyMovie.SceneCount > 1) {
                    Code.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                } else {
                    Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                }
                // Playing backwards below 0 mirrors the forward case. With several scenes,
                // PreviousScene runs and Time is set to CurrentSceneLength; on the first scene,
                // playback stops with Time reset to 0.
                Code.Append("B+=\"if(" + GetVariableName("Speed") + "<0&&" + GetVariableName("Time") + "<0" + ScriptsCondition + "){" + HED.ER + "\";" + HED.E);
                if (MyMovie.SceneCount > 1) {
                    Code.Append("B+=\"if(" + GetVariableName("Scene") + ">0){" + GetFunctionName("PreviousScene") + "();" + GetVariableName("Time") + "=" + GetVariableName("CurrentSceneLength") + ";" + GetFunctionName("Loop") + "();return;}else{" + HED.ER + "\";" + HED.E);
                }
                Code.Append("B+=\"if(" + GetVariableName("Playing") + "){" + GetVariableName("Playing") + "=false;" + GetVariableName("Time") + "=0;}" + HED.ER + "\";" + HED.E);
                if (MyMovie.SceneCount > 1) {
                    Code.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                } else {
                    Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                }
            }
            // CountTime sums Span for the frame-rate readout emitted near the end of Loop.
            if (CountFrames) {
                Code.Append("B+=\"CountTime+=Span;" + HED.ER + "\";" + HED.E);
            }
            // Scratch values shared by every keyframe block in this tick: Pos is the blend
            // fraction, NX and NY are the blended position, and NA is an arc angle.
            Code.Append("B+=\"var Pos=0,NX,NY,NA;" + HED.ER + "\";" + HED.E);
            // State entries for the current scene are applied before the keyframe switch. Timeline
            // entries call their own Function1 with Span and Speed first, then ObjectId and the
            // geometry. Other entries go through ShowSprite with type 0 and the element found as
            // window[ObjectId], then call Function1 with ObjectId first. Hidden entries use
            // Function2 or HideSprite instead.
            if (HasStates) {
                Code.Append("B+=\"for(var i=0;i<" + GetVariableName("States") + ".length;i++){" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"if(" + GetVariableName("States") + "[i].Scene==" + GetVariableName("Scene") + "){" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"if(" + GetVariableName("States") + "[i].Type==" + (int)LibraryItemTypes.Timeline + "){" + HED.ER + "\";" + HED.E);
                // The Appends from here up to the closing parenthesis build one B+= statement in
                // pieces, and only the last of them closes the string, so a complete statement
                // must not be inserted between them.
                Code.Append("B+=\"if(!" + GetVariableName("States") + "[i].Visible){" + GetVariableName("States") + "[i].Function2.call(this," + GetVariableName("States") + "[i].ObjectId);}else{");
                Code.Append(GetVariableName("States") + "[i].Function1.call(this,Span," + GetVariableName("Speed") + "," + GetVariableName("States") + "[i].ObjectId");
                Code.Append("," + GetVariableName("States") + "[i].X," + GetVariableName("States") + "[i].Y");
                Code.Append("," + GetVariableName("States") + "[i].Width," + GetVariableName("States") + "[i].Height");
                Code.Append("," + GetVariableName("States") + "[i].Opacity");
                Code.Append("," + GetVariableName("States") + "[i].Angle");
                // The timeline call gets no skew arguments, only the optional pivot pair, so its
                // argument positions differ from the ShowSprite call below.
                if (HasPivot) {
                    Code.Append("," + GetVariableName("States") + "[i].CAngle");
                    Code.Append("," + GetVariableName("States") + "[i].CRadius");
                }
                Code.Append(");}" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"if(!" + GetVariableName("States") + "[i].Visible){" + GetFunctionName("HideSprite") + "(0,window[" + GetVariableName("States") + "[i].ObjectId]);}else{");
                Code.Append(GetFunctionName("ShowSprite") + "(0,window[" + GetVariableName("States") + "[i].ObjectId]");
                Code.Append("," + GetVariableName("States") + "[i].X," + GetVariableName("States") + "[i].Y");
                Code.Append("," + GetVariableName("States") + "[i].Width," + GetVariableName("States") + "[i].Height");
                Code.Append("," + GetVariableName("States") + "[i].Opacity");
                Code.Append("," + GetVariableName("States") + "[i].Angle");
                if (HasSkew) {
                    Code.Append("," + GetVariableName("States") + "[i].SkewX");
                    Code.Append("," + GetVariableName("States") + "[i].SkewY");
                }
                if (HasPivot) {
                    Code.Append("," + GetVariableName("States") + "[i].CAngle");
                    Code.Append("," + GetVariableName("States") + "[i].CRadius");
                }
                // FontSize and BorderWidth always end the ShowSprite argument list, after the
                // optional skew and pivot pairs.
                Code.Append("," + GetVariableName("States") + "[i].FontSize," + GetVariableName("States") + "[i].BorderWidth");
                Code.Append(");" + HED.ER + "\";" + HED.E);
                // For non-timeline entries Function1 is optional and is called only when it is
                // set.
                Code.Append("B+=\"if(" + GetVariableName("States") + "[i].Function1){" + GetVariableName("States") + "[i].Function1.call(this," + GetVariableName("States") + "[i].ObjectId,Span," + GetVariableName("Speed") + ");}" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"}}}}" + HED.ER + "\";" + HED.E);
            }
            // Zoom factors are multiplied by these to give percentages, so ZoomX 1.5 becomes 150.
            // MultiY is reset for every sprite below and is 0 for items of the Shape kind.
            int MultiX = 100;
            int MultiY = 100;
            // One case per scene index; only the case for the current Scene runs, so each tick
            // handles only that scene's sprites.
            Code.Append("B+=\"switch(" + GetVariableName("Scene") + "){" + HED.ER + "\";" + HED.E);
            string CurrentVariableName = null;
            for (int c = 0; c < MyMovie.SceneCount; c++) {
                Scene MyScene = MyMovie[c];
                Code.Append("B+=\"case " + c + ":" + HED.ER + "\";" + HED.E);
                // Layers and sprites are walked from the last index down, and the emitted calls
                // run in that order. Layers with no visible sprites emit nothing.
                for (int i = MyScene.LayerCount - 1; i >= 0; i--) {
                    if(!MyScene[i].HasVisibleSprites()) {
                        continue;
                    }
                    for (int j = MyScene[i].Count - 1; j >= 0; j--) {
                        Sprite MySprite = MyScene[i][j];

						// Only sprites that have at least one frame and an item present in the
						// library produce code. The name C{scene}L{layer}S{sprite}, for example
						// C0L2S1, is used as the sprite's variable and, in quotes, as the timeline
						// instance id.
						if (MySprite.Count > 0 && !string.IsNullOrEmpty(MySprite.ItemName) && MyMovie.Library.Contains(MySprite.ItemName)) {
                            CurrentVariableName = "C" + c + "L" + i + "S" + j;
                            ILibraryItem LibraryItem = MyMovie.Library[MySprite.ItemName];
                            // Sprites that are off their timeline but have a StateFrame and a
                            // ScriptId get no keyframe code here. Their timeline item is still
                            // registered, so its code is generated.
                            if (!MySprite.UseTimeline && MySprite.StateFrame != null && !string.IsNullOrEmpty(MySprite.ScriptId)) {
                                if (LibraryItem.Type == LibraryItemTypes.Timeline && !SubTimelineNames.ContainsKey(MySprite.ItemName) && ((Timeline)LibraryItem).TimelineData.SceneCount > 0) {
                                    SubTimelineNames.Add(MySprite.ItemName, ((Timeline)LibraryItem).TimelineData);
                                    FindLoopTimelines(MyMovie, ((Timeline)LibraryItem).TimelineData, SubTimelineNames);
                                }
                                continue;
                            }
                            // Each timeline is added only once and only if it has scenes.
                            // FindLoopTimelines is given the same dictionary so it can add the
                            // timelines it finds inside.
                            if (LibraryItem.Type == LibraryItemTypes.Timeline && !SubTimelineNames.ContainsKey(MySprite.ItemName) && ((Timeline)LibraryItem).TimelineData.SceneCount > 0) {
                                    SubTimelineNames.Add(MySprite.ItemName, ((Timeline)LibraryItem).TimelineData);
                                    FindLoopTimelines(MyMovie, ((Timeline)LibraryItem).TimelineData, SubTimelineNames);
                            }
                            // Sound, voice-over and mask-property items get no visual code; sounds
                            // are cued in the later sound switch.
                            if (LibraryItem.Type == LibraryItemTypes.Sound || LibraryItem.Type == LibraryItemTypes.VoiceOver || LibraryItem.Type == LibraryItemTypes.MaskProperty) {
                                continue;
                            }
                            if (LibraryItem.Type == LibraryItemTypes.Shape) {
                                MultiY = 0;
                            } else {
                                MultiY = 100;
                            }
                            // When the first keyframe comes after 0, the sprite is hidden until
                            // that key is reached. With the first key at 5, any Time below 5 hides
                            // it.
                            if (MySprite[0].Time > 0) {
                                if (LibraryItem.Type == LibraryItemTypes.Timeline) {
                                    Code.Append("B+=\"if(" + GetVariableName("Time") + "<" + MySprite[0].Time + "){" + GetFunctionName("HideTimeline" + MySprite.ItemName) + "(\\\"" + CurrentVariableName + "\\\");}" + HED.ER + "\";" + HED.E);
                                } else {
                                    Code.Append("B+=\"if(" + GetVariableName("Time") + "<" + MySprite[0].Time + "){" + GetFunctionName("HideSprite") + "(" + (int)GetShowHideType(LibraryItem) + "," + CurrentVariableName + ");}" + HED.ER + "\";" + HED.E);
                                }
                            }
                            // Every keyframe emits one guarded block. Between two keys the guard
                            // is Time>=this key and Time<next key, and a first key at 0 drops the
                            // lower bound. The last key has no upper bound, and a last key at 0
                            // becomes if(true).
                            for (int m = 0; m < MySprite.Count; m++) {

                                Frame State = MySprite[m];
                                Frame NextState;
                                if (m < MySprite.Count - 1) {
                                    NextState = MySprite[m + 1];
                                } else {
                                    NextState = null;
                                }
                                if (NextState != null) {
                                    if (State.Time == 0) {
                                        // This opens a B+= statement that stays open through the
                                        // position, show or hide calls, and the Append at the end
                                        // of the loop body closes it.
                                        Code.Append("B+=\"if(" + GetVariableName("Time") + "<" + NextState.Time + "){");
                                    } else {
                                        Code.Append("B+=\"if(" + GetVariableName("Time") + ">=" + State.Time + "&&" + GetVariableName("Time") + "<" + NextState.Time + "){");
                                    }

                                    // Pos is the fraction of the way to the next key. With keys at
                                    // 10 and 20 and Time 13, Pos is (13-10)/10 = 0.3. Pos is
                                    // computed only for transitions where HasMoved reports a
                                    // change.
                                    if (State.Transition && HasMoved(State, NextState)) {
                                        Code.Append("Pos=(" + GetVariableName("Time") + "-" + State.Time + ")/" + (NextState.Time - State.Time) + ";");
                                        // Easing at full strength replaces Pos with the easing
                                        // function's value, and partial strength mixes the two. At
                                        // strength 40 the emitted code is
                                        // Pos=(0.6*Pos)+(0.4*Ease(Pos)). Strength 0 or the Normal
                                        // type leaves Pos linear.
                                        if (State.EasingType != EasingTypes.Normal && (int)State.EasingStrength == 100) {
                                            Code.Append("Pos=" + GetFunctionName(State.EasingType.ToString()) + "(Pos);");
                                        } else if (State.EasingType != EasingTypes.Normal && (int)State.EasingStrength > 0) {
                                            Code.Append("Pos=(" + ToDoubleString(1d - 0.01d * (int)State.EasingStrength) + "*Pos)+(" + ToDoubleString(0.01d * (int)State.EasingStrength) + "*" + GetFunctionName(State.EasingType.ToString()) + "(Pos));");
                                        }
                                    }
                                } else if (State.Time == 0) {
                                    Code.Append("B+=\"if(true){");
                                } else {
                                    Code.Append("B+=\"if(" + GetVariableName("Time") + ">=" + State.Time + "){");
                                }

                                if (State.Visible) {
                                    if(NextState != null && State.Transition) {
                                        CurveDetails MyCurve;
                                        // A non-zero Curve on a moving timeline sprite follows an
                                        // arc instead of a line. NA runs from StartAngle through
                                        // SweepAngle as Pos goes from 0 to 1 and is multiplied by
                                        // the Rad variable. NX and NY then come from the arc's
                                        // center and radius via cos and sin.
                                        if ((double)State.Curve != 0 && NextState != null && State.UseTimeline && (State.X != NextState.X || State.Y != NextState.Y)) {
                                            MyCurve = CurveDetails.GetCurve(State.X, State.Y, NextState.X, NextState.Y, (double)State.Curve);
                                            Code.Append("NA=(" + ToDoubleString(MyCurve.StartAngle) + "+(Pos*" + ToDoubleString(MyCurve.SweepAngle) + "))*" + GetVariableName("Rad") + ";");
                                            Code.Append("NX=" + ToDoubleString(MyCurve.Center.X) + "+(" + ToDoubleString(MyCurve.Radius) + "*Math.cos(NA));");
                                            Code.Append("NY=" + ToDoubleString(MyCurve.Center.Y) + "+(" + ToDoubleString(MyCurve.Radius) + "*Math.sin(NA));");
                                        } else {
                                            // Straight moves blend each axis on its own, and an
                                            // unchanged axis is written as a plain constant. X
                                            // from 100 to 300 gives NX=100+(Pos*200), so Pos 0.3
                                            // gives 160.
                                            if (State.X == NextState.X) {
                                                Code.Append("NX=" + ToDoubleString(State.X) + ";");
                                            } else {
                                                Code.Append("NX=" + ToDoubleString(State.X) + "+(Pos*" + ToDoubleString(NextState.X - State.X) + ");");
                                            }
                                            if (State.Y == NextState.Y) {
                                                Code.Append("NY=" + ToDoubleString(State.Y) + ";");
                                            } else {
                                                Code.Append("NY=" + ToDoubleString(State.Y) + "+(Pos*" + ToDoubleString(NextState.Y - State.Y) + ");");
                                            }
                                        }
                                    }
                                    // Timelines are shown through their own ShowTimeline function,
                                    // which receives Span and Speed. Other items use ShowSprite
                                    // with their show/hide type number and sprite variable.
                                    if (LibraryItem.Type == LibraryItemTypes.Timeline) {
                                        Code.Append(GetFunctionName("ShowTimeline" + MySprite.ItemName) + "(Span," + GetVariableName("Speed") + ",\\\"" + CurrentVariableName + "\\\"");
                                    } else {
                                        Code.Append(GetFunctionName("ShowSprite") + "(" + (int)GetShowHideType(LibraryItem) + "," + CurrentVariableName);
                                    }
                                    // Without a transition, or on the last key, every argument is
                                    // a constant taken from this key.
                                    if (NextState == null || !State.Transition) {
                                        Code.Append("," + ToDoubleString(State.X) + "," + ToDoubleString(State.Y));
                                        // Items that may not flip get absolute zoom values, so a
                                        // negative zoom is passed as positive.
                                        if (!LibraryItem.AllowFlip) {
                                            Code.Append("," + ToDoubleString(Math.Abs(State.ZoomX) * MultiX) + "," + ToDoubleString(Math.Abs(State.ZoomY) * MultiY));
                                        } else {
                                            Code.Append("," + ToDoubleString(State.ZoomX * MultiX) + "," + ToDoubleString(State.ZoomY * MultiY));
                                        }
                                        Code.Append("," + State.Opacity);
                                        // RotateDivision 360 passes angle 0, and 90 passes the
                                        // angle through ToNinety at export time. Any other value
                                        // passes the angle unchanged.
                                        if (LibraryItem.RotateDivision == 360) {
                                            Code.Append(",0");
                                        } else if (LibraryItem.RotateDivision == 90) {
                                            Code.Append("," + ToNinety((double)State.Angle));
                                        } else {
                                            Code.Append("," + ToDoubleString((double)State.Angle));
                                        }
                                        if (HasSkew && (LibraryItem.Type != LibraryItemTypes.Timeline)) {
                                            Code.Append("," + State.SkewX);
                                            Code.Append("," + State.SkewY);
                                        }
                                        if (HasPivot) {
                                            Code.Append("," + ToDoubleString(State.CAngle));
                                            Code.Append("," + ToDoubleString(State.CRadius));
                                        }
                                    } else {
                                        // With a transition, position uses NX and NY. Each other
                                        // argument is a constant when both keys agree, or
                                        // otherwise an expression in Pos running from this key's
                                        // value toward the next. Opacity going from 100 to 40
                                        // becomes 100+(Pos*-60), which gives 70 at Pos 0.5.
                                        Code.Append(",NX,NY");
                                        if (!LibraryItem.AllowFlip) {
                                            if (State.ZoomX == NextState.ZoomX) {
                                                Code.Append("," + ToDoubleString(Math.Abs(State.ZoomX) * MultiX));
                                            } else {
                                                Code.Append("," + ToDoubleString(Math.Abs(State.ZoomX) * MultiX) + "+(Pos*" + ToDoubleString(Math.Abs(NextState.ZoomX) * MultiX - Math.Abs(State.ZoomX) * MultiX) + ")");
                                            }
                                            if (State.ZoomY == NextState.ZoomY) {
                                                Code.Append("," + ToDoubleString(Math.Abs(State.ZoomY) * MultiY));
                                            } else {
                                                Code.Append("," + ToDoubleString(Math.Abs(State.ZoomY) * MultiY) + "+(Pos*" + ToDoubleString(Math.Abs(NextState.ZoomY) * MultiY - Math.Abs(State.ZoomY) * MultiY) + ")");
                                            }
                                        } else {
                                            if (State.ZoomX == NextState.ZoomX) {
                                                Code.Append("," + ToDoubleString(State.ZoomX * MultiX));
                                            } else {
                                                Code.Append("," + ToDoubleString(State.ZoomX * MultiX) + "+(Pos*" + ToDoubleString(NextState.ZoomX * MultiX - State.ZoomX * MultiX) + ")");
                                            }
                                            if (State.ZoomY == NextState.ZoomY) {
                                                Code.Append("," + ToDoubleString(State.ZoomY * MultiY));
                                            } else {
                                                Code.Append("," + ToDoubleString(State.ZoomY * MultiY) + "+(Pos*" + ToDoubleString(NextState.ZoomY * MultiY - State.ZoomY * MultiY) + ")");
                                            }
                                        }
                                        if (State.Opacity == NextState.Opacity) {
                                            Code.Append("," + State.Opacity);
                                        } else {
                                            Code.Append("," + State.Opacity + "+(Pos*" + ToDoubleString((int)NextState.Opacity - (int)State.Opacity) + ")");
                                        }
                                        // CalculateRotate takes both angles by reference and may
                                        // change them. Its returned flag decides whether extra
                                        // whole turns are added or subtracted, and afterwards EndAngle
                                        // is the target angle used below.
                                        double EndAngle = (double)NextState.Angle;
                                        double StartAngle = (double)State.Angle;
                                        bool Rotate = CalculateRotate(State.RotateDir, ref StartAngle, ref EndAngle);
                                        // A scrolling text box always gets angle 0 while it is
                                        // blending.
                                        if ((LibraryItem.Type == LibraryItemTypes.TextBox) && ((TextBox)LibraryItem).Scroll) {
                                            Code.Append(",0");
                                        } else if (LibraryItem.RotateDivision == 0) {
                                            // RotateDivision 0 blends the raw angle, and Rotations
                                            // adds whole turns. From 30 to a target of 90 with 2
                                            // turns, the expression is 30+(Pos*780) when Rotate is
                                            // true, or 30+(Pos*-660) otherwise.
                                            if (State.Rotations == 0) {
                                                if ((double)State.Angle == EndAngle) {
                                                    Code.Append("," + ToDoubleString((double)State.Angle));
                                                } else {
                                                    Code.Append("," + ToDoubleString((double)State.Angle) + "+(Pos*" + ToDoubleString(EndAngle - (double)State.Angle) + ")");
                                                }
                                            } else {
                                                if (Rotate) {
                                                    Code.Append("," + ToDoubleString((double)State.Angle) + "+(Pos*" + ToDoubleString(EndAngle + (State.Rotations * 360) - (double)State.Angle) + ")");
                                                } else {
                                                    Code.Append("," + ToDoubleString((double)State.Angle) + "+(Pos*" + ToDoubleString(EndAngle - (State.Rotations * 360) - (double)State.Angle) + ")");
                                                }
                                            }
                                        } else {
                                            // Any other division blends the angle in the page and
                                            // passes the result through the script's ToNinety
                                            // function. In this branch the turn direction comes
                                            // from RotateDir being CC instead of from the Rotate
                                            // flag.
                                            if (State.Rotations == 0) {
                                                if ((double)State.Angle == EndAngle) {
                                                    Code.Append("," + ToNinety((double)State.Angle));
                                                } else {
                                                    Code.Append("," + GetFunctionName("ToNinety") + "(" + State.Angle + "+(Pos*" + ToDoubleString(EndAngle - (double)State.Angle) + "))");
                                                }
                                            } else {
                                                if (State.RotateDir == RotationDirection.CC) {
                                                    Code.Append("," + GetFunctionName("ToNinety") + "(" + State.Angle + "+(Pos*" + ToDoubleString(EndAngle + (State.Rotations * 360) - (double)State.Angle) + "))");
                                                } else {
                                                    Code.Append("," + GetFunctionName("ToNinety") + "(" + State.Angle + "+(Pos*" + ToDoubleString(EndAngle - (State.Rotations * 360) - (double)State.Angle) + "))");
                                                }
                                            }
                                        }
                                        // Skew is blended the same way but never for timelines,
                                        // which matches the constant branch above.
                                        if (HasSkew && (LibraryItem.Type != LibraryItemTypes.Timeline)) {
                                            if (NextState.SkewX == State.SkewX) {
                                                Code.Append("," + ToDoubleString(State.SkewX));
                                            } else {
                                                Code.Append("," + ToDoubleString(State.SkewX) + "+(Pos*" + ToDoubleString((double)NextState.SkewX - (double)State.SkewX) + ")");
                                            }
                                            if (NextState.SkewY == State.SkewY) {
                                                Code.Append("," + ToDoubleString(State.SkewY));
                                            } else {
                                                Code.Append("," + ToDoubleString(State.SkewY) + "+(Pos*" + ToDoubleString((double)NextState.SkewY - (double)State.SkewY) + ")");
                                            }
                                        }
                                        // The pivot angle and radius pair is blended last, when
                                        // HasPivot is set.
                                        if (HasPivot) {
                                            if (NextState.CAngle == State.CAngle) {
                                                Code.Append("," + ToDoubleString(State.CAngle));
                                            } else {
                                                Code.Append("," + ToDoubleString(State.CAngle) + "+(Pos*" + ToDoubleString(NextState.CAngle - State.CAngle) + ")");
                                            }
                                            if (NextState.CRadius == State.CRadius) {
                                                Code.Append("," + ToDoubleString(State.CRadius));
                                            } else {
                                                Code.Append("," + ToDoubleString(State.CRadius) + "+(Pos*" + ToDoubleString(NextState.CRadius - State.CRadius) + ")");
                                            }
                                        }
                                    }
                                    // Font and border arguments from FontBorderParams end every
                                    // show call, whether its values are constant or blended.
                                    Code.Append(FontBorderParams(LibraryItem, CurrentVariableName));
                                    Code.Append(");");
                                    // Interactive video, image and gallery items then emit an
                                    // update call for their instance with Span and Speed. That
                                    // call is passed through IsSpriteVisible together with the
                                    // Time variable name.
                                    if (LibraryItem.Type == LibraryItemTypes.InteractiveVideo) {
                                        Code.Append(IsSpriteVisible(MySprite, GetVariableName("Time"), GetFunctionName("IVUpdate" + MySprite.ItemName) + "(\\\"" + CurrentVariableName + "\\\",Span," + GetVariableName("Speed") + ");"));
                                    } else if (LibraryItem.Type == LibraryItemTypes.InteractiveImage) {
                                        Code.Append(IsSpriteVisible(MySprite, GetVariableName("Time"), GetFunctionName("ISUpdate" + MySprite.ItemName) + "(\\\"" + CurrentVariableName + "\\\",Span," + GetVariableName("Speed") + ");"));
                                    } else if (LibraryItem.Type == LibraryItemTypes.InteractiveGallery) {
                                        Code.Append(IsSpriteVisible(MySprite, GetVariableName("Time"), GetFunctionName("IGUpdate" + MySprite.ItemName) + "(\\\"" + CurrentVariableName + "\\\",Span," + GetVariableName("Speed") + ");"));
                                    }
                                } else if (LibraryItem.Type == LibraryItemTypes.Timeline) {
                                    // A hidden key hides the sprite for its whole interval, and
                                    // timelines use their own HideTimeline function for this.
                                    Code.Append(GetFunctionName("HideTimeline" + MySprite.ItemName) + "(\\\"" + CurrentVariableName + "\\\");");
                                } else {
                                    Code.Append(GetFunctionName("HideSprite") + "(" + (int)GetShowHideType(LibraryItem) + "," + CurrentVariableName + ");");
                                }

                                // Closes the keyframe's if block and the B+= statement opened
                                // above.
                                Code.Append("}" + HED.ER + "\";" + HED.E);
                            }
                        }
                    }
                }
                Code.Append("B+=\"break;" + HED.ER + "\";" + HED.E);
            }
            Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            // IntTime is the whole-number part of Time, and everything up to the matching closing
            // brace runs only when it differs from the last tick's value. Span is at most 1, so
            // with Speed between -1 and 1 no whole-number value is skipped by a single step.
            Code.Append("B+=\"var IntTime=parseInt(" + GetVariableName("Time") + ");if(IntTime!=" + GetVariableName("LastIntTime") + "){" + GetVariableName("LastIntTime") + "=IntTime;" + HED.ER + "\";" + HED.E);

            // Frame scripts are matched to the whole-number time of each script frame. A scene
            // with no scripts gets no case, and empty scripts are left out.
            if (HasFrameScripts) {
                Code.Append("B+=\"switch(" + GetVariableName("Scene") + "){" + HED.ER + "\";" + HED.E);
                for (int SceneIndex = 0; SceneIndex < MyMovie.SceneCount; SceneIndex++) {
                    Scene CurrentScene = MyMovie[SceneIndex];
                    if (CurrentScene.Scripts.Count > 0) {
                        Code.Append("B+=\"case " + SceneIndex + ":" + HED.ER + "\";" + HED.E);
                        for (int m = 0; m < CurrentScene.Scripts.Count; m++) {
                            ScriptFrame MyScriptFrame = CurrentScene.Scripts[m];
                            if (!string.IsNullOrEmpty((string)MyScriptFrame.Script)) {
                                Code.Append("B+=\"if(IntTime==" + MyScriptFrame.Time + "){" + GetFunctionName("Frame_" + SceneIndex + "_" + m) + "();}" + HED.ER + "\";" + HED.E);
                            }
                        }
                        Code.Append("B+=\"break;" + HED.ER + "\";" + HED.E);
                    }
                }
                Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }

            // Sound and voice-over sprites get a cue for every keyframe, keyed by the sprite's
            // item name. Play keys start the sound, with the key's Loop flag as the second
            // argument, and all other keys stop it.
            if (HasMovieTimelineSounds) {
                Code.Append("B+=\"switch(" + GetVariableName("Scene") + "){" + HED.ER + "\";" + HED.E);
                for (int SceneIndex = 0; SceneIndex < MyMovie.SceneCount; SceneIndex++) {
                    Scene MyScene = MyMovie[SceneIndex];
                    Code.Append("B+=\"case " + SceneIndex + ":" + HED.ER + "\";" + HED.E);
                    for (int i = MyScene.LayerCount - 1; i >= 0; i--) {
                        for (int j = MyScene[i].Count - 1; j >= 0; j--) {
                            Sprite MySprite = MyScene[i][j];
                            if (MySprite.Count > 0) {
                                if (MyMovie.Library[MySprite.ItemName] != null) {
                                    LibraryItemTypes ItemType = MyMovie.Library[MySprite.ItemName].Type;
                                    if (ItemType == LibraryItemTypes.Sound || ItemType == LibraryItemTypes.VoiceOver) {
                                        for (int m = 0; m < MySprite.Count; m++) {
                                            Frame State = MySprite[m];
                                            if (State.Play) {
                                                if (State.Loop) {
                                                    Code.Append("B+=\"if(IntTime==" + State.Time + "){SoundPlay(\\\"" + MySprite.ItemName + "\\\",true);}" + HED.ER + "\";" + HED.E);
                                                } else {
                                                    Code.Append("B+=\"if(IntTime==" + State.Time + "){SoundPlay(\\\"" + MySprite.ItemName + "\\\",false);}" + HED.ER + "\";" + HED.E);
                                                }
                                            } else {
                                                Code.Append("B+=\"if(IntTime==" + State.Time + "){SoundStop(\\\"" + MySprite.ItemName + "\\\");}" + HED.ER + "\";" + HED.E);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    Code.Append("B+=\"break;" + HED.ER + "\";" + HED.E);
                }
                Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }

			
            // Closes the block opened by the IntTime test.
            Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            // Update receives the time-unit step Span and the elapsed real time in seconds.
            if (!string.IsNullOrEmpty((string)MyMovie.OnUpdate)) {
                Code.Append("B+=\"" + GetFunctionName("Update") + "(Span,TSpan*.001);" + HED.ER + "\";" + HED.E);
            }
            // The readout goes to the element with id Debug. It shows the frame count, the time
            // units and 12*frames/units, the measured frames per second, and updates only while
            // CountTime is under 100 units, about 8.3 seconds of unclamped running.
            if (CountFrames) {
                Code.Append("B+=\"CountFrames++;" + HED.ER + "\";" + HED.E);
                Code.Append("B+=\"if(" + GetVariableName("Time") + "!=0&&CountTime<100){document.getElementById(\\\"Debug\\\").innerHTML=CountFrames+\\\" \\\"+CountTime.toFixed(2)+\\\" = \\\"+(12*CountFrames/CountTime).toFixed(4);}" + HED.ER + "\";" + HED.E);
            }
            // Schedules the next tick after SpanGap milliseconds and keeps the handle in Timer.
            // The early returns after scene changes skip this line, so the nested call's timer is
            // the only one left.
            Code.Append("B+=\"" + GetVariableName("Timer") + "=window.setTimeout(\\\"" + GetFunctionName("Loop") + "();\\\",SpanGap);" + HED.ER + "\";" + HED.E);
            if (HED.ShowErrors) {
                Code.Append("B+=\"" + GetVariableName("StackTrace") + "=\\\"Event\\\";" + HED.ER + "\";" + HED.E);
            }
            Code.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            // Code for every collected timeline is appended after the Loop function.
            Code.Append(LoopTimeline(SubTimelineNames, HED));
            return Code.ToString();
	    }
	}
}
