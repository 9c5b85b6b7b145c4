/*
 * Generates the browser script for every nested timeline used in a movie. FindLoopTimelines walks
 * sprites depth-first and collects each referenced timeline once, keyed by library item name.
 * LoopTimeline turns that collection into text. For each timeline it emits a show function, which
 * places every sprite for the parent's current time, and a hide function, which hides them all.
 * Each emitted line has the form B+="...";, so the output is script that appends more script to B.
 * CalculateRotate supplies the direction and adjusted end angle used when a sprite's angle is
 * interpolated between keyframes.
 */
namespace DalraNia.Exporters
{
    using System;
    using System.Collections.Generic;

    using Drarevex.Core;
    using Drarevex.Common.Animation;

    using Drarevex.Common.CustomValues;
    using Drarevex.Common;

    /// <summary>
    /// Represents a HTML exporter that can export a Movie to a target directory in a
    /// HTML format.
    /// </summary>
    internal partial class HTMLExporter {
        /// <summary>
        /// Adds to MyTimelines every timeline library item that a keyed sprite in Data's current
        /// scene refers to, then recurses into that timeline's own data, so timelines nested at any
        /// depth are gathered. Only CurrentScene is walked at each level, and a null CurrentScene
        /// adds nothing. Item names are looked up in MyMovie.Library at every level.
        /// </summary>
        private static void FindLoopTimelines(Movie MyMovie, TimelineData Data, Dictionary<string, TimelineData> MyTimelines) {
            if (Data.CurrentScene != null) {
                Sprite MySprite;
                ILibraryItem MyItem;
                for (int i = 0; i < Data.CurrentScene.LayerCount; i++) {
                    // Sprites are visited from the last index down; this only affects the order in
                    // which entries are added to the dictionary.
                    for (int j = Data.CurrentScene[i].Count - 1; j>=0; j--) {
                        MySprite = Data.CurrentScene[i][j];
                        
                        // A sprite counts only if it has at least one keyframe, names an item, and
                        // that name exists in the movie library; anything else is skipped before
                        // the library indexer is used.
                        if (MySprite.Count>0 && !String.IsNullOrEmpty(MySprite.ItemName) && MyMovie.Library.Contains(MySprite.ItemName)) {
                            MyItem = MyMovie.Library[MySprite.ItemName];

                            // The entry is added before the recursive call, and the ContainsKey
                            // check stops a collected timeline from being added or walked again.
                            // This also ends the recursion when a timeline contains itself,
                            // directly or through others. Timelines with no scenes are skipped.
                            if (MyItem.Type == LibraryItemTypes.Timeline && !MyTimelines.ContainsKey(MySprite.ItemName) && ((Timeline)MyItem).TimelineData.SceneCount > 0) {
                                MyTimelines.Add(MySprite.ItemName, ((Timeline)MyItem).TimelineData);
                                FindLoopTimelines(MyMovie, ((Timeline)MyItem).TimelineData, MyTimelines);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the script text for all collected timelines. It emits RotateAP first, then for
        /// each timeline a ShowTimeline function and a HideTimeline function. ShowTimeline takes
        /// the parent's rectangle, opacity and angle. Sprite ids are formed the same way in both
        /// functions, so HideTimeline reaches the same elements that ShowTimeline positions.
        /// </summary>
        private static String LoopTimeline(Dictionary<string, TimelineData> MyTimelines, HTMLExporterDetails HED) {
            // The first emitted function, RotateAP, rotates (X,Y) about (OX,OY) by Angle degrees:
            // it shifts the point to the origin, applies the rotation with cos and sin, and shifts
            // it back. For example, (10,0) rotated about (0,0) by 90 gives roughly (0,10).
            HCStringBuilder MyBuilder = new HCStringBuilder();

            //Rotate Around Point Function
            MyBuilder.Append("B+=\"function " + GetFunctionName("RotateAP") + "(X,Y,OX,OY,Angle){X-=OX;Y-=OY;var r=Angle*(Math.PI/180);var ct=Math.cos(r);var st=Math.sin(r);var x=ct*X-st*Y;var y=st*X+ct*Y;var Point=new Object();Point.X=x+OX;Point.Y=y+OY;return Point;}" + HED.ER + "\";" + HED.E);

            //Build Tiemlines
            foreach (KeyValuePair<String, TimelineData> TimelineEntry in MyTimelines) {
                String ItemName = TimelineEntry.Key;
                TimelineData Data = TimelineEntry.Value;

                // MultiX and MultiY scale ZoomX and ZoomY into the width and height arguments,
                // 100 for every item, buttons included.
                int MultiX = 100;
                int MultiY = 100;
                
                //Timeline Show Function Header
                if (HasPivot) {
                    // With pivot support the show function takes two extra parameters, CAngle and
                    // CRadius. Every ShowTimeline call emitted below must pass its arguments in
                    // this order, ending with the pivot pair whenever HasPivot is set.
                    MyBuilder.Append("B+=\"function " + GetFunctionName("ShowTimeline" + ItemName) + "(Span,MovieSpeed,ParentId,X,Y,Width,Height,Opacity,Angle,CAngle,CRadius){" + HED.ER + "\";" + HED.E);
                } else {
                    MyBuilder.Append("B+=\"function " + GetFunctionName("ShowTimeline" + ItemName) + "(Span,MovieSpeed,ParentId,X,Y,Width,Height,Opacity,Angle){" + HED.ER + "\";" + HED.E);
                }

                if (HasPivot) {
                    // When a radius is given, the parent's centre is first moved CRadius along the
                    // direction CAngle+Angle, converted with the Rad variable. The whole timeline
                    // is therefore offset around its pivot before CX and CY are computed.
                    MyBuilder.Append("B+=\"if(CRadius>0){var CA=(CAngle+Angle)*" + GetVariableName("Rad") + ";X+=CRadius*Math.cos(CA);Y+=CRadius*Math.sin(CA);}" + HED.ER + "\";" + HED.E);
                }

                // CX,CY is the top-left corner of the rectangle centred on X,Y with the given
                // Width and Height.
                MyBuilder.Append("B+=\"var CX=X-(Width*.5),CY=Y-(Height*.5);" + HED.ER + "\";" + HED.E);
                // CW and CH are the factors from this timeline's own Width and Height to the size
                // it is drawn at. For example, Width 200 on a timeline 100 wide gives CW=2, so a
                // sprite at frame X 30 lands at CX+60. CR reuses the horizontal factor for pivot
                // radii.
                MyBuilder.Append("B+=\"var CW=Width/"+Data.Width+",CH=Height/"+Data.Height+",CR=CW;" + HED.ER + "\";" + HED.E);
                MyBuilder.Append("B+=\"var NX,NY,NA,Point;" + HED.ER + "\";" + HED.E);

                // TTime is the time stored on the parent's Details object, which is looked up by
                // id; every keyframe range below is tested against it. The escaped quotes in the
                // C# become escaped quotes inside the appended string.
                MyBuilder.Append("B+=\"var TTime=window[ParentId+\\\"Details\\\"].Time;" + HED.ER + "\";" + HED.E);
                // Opacity arrives as a percentage and is turned into a fraction here. Each sprite
                // then multiplies it by its own frame opacity. A parent at 50 and a frame at 80
                // pass 40 to a nested timeline, so nested fades compound.
                MyBuilder.Append("B+=\"Opacity*=.01;" + HED.ER + "\";" + HED.E);


                //Show Reoccuring Sprites
                String SpriteId;
                // Scenes, layers and sprites are filtered here by the same rules as in the hide
                // loop further down, so both functions address the same set of elements.
                for (int SceneId = 0; SceneId < Data.SceneCount; SceneId++) {
                    Scene MyScene = Data[SceneId];

                    // Layers are walked from the highest index down, and layers without visible
                    // sprites are skipped entirely.
                    for (int LayerId = MyScene.LayerCount - 1; LayerId >= 0; LayerId--) {
                        if (MyScene[LayerId].HasVisibleSprites()) {
                            for (int SpriteCount = MyScene[LayerId].Count - 1; SpriteCount >= 0; SpriteCount--) {
                                Sprite MySprite = MyScene[LayerId][SpriteCount];

                                if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && Data.Library.Contains(MySprite.ItemName)) {
                                    ILibraryItem MyItem = Data.Library[MySprite.ItemName];

                                    // Comment item types produce no script.
                                    if (MyItem.Type != LibraryItemTypes.Comment && MyItem.Type != LibraryItemTypes.TimeComment && MyItem.Type != LibraryItemTypes.SoLComment) {
                                        // The id joins the scene, layer and sprite indices: scene
                                        // 0, layer 2, sprite 1 gives C0L2S1. At run time it is
                                        // appended to ParentId, so the ids of nested timelines
                                        // build up by concatenation.
                                        SpriteId = 'C' + SceneId.ToString() + 'L' + LayerId.ToString() + 'S' + SpriteCount.ToString();

                                        //Hide At Beginning or If Missing First Key
                                        if (MySprite[0].Time > 0) {
                                            // If the first keyframe starts after time zero, the
                                            // sprite is hidden for every time before it.
                                            MyBuilder.Append("B+=\"if(TTime<" + MySprite[0].Time + "){" + GetFunctionName("HideSprite") + "(" + (byte)GetShowHideType(MyItem) + ",window[ParentId+\\\"" + SpriteId + "\\\"]);}" + HED.ER + "\";" + HED.E);
                                        }

                                        //Loop Keys
                                        for (int KeyCount = 0; KeyCount < MySprite.Count; KeyCount++) {
                                            // Each keyframe covers the half-open range from its
                                            // own time up to the next keyframe's time, and the
                                            // last keyframe covers everything from its time
                                            // onward. A keyframe at time zero omits the lower
                                            // bound, so a single key at zero becomes if(true).
                                            Frame MyFrame = MySprite[KeyCount];
                                            Frame NextFrame = null;

                                            if (KeyCount < MySprite.Count - 1) {
                                                NextFrame = MySprite[KeyCount + 1];
                                            }
                                            
                                            //If Not Last Frame: Transition To
                                            if (NextFrame != null) {
                                                //Transition Start
                                                if (MyFrame.Time == 0) {
                                                    // Opens the range test. The matching closing brace
                                                    // is emitted after the draw or hide call at the end
                                                    // of this key's iteration, so the whole block forms
                                                    // one appended line.
                                                    MyBuilder.Append("B+=\"if(TTime<" + NextFrame.Time + "){");
                                                } else {
                                                    MyBuilder.Append("B+=\"if(TTime>=" + MyFrame.Time + "&&TTime<" + NextFrame.Time + "){");
                                                }

                                                // Pos is the linear progress through the range: with
                                                // keys at 10 and 30 and TTime 15,
                                                // Pos=(15-10)/20=0.25. It is computed only when the
                                                // frame transitions and HasMoved reports a change.
                                                // The interpolated arguments below all read it.
                                                if (MyFrame.Transition && HasMoved(MyFrame, NextFrame)) {
                                                    //Transition
                                                    MyBuilder.Append("Pos=(TTime-" + MyFrame.Time + ")/" + (NextFrame.Time - MyFrame.Time) + ";");

                                                    // Full-strength easing replaces Pos with the easing
                                                    // function's result. A partial strength blends
                                                    // linear and eased progress: with strength 40, Pos
                                                    // becomes 0.6*Pos+0.4*Ease(Pos). A strength of zero,
                                                    // or no easing type, leaves Pos linear.
                                                    if (MyFrame.EasingType != EasingTypes.None && MyFrame.EasingStrength == 100) {
                                                        MyBuilder.Append("Pos=" + GetFunctionName(MyFrame.EasingType.ToString()) + "(Pos);");
                                                    } else
                                                        if (MyFrame.EasingType != EasingTypes.None && MyFrame.EasingStrength > 0) {
                                                            MyBuilder.Append("Pos=(" + (1.0 - 0.01 * MyFrame.EasingStrength) + "*Pos)+(" + 0.01 * MyFrame.EasingStrength + "*" + GetFunctionName(MyFrame.EasingType.ToString()) + "(Pos));");
                                                        }
                                                }
                                            } else {
                                                //Not Transition - No Next Frame
                                                if (MyFrame.Time == 0) {
                                                    // The last keyframe has no upper bound.
                                                    MyBuilder.Append("B+=\"if(true){");
                                                } else {
                                                    MyBuilder.Append("B+=\"if(TTime>=" + MyFrame.Time + "){");
                                                }
                                            }

                                            // Visible frames compute a position and call a draw
                                            // function. An invisible frame emits HideSprite for
                                            // its whole range instead, so a sprite can vanish
                                            // between keys.
                                            if (MyFrame.Visible) {
                                                //Calculate X/Y Of Sprite
                                                if (NextFrame == null || !MyFrame.Transition) {
                                                    //Not Transition to next frame
                                                    MyBuilder.Append("NX=CX+(CW*" + ToDoubleString(MyFrame.X) + ");NY=CY+(CH*" + ToDoubleString(MyFrame.Y) + ");");
                                                } else {
                                                    // A curved path is used only when the frame has a
                                                    // nonzero Curve, UseTimeline is set, and the two
                                                    // keys are at different points. Otherwise CurveDone
                                                    // stays false and the straight-line interpolation
                                                    // below runs.
                                                    bool CurveDone = false;

                                                    //Curve
                                                    if (MyFrame.Curve != 0 && NextFrame != null && MyFrame.UseTimeline) {
                                                        if (MyFrame.X != NextFrame.X || MyFrame.Y != NextFrame.Y) {
                                                            // GetCurve supplies an arc between the two keys. The
                                                            // emitted code sweeps the angle from StartAngle by
                                                            // Pos*SweepAngle and converts it with the Rad
                                                            // variable. It then places the sprite at Center plus
                                                            // Radius in that direction, in timeline units scaled
                                                            // by CW and CH.
                                                            CurveDetails MyCurve = CurveDetails.GetCurve(MyFrame.X, MyFrame.Y, NextFrame.X, NextFrame.Y, MyFrame.Curve);

                                                            //Calculate Current Angle
                                                            MyBuilder.Append("NA=(" + ToDoubleString(MyCurve.StartAngle) + "+(Pos*" + ToDoubleString(MyCurve.SweepAngle) + "))*" + GetVariableName("Rad") + ";");

                                                            //Calculate X/Y
                                                            MyBuilder.Append("NX=CX+(CW*(" + ToDoubleString(MyCurve.Center.X) + "+(" + ToDoubleString(MyCurve.Radius) + "*Math.cos(NA))));");
                                                            MyBuilder.Append("NY=CY+(CH*(" + ToDoubleString(MyCurve.Center.Y) + "+(" + ToDoubleString(MyCurve.Radius) + "*Math.sin(NA))));");

                                                            CurveDone = true;
                                                        }
                                                    }

                                                    //No Curve Available - Transition
                                                    if (!CurveDone) {
                                                        // For straight-line movement, an axis that does not
                                                        // change is emitted as a constant. Otherwise it is
                                                        // the start value plus Pos times the difference: X
                                                        // from 20 to 60 gives 20+(Pos*40).
                                                        if (MyFrame.X == NextFrame.X) {
                                                            MyBuilder.Append("NX=CX+(CW*" + ToDoubleString(MyFrame.X) + ");");
                                                        } else {
                                                            MyBuilder.Append("NX=CX+(CW*(" + ToDoubleString(MyFrame.X) + "+(Pos*" + ToDoubleString((NextFrame.X - MyFrame.X)) + ")));");
                                                        }
                                                        if (MyFrame.Y == NextFrame.Y) {
                                                            MyBuilder.Append("NY=CY+(CH*" + ToDoubleString(MyFrame.Y) + ");");
                                                        } else {
                                                            MyBuilder.Append("NY=CY+(CH*(" + ToDoubleString(MyFrame.Y) + "+(Pos*" + ToDoubleString((NextFrame.Y - MyFrame.Y)) + ")));");
                                                        }
                                                    }
                                                }

                                                //Rotate Around
                                                MyBuilder.Append("if(Angle!=0){Point=" + GetFunctionName("RotateAP") + "(NX,NY,X,Y,Angle);NX=Point.X;NY=Point.Y;}");

                                                //Start Draw Function
                                                if (MyItem.Type == LibraryItemTypes.Timeline) {
                                                    // Just before this, NX,NY have been rotated about
                                                    // the parent centre X,Y by the parent Angle through
                                                    // RotateAP, a step skipped when Angle is zero.
                                                    // Nested timelines receive ParentId plus their own
                                                    // id and a speed multiplied by the parent's
                                                    // Details.Speed. Other items go through ShowSprite
                                                    // with their show/hide type.
                                                    MyBuilder.Append(GetFunctionName("ShowTimeline" + MySprite.ItemName) + "(Span,MovieSpeed*window[ParentId+\\\"Details\\\"].Speed,ParentId+\\\"" + SpriteId + "\\\"");
                                                } else {
                                                    MyBuilder.Append(GetFunctionName("ShowSprite") + "(" + (byte)GetShowHideType(MyItem) + ",window[ParentId+\\\"" + SpriteId + "\\\"]");
                                                }

                                                // Without a transition, every argument is a constant
                                                // taken from the current keyframe.
                                                if (NextFrame == null || !MyFrame.Transition) {
                                                    //Not Transition - X/Y Done By Function Above
                                                    MyBuilder.Append(",NX,NY");

                                                    // Unless the item allows flipping, zoom is made
                                                    // positive with Math.Abs, so a negative zoom scales
                                                    // the sprite without mirroring it. A zoom of 1.5
                                                    // gives CW*150 as the width.
                                                    if (!MyItem.AllowFlip) {
                                                        MyBuilder.Append(",CW*" + ToDoubleString(Math.Abs(MyFrame.ZoomX) * MultiX) + ",CH*" + ToDoubleString(Math.Abs(MyFrame.ZoomY) * MultiY));
                                                    } else {
                                                        MyBuilder.Append(",CW*" + ToDoubleString(MyFrame.ZoomX * MultiX) + ",CH*" + ToDoubleString(MyFrame.ZoomY * MultiY));
                                                    }

                                                    MyBuilder.Append(",Opacity*" + MyFrame.Opacity);

                                                    //Rotation/Rotation Direction
                                                    if (MyItem.RotateDivision == 360) {
                                                        // A rotate division of 360 passes a fixed angle of
                                                        // zero. A division of 90 routes the summed angle
                                                        // through ToNinety. Any other value passes the
                                                        // parent angle plus the frame angle.
                                                        MyBuilder.Append(",0");
                                                    } else if (MyItem.RotateDivision == 90) {
                                                        MyBuilder.Append("," + GetFunctionName("ToNinety") + "(Angle+" + MyFrame.Angle + ")");
                                                    } else {
                                                        MyBuilder.Append(",Angle+" + ToDoubleString(MyFrame.Angle));
                                                    }

                                                    // Skew values are passed only to non-timeline items,
                                                    // because the ShowTimeline parameter list has no
                                                    // skew parameters.
                                                    if (HasSkew && MyItem.Type != LibraryItemTypes.Timeline) {
                                                        MyBuilder.Append("," + MyFrame.SkewX);
                                                        MyBuilder.Append("," + MyFrame.SkewY);
                                                    }

                                                    // The pivot pair matches the CAngle,CRadius
                                                    // parameters of ShowTimeline, with the radius scaled
                                                    // by CR.
                                                    if (HasPivot) {
                                                        MyBuilder.Append("," + ToDoubleString(MyFrame.CAngle));
                                                        MyBuilder.Append(",CR*" + ToDoubleString(MyFrame.CRadius));
                                                    }
                                                } else {
                                                    //Transition - X/Y Done By Function Above
                                                    MyBuilder.Append(",NX,NY");

                                                    // During a transition each argument is either the
                                                    // start value, when both keys agree, or the start
                                                    // value plus Pos times the difference. With
                                                    // AllowFlip off, both ends are made positive first,
                                                    // so a zoom from -2 to 1 interpolates from 200 to
                                                    // 100.
                                                    if (!MyItem.AllowFlip) {
                                                        if (MyFrame.ZoomX == NextFrame.ZoomX) {
                                                            MyBuilder.Append(",CW*" + ToDoubleString(Math.Abs(MyFrame.ZoomX) * MultiX));
                                                        } else {
                                                            MyBuilder.Append(",CW*(" + ToDoubleString(Math.Abs(MyFrame.ZoomX) * MultiX) + "+(Pos*" + ToDoubleString(Math.Abs(NextFrame.ZoomX) * MultiX - Math.Abs(MyFrame.ZoomX) * MultiX) + "))");
                                                        }

                                                        if (MyFrame.ZoomY == NextFrame.ZoomY) {
                                                            MyBuilder.Append(",CH*" + ToDoubleString(Math.Abs(MyFrame.ZoomY) * MultiY));
                                                        } else {
                                                            MyBuilder.Append(",CH*(" + ToDoubleString(Math.Abs(MyFrame.ZoomY) * MultiY) + "+(Pos*" + ToDoubleString(Math.Abs(NextFrame.ZoomY) * MultiY - Math.Abs(MyFrame.ZoomY) * MultiY) + "))");
                                                        }
                                                    } else {
                                                        if (MyFrame.ZoomX == NextFrame.ZoomX) {
                                                            MyBuilder.Append(",CW*" + ToDoubleString(MyFrame.ZoomX * MultiX));
                                                        } else {
                                                            MyBuilder.Append(",CW*(" + ToDoubleString(MyFrame.ZoomX * MultiX) + "+(Pos*" + ToDoubleString((NextFrame.ZoomX * MultiX) - (MyFrame.ZoomX * MultiX)) + "))");
                                                        }

                                                        if (MyFrame.ZoomY == NextFrame.ZoomY) {
                                                            MyBuilder.Append(",CH*" + ToDoubleString(MyFrame.ZoomY * MultiY));
                                                        } else {
                                                            MyBuilder.Append(",CH*(" + ToDoubleString(MyFrame.ZoomY * MultiY) + "+(Pos*" + ToDoubleString((NextFrame.ZoomY * MultiY) - (MyFrame.ZoomY * MultiY)) + "))");
                                                        }
                                                    }

                                                    if (MyFrame.Opacity == NextFrame.Opacity) {
                                                        MyBuilder.Append(",Opacity*" + MyFrame.Opacity);
                                                    } else {
                                                        // The opacity difference is taken between integer
                                                        // casts of both keys' opacity.
                                                        MyBuilder.Append(",Opacity*(" + MyFrame.Opacity + "+(Pos*" + ToDoubleString((int)NextFrame.Opacity - (int)MyFrame.Opacity) + "))");
                                                    }

                                                    // CalculateRotate picks the direction and may move
                                                    // EndAngle by 360, so that plain interpolation from
                                                    // the frame angle turns the chosen way. StartAngle
                                                    // is passed by reference, but only EndAngle is
                                                    // changed there.
                                                    double EndAngle = NextFrame.Angle;
                                                    double StartAngle = MyFrame.Angle;
                                                    bool Clockwise = CalculateRotate(MyFrame.RotateDir, ref StartAngle, ref EndAngle);

                                                    // A scrolling text box always gets an angle of zero
                                                    // during a transition.
                                                    if (MyItem.Type == LibraryItemTypes.TextBox && ((TextBox)MyItem).Scroll) {
                                                        //Text Scrolling
                                                        MyBuilder.Append(",0");
                                                    } else

                                                        //Rotation/Direction
                                                        if (MyItem.RotateDivision == 0) {
                                                            //No Rotation
                                                            if (MyFrame.Rotations == 0) {
                                                                // With RotateDivision zero and no extra turns, the
                                                                // angle interpolates from the frame angle to the
                                                                // adjusted EndAngle, or stays constant when the two
                                                                // are equal.
                                                                if (MyFrame.Angle == EndAngle) {
                                                                    MyBuilder.Append(",Angle+" + ToDoubleString(MyFrame.Angle));
                                                                } else {
                                                                    MyBuilder.Append(",Angle+" + ToDoubleString(MyFrame.Angle) + "+(Pos*" + ToDoubleString(EndAngle - MyFrame.Angle) + ")");
                                                                }
                                                            } else { //Fixed Rotation
                                                                // With extra turns, Rotations*360 is added when
                                                                // clockwise and subtracted otherwise. From 0 to 90
                                                                // clockwise with 2 turns, the span is 90+720=810
                                                                // degrees.
                                                                if (Clockwise) {
                                                                    MyBuilder.Append(",Angle+" + ToDoubleString(MyFrame.Angle) + "+(Pos*" + ToDoubleString(EndAngle + (MyFrame.Rotations * 360) - MyFrame.Angle) + ")");
                                                                } else {
                                                                    MyBuilder.Append(",Angle+" + ToDoubleString(MyFrame.Angle) + "+(Pos*" + ToDoubleString(EndAngle - (MyFrame.Rotations * 360) - MyFrame.Angle) + ")");
                                                                }
                                                            }
                                                        } else { //Rotation:90
                                                            // Any nonzero RotateDivision takes this branch and
                                                            // feeds the interpolated angle through ToNinety.
                                                            // Here the direction of the extra turns comes from
                                                            // the frame's RotateDir being Clockwise, not from
                                                            // the CalculateRotate result.
                                                            if (MyFrame.Rotations == 0) {
                                                                //No Fixed Rotation
                                                                if (MyFrame.Angle == EndAngle) {
                                                                    MyBuilder.Append("," + GetFunctionName("ToNinety") + "(Angle+" + MyFrame.Angle + ")");
                                                                } else {
                                                                    MyBuilder.Append("," + GetFunctionName("ToNinety") + "(Angle+" + MyFrame.Angle + "+(Pos*" + ToDoubleString(EndAngle - MyFrame.Angle) + "))");
                                                                }
                                                            }else if (MyFrame.RotateDir == RotationDirection.Clockwise) {
                                                                //Fixed Rotation Clockwise
                                                                MyBuilder.Append("," + GetFunctionName("ToNinety") + "(Angle+" + MyFrame.Angle + "+(Pos*" + ToDoubleString(EndAngle + (MyFrame.Rotations * 360) - MyFrame.Angle) + "))");
                                                            } else {
                                                                //Fixed Rotation Anticlockwise
                                                                MyBuilder.Append("," + GetFunctionName("ToNinety") + "(Angle+" + MyFrame.Angle + "+(Pos*" + ToDoubleString(EndAngle - (MyFrame.Rotations * 360) - MyFrame.Angle) + "))");
                                                            }
                                                        }

                                                    if (HasSkew && MyItem.Type != LibraryItemTypes.Timeline) {

                                                        // Skew interpolates per axis in the same way as
                                                        // position, again only for non-timeline items.
                                                        if (NextFrame.SkewX == MyFrame.SkewX) {
                                                            MyBuilder.Append("," + MyFrame.SkewX);
                                                        } else {
                                                            MyBuilder.Append("," + MyFrame.SkewX + "+(Pos*" + ((NextFrame.SkewX) - (MyFrame.SkewX)) + ")");
                                                        }

                                                        if (NextFrame.SkewY == MyFrame.SkewY) {
                                                            MyBuilder.Append("," + MyFrame.SkewY);
                                                        } else {
                                                            MyBuilder.Append("," + MyFrame.SkewY + "+(Pos*" + ((NextFrame.SkewY) - (MyFrame.SkewY)) + ")");
                                                        }
                                                    }

                                                    if (HasPivot) {

                                                        // Pivot angle and radius interpolate like the other
                                                        // values, and the radius is scaled by CR as in the
                                                        // static case.
                                                        if (NextFrame.CAngle == MyFrame.CAngle) {
                                                            MyBuilder.Append("," + ToDoubleString(MyFrame.CAngle));
                                                        } else {
                                                            MyBuilder.Append("," + ToDoubleString(MyFrame.CAngle) + "+(Pos*" + ToDoubleString(NextFrame.CAngle - MyFrame.CAngle) + ")");
                                                        }

                                                        if (NextFrame.CRadius == MyFrame.CRadius) {
                                                            MyBuilder.Append(",CR*" + ToDoubleString(MyFrame.CRadius));
                                                        } else {
                                                            MyBuilder.Append(",CR*(" + ToDoubleString(MyFrame.CRadius) + "+(Pos*" + ToDoubleString(NextFrame.CRadius - MyFrame.CRadius) + "))");
                                                        }
                                                    }
                                                }

                                                // FontBorderParams appends further arguments for the
                                                // item before the call is closed.
                                                MyBuilder.Append(FontBorderParams(MyItem, null));

                                                //End Draw Function
                                                MyBuilder.Append(");");

                                                //Inner Sprite
                                                if (MyItem.Type == LibraryItemTypes.InnerSprite) {
                                                    // Inner sprites also have their ISUpdate function
                                                    // called after being drawn, with the combined id and
                                                    // speed.
                                                    MyBuilder.Append(GetFunctionName("ISUpdate" + MySprite.ItemName) + "(ParentId+\\\"" + SpriteId + "\\\",Span,MovieSpeed*window[ParentId+\\\"Details\\\"].Speed);");
                                                }
                                            } else {
                                                //Sprite Invisible On Frame - Hide
                                                MyBuilder.Append(GetFunctionName("HideSprite") + "(" + (byte)GetShowHideType(MyItem) + ",window[ParentId+\\\"" + SpriteId + "\\\"]);");
                                            }

                                            //End if(TTime>=FrameTime){ OR if(TTime<FrameTime&&TTime>=FrameTime){
                                            MyBuilder.Append("}" + HED.ER + "\";" + HED.E);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //End Timeline Update Function
                MyBuilder.Append("B+=\"" + GetFunctionName("TUpdate" + ItemName) + "(ParentId,Span,MovieSpeed);" + HED.ER + "\";" + HED.E);
                // Just before this brace, the show function ends by calling TUpdate for this
                // timeline with the unchanged ParentId, Span and MovieSpeed.
                MyBuilder.Append("B+=\"}" + HED.ER + "\";" + HED.E);

                //Timeline Hide Function
                MyBuilder.Append("B+=\"function " + GetFunctionName("HideTimeline" + ItemName) + "(ParentId){" + HED.ER + "\";" + HED.E);

                // The hide function hides every element the show function can touch, using the
                // same filters and the same index-based ids.
                for (int i = 0; i < Data.SceneCount; i++) {
                    Scene MyScene = Data[i];

                    for (int j = MyScene.LayerCount - 1; j >= 0; j--) {
                        if (MyScene[j].HasVisibleSprites()) {
                            for (int k = MyScene[j].Count - 1; k >= 0; k--) {
                                Sprite MySprite = MyScene[j][k];

                                if (MySprite.Count > 0 && !String.IsNullOrEmpty(MySprite.ItemName) && Data.Library.Contains(MySprite.ItemName)) {
                                    ILibraryItem MyItem = Data.Library[MySprite.ItemName];

                                    if (MyItem.Type != LibraryItemTypes.Comment && MyItem.Type != LibraryItemTypes.TimeComment && MyItem.Type != LibraryItemTypes.SoLComment) {
                                        SpriteId = 'C' + i.ToString() + 'L' + j.ToString() + 'S' + k.ToString();

                                        // Each hide is a separate appended line, and nested
                                        // timeline items are also hidden through HideSprite with
                                        // their show/hide type.
                                        MyBuilder.Append("B+=\"" + GetFunctionName("HideSprite") + "(" + (byte)GetShowHideType(MyItem) + ",window[ParentId+\\\"" + SpriteId + "\\\"]);" + HED.ER + "\";" + HED.E);
                                    }
                                }
                            }
                        }
                    }
                }

                MyBuilder.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }

            // The result contains RotateAP once, followed by the show and hide functions of every
            // collected timeline. An empty dictionary still yields RotateAP.
            return MyBuilder.ToString();
        }

        /// <summary>
        /// Chooses the rotation direction for a keyframe transition and adjusts EndAngle so that
        /// moving linearly from StartAngle to EndAngle turns that way. Clockwise forces increasing
        /// angles. Shortest and Longest compare the direct difference with the difference going the
        /// other way round the circle. Any other value leaves Clockwise false.
        /// </summary>
        private static bool CalculateRotate(RotationDirection RotateDir, ref double StartAngle, ref double EndAngle) {
            double AngleDif = 0, AngleDifAlt = 0;
            double MovieAngle = StartAngle;
            bool Clockwise = false;

            switch (RotateDir) {
                case RotationDirection.Clockwise:
                    Clockwise = true;
                    break;
                case RotationDirection.Shortest:
                    // Shortest with EndAngle above StartAngle: from 10 to 350 the direct
                    // difference is 340 and the other way is 10-(350-360)=20, so Clockwise is
                    // false and the turn goes downward.
                    if (EndAngle > StartAngle) {
                        AngleDif = (EndAngle - StartAngle);
                        AngleDifAlt = StartAngle - (EndAngle - 360);

                        Clockwise = AngleDif < AngleDifAlt;
                    } else {
                        // From 350 to 10 the direct difference is 340 and the other way is
                        // 10-(350-360)=20, so Clockwise is true.
                        AngleDif = (StartAngle - EndAngle);
                        AngleDifAlt = EndAngle - (StartAngle - 360);

                        Clockwise = AngleDif > AngleDifAlt;
                    }
                    break;
                case RotationDirection.Longest:
                    // Longest inverts the comparisons of Shortest, so the larger of the two arcs
                    // is chosen.
                    if (EndAngle > StartAngle) {
                        AngleDif = (EndAngle - StartAngle);
                        AngleDifAlt = StartAngle - (EndAngle - 360);

                        Clockwise = AngleDif > AngleDifAlt;
                    } else {
                        AngleDif = (StartAngle - EndAngle);
                        AngleDifAlt = EndAngle - (StartAngle - 360);

                        Clockwise = AngleDif < AngleDifAlt;
                    }
                    break;
            }

            // Clockwise motion needs EndAngle at or above the start, so a smaller one is raised by
            // 360: 350 to 10 becomes 350 to 370, a 20 degree turn. Anticlockwise motion lowers a
            // larger EndAngle by 360: 10 to 350 becomes 10 to -10.
            if (Clockwise) {
                if (EndAngle < MovieAngle) {
                    EndAngle = EndAngle + 360;
                }
            } else {
                if (EndAngle > MovieAngle) {
                    EndAngle = EndAngle - 360;
                }
            }

            return Clockwise;
        }
    }
}
