/*
 * Emits, as one string, generator-script statements that append browser code to a variable B. The
 * appended code holds the functions named by GetFunctionName for ShowSprite, HideSprite, LoadScene
 * and ShowScene, plus NextScene and PreviousScene when the movie has several scenes. Text inside
 * B+="..." becomes the produced code. Bare statements such as if(IE>-1&&IE<9){ run while B is
 * being built, so only one browser branch ends up in B. The Has... flags and MyMovie's settings
 * fix at export which parameters and steps exist. ShowSprite maps movie coordinates onto the page
 * per MyMovie.Scale, ShowScene places the scene container to match, and LoadScene switches scenes
 * and resets the timing state.
 */
using System;
using Drarevex.Common.Animation;
using Drarevex.Core;

namespace DalraNia.Exporters
{
    partial class HTMLExporter
    {
        /// <summary>
        /// Builds the whole generator text in one pass from the class flags and MyMovie. The
        /// produced ShowSprite's parameter list changes with HasSkew and HasPivot, so every caller
        /// of it must be generated with the same flag values, or later arguments land in the wrong
        /// parameters.
        /// </summary>
        private static string ShowHideSprite(Movie MyMovie, string Name,
            HTMLExporterDetails HED)
        {
            // Each Append adds one complete generator statement, so order here is order of
            // execution later. HED.ER always sits inside the quoted text just before its closing
            // quote, and HED.E follows each statement.
            HCStringBuilder MyString = new HCStringBuilder();
            // The parameter list is built piecewise: SkewX,SkewY and CAngle,CRadius are inserted
            // only when their flags are set, and FontSize,BorderWidth always come last. With only
            // HasPivot set, for example, a caller passes
            // (Type,Div,X,Y,Width,Height,Opacity,Angle,CAngle,CRadius,FontSize,BorderWidth). X and
            // Y are the element's centre, as the NewLeft step near the end shows.
            MyString.Append("B+=\"function " + GetFunctionName("ShowSprite") +
                "(Type,Div,X,Y,Width,Height,Opacity,Angle");
            if (HasSkew)
                MyString.Append(",SkewX,SkewY");
            if (HasPivot)
                MyString.Append(",CAngle,CRadius");
            MyString.Append(",FontSize,BorderWidth");
            // The produced function's opening brace goes into B here. Its closing brace is
            // appended after the Page-loading step, and everything between becomes the body of the
            // produced ShowSprite.
            MyString.Append("){" + HED.ER + "\";" + HED.E);

            // A zero opacity hides the element and returns at once, so nothing else about it is
            // recomputed or written on that call. The Hidden variable supplies the display value
            // for hiding, here and in HideSprite.
            MyString.Append("B+=\"if(Opacity==0){Div.style.display=" +
                GetVariableName("Hidden") + ";return;}" + HED.ER + "\";" + HED.E);

            // With a positive CRadius the centre orbits a pivot: the angle CAngle+Angle is
            // multiplied by the Rad variable before cos and sin, and X,Y move CRadius along that
            // direction. If CA comes out as 0 with CRadius 10, X grows by 10 and Y is unchanged.
            // This happens before scaling, so the offset is in movie units and is scaled together
            // with X,Y.
            if (HasPivot)
                MyString.Append("B+=\"if(CRadius>0){var CA=(CAngle+Angle)*" +
                    GetVariableName("Rad") + ";X+=CRadius*Math.cos(CA);Y+=CRadius*Math.sin(CA);}" +
                    HED.ER + "\";" + HED.E);

            // Style is never declared with var inside the produced function, so it lives outside
            // ShowSprite and persists between calls. Each call resets it here before filters and
            // transforms are appended to it.
            if (HasCustomStyles)
            {
                // Each \\\" in the C# source becomes \" in the generator text and a plain quote in
                // B, so the produced code reads the attribute literally named cstyle.
                MyString.Append("B+=\"var NewS=Div.getAttribute(\\\"cstyle\\\");" +
                    HED.ER + "\";" + HED.E);
                // A non-empty cstyle attribute seeds the style string. Otherwise Style starts as
                // an empty string, so a sprite with no flips, filters or transforms ends up with
                // an empty cssText.
                MyString.Append("B+=\"if(NewS){" + GetVariableName("Style") +
                    "=NewS;}else{" + GetVariableName("Style") + "=\\\"\\\";}" + HED.ER + "\";" + HED.E);
            }
            else
                MyString.Append("B+=\"" + GetVariableName("Style") + 
                    "=\\\"\\\";" + HED.ER + "\";" + HED.E);

            // Negative sizes mark a flip. The sign is stripped so all later arithmetic, including
            // font sizing and centring, sees positive sizes. The mirror is then expressed as a
            // filter on old Internet Explorer or as a transform elsewhere.
            if (HasFlipV || HasFlipH)
            {
                // The Width<0 block opens inside B here and is closed by a separate B+="}" after
                // the browser branches. The generator-level if/else between them must stay
                // balanced.
                MyString.Append("B+=\"if(Width<0){Width=-Width;" + HED.ER + "\";" + HED.E);
                // With HED.IsHTML5 set, the IE test is not emitted at all, and only the transform
                // path is written into B.
                if (!HED.IsHTML5)
                {
                    // This condition is evaluated by the generator script, not by the produced
                    // function, so IE must hold its value while B is built. IE values from 0 to 8
                    // take this branch; -1, or 9 and above, take the else branch.
                    MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                    // A mirror turns a rotation by a into one by -a, so Angle is negated here to
                    // keep a later rotation filter turning the same visible way as on unflipped
                    // sprites.
                    MyString.Append("B+=\"" + GetVariableName("Style") + "=" +
                        GetFunctionName("AddFilter") + "(" + GetVariableName("Style") +
                        ",\\\"BasicImage(mirror=1)\\\");Angle=-Angle;" + HED.ER + "\";" +
                        HED.E);
                    MyString.Append("}else{" + HED.E);
                }
                // Outside old Internet Explorer, the horizontal flip is a scaleX(-1) appended to
                // the transform part of Style through AddTransform. Angle keeps its sign on this
                // path.
                MyString.Append("B+=\"" + GetVariableName("Style") + "=" +
                    GetFunctionName("AddTransform") + "(" + GetVariableName("Style") +
                    ",\\\"scaleX(-1)\\\");" + HED.ER + "\";" + HED.E);

                if (!HED.IsHTML5)
                    MyString.Append("}" + HED.E);
                MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);

                // The vertical flip mirrors the Width handling step for step, with its own block
                // opened here and closed after the browser branches.
                MyString.Append("B+=\"if(Height<0){Height=-Height;" + HED.ER + "\";" + HED.E);
                if (!HED.IsHTML5)
                {
                    MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                    // In the BasicImage filter, rotation=2 is a half turn; combined with mirror=1
                    // it yields a vertical flip. Angle is negated for the same reason as in the
                    // horizontal case.
                    MyString.Append("B+=\"" + GetVariableName("Style") + "=" +
                        GetFunctionName("AddFilter") + "(" + GetVariableName("Style") +
                        ",\\\"BasicImage(rotation=2, mirror=1)\\\");Angle=-Angle;" + HED.ER + "\";" +
                        HED.E);
                    MyString.Append("}else{" + HED.E);
                }
                MyString.Append("B+=\"" + GetVariableName("Style") + "=" +
                    GetFunctionName("AddTransform") + "(" + GetVariableName("Style") +
                    ",\\\"scaleY(-1)\\\");" + HED.ER + "\";" + HED.E);
                if (!HED.IsHTML5)
                    MyString.Append("}" + HED.E);
                MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }

            // A negative FontSize asks for a size derived from the box: it is multiplied by
            // -min(Width/200,Height/50). For FontSize -10, Width 400 and Height 50, the factor is
            // -min(2,1) = -1, giving 10. This runs after the flip step, so the sizes are already
            // positive, and before scaling, so the result is scaled with everything else.
            MyString.Append("B+=\"if(FontSize<0){FontSize*=-Math.min(Width/200,Height/50);}" + HED.ER + "\";" + HED.E);

            // Converts movie coordinates to page pixels for the chosen scale mode. The movie's
            // width and height are written into the code as numbers, while PageWidth and
            // PageHeight are read each time ShowSprite runs. Modes with no case here, such as
            // TopLeft and None, leave X, Y, the sizes and FontSize as given.
            switch (MyMovie.Scale)
            {
                // Actual keeps the movie's own size and centres it. Without Clip, X grows by half
                // the spare width: with PageWidth 1000 and a movie width of 800, X gains 100, and
                // Y works the same with the heights. With Clip, ShowScene moves the container by
                // that offset instead.
                case MovieScale.Actual:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"X+=(" + GetVariableName("PageWidth") + "-" +
                                MyMovie.Width + ")/2;Y+=(" + GetVariableName("PageHeight") +
                                "-" + MyMovie.Height + ")/2;" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // These modes stretch to fill the page. X and Width use the horizontal ratio, Y
                // and Height the vertical one, and they ignore Clip. On a 1600x900 page with an
                // 800x600 movie, ScaleX is 2 and ScaleY is 1.5, so X 100 becomes 200 and Y 100
                // becomes 150.
                case MovieScale.Center:
                case MovieScale.Fixed:
                case MovieScale.Free:
                    {
                        MyString.Append("B+=\"var ScaleX=(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var ScaleY=(" + GetVariableName("PageHeight") +
                            "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        // Border width and font size grow only by the smaller of the two ratios,
                        // so in the 1600x900 example a 10 pixel font becomes 15 rather than 20.
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(ScaleX,ScaleY);" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X*=ScaleX;Y*=ScaleY;" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"BorderWidth*=" + GetVariableName("PScale") + ";FontSize*=" +
                            GetVariableName("PScale") + ";Width*=ScaleX;Height*=ScaleY;" +
                            HED.ER + "\";" + HED.E);
                        break;
                    }
                // Auto fits the whole movie inside the page using one ratio, the smaller of the
                // two. Without Clip it then centres the scaled movie on both axes. On a 1600x900
                // page with an 800x600 movie, PScale is 1.5 and the scaled movie is 1200x900, so X
                // 100 becomes (1600-1200)/2 + 150 = 350 and Y 100 becomes 0 + 150 = 150.
                case MovieScale.Auto:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";"+HED.E);
                        // In the fitting modes, Clip means only scaling is applied here, because
                        // the Clip branch of ShowScene places the container at the matching offset
                        // itself.
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (" + GetVariableName("PageWidth") +
                                " - (" + MyMovie.Width + " * " +
                                GetVariableName("PScale") + ")) / 2 + (X * " +
                                GetVariableName("PScale") + "); Y = (" + GetVariableName("PageHeight") +
                                " - (" + MyMovie.Height + " * " + GetVariableName("PScale") +
                                ")) / 2 + (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        // Sizes, border width and font size all use the same PScale, so every
                        // element keeps its aspect ratio.
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Hide uses the same fit ratio as Auto but never adds an offset. The scaled movie
                // therefore stays at the page's top left whether or not Clip is set, and its
                // ShowScene Clip branch sits at 0,0 to match.
                case MovieScale.Hide:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (X * " + GetVariableName("PScale") +
                                "); Y = (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Show fits like Auto but centres only horizontally. X gets (PageWidth -
                // Width*PScale)/2 added while Y is just scaled, which leaves the movie against the
                // top.
                case MovieScale.Show:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (" + GetVariableName("PageWidth") +
                                " - (" + MyMovie.Width + " * " +
                                GetVariableName("PScale") + ")) / 2 + (X * " +
                                GetVariableName("PScale") + "); Y = (Y * " +
                                GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Pan centres horizontally and pushes the movie to the bottom, because the
                // vertical offset is the full PageHeight - Height*PScale rather than half of it.
                // With a 900 pixel page and a scaled height of 600, Y gains 300.
                case MovieScale.Pan:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (" + GetVariableName("PageWidth") +
                                " - (" + MyMovie.Width + " * " +
                                GetVariableName("PScale") + ")) / 2 + (X * " +
                                GetVariableName("PScale") + "); Y = (" + GetVariableName("PageHeight") +
                                " - (" + MyMovie.Height + " * " + GetVariableName("PScale") +
                                ")) + (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanCenter keeps the movie at the left edge and centres it vertically: X is only
                // scaled, while Y gets half the spare height added.
                case MovieScale.PanCenter:
                    {
                        MyString.Append("B+=\"var " + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (X * " + GetVariableName("PScale") +
                                "); Y = (" + GetVariableName("PageHeight") +
                                " - (" + MyMovie.Height + " * " + GetVariableName("PScale") +
                                ")) / 2 + (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanLeft keeps the movie at the left edge and at the bottom: X is only scaled,
                // while Y gets the full spare height added.
                case MovieScale.PanLeft:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (X * " +GetVariableName("PScale") +
                                "); Y = (" + GetVariableName("PageHeight") +
                                " - (" + MyMovie.Height + " * " + GetVariableName("PScale") +
                                ")) + (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanRight places the movie against the right edge and the top: X gets the full
                // spare width added, and Y is only scaled.
                case MovieScale.PanRight:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (" + GetVariableName("PageWidth") +
                                " - (" + MyMovie.Width + " * " +
                                GetVariableName("PScale") + ")) + (X * " +
                                GetVariableName("PScale") + "); Y = (Y * " +
                                GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanAll places the movie against the right edge and centres it vertically, adding
                // the full spare width to X and half the spare height to Y.
                case MovieScale.PanAll:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (" + GetVariableName("PageWidth") +
                                " - (" + MyMovie.Width + " * " +
                                GetVariableName("PScale") + ")) + (X * " +
                                GetVariableName("PScale") + "); Y = (" + GetVariableName("PageHeight") +
                                " - (" + MyMovie.Height + " * " + GetVariableName("PScale") +
                                ")) / 2 + (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanAllUp places the movie in the bottom right corner, adding the full spare
                // width to X and the full spare height to Y.
                case MovieScale.PanAllUp:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.min(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        if (MyMovie.Clip)
                            MyString.Append("B+=\"X*=" + GetVariableName("PScale") + ";Y*=" +
                                GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        else
                            MyString.Append("B+=\"X = (" + GetVariableName("PageWidth") +
                                " - (" + MyMovie.Width + " * " +
                                GetVariableName("PScale") + ")) + (X * " +
                                GetVariableName("PScale") + "); Y = (" + GetVariableName("PageHeight") +
                                " - (" + MyMovie.Height + " * " + GetVariableName("PScale") +
                                ")) + (Y * " + GetVariableName("PScale") + ");" +
                                HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // The anchored modes from TopCenter to MiddleLeft never scale; they only shift,
                // and only without Clip. TopCenter adds half the spare width, for example
                // (1000-800)/2 = 100.
                case MovieScale.TopCenter:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"X+=(" + GetVariableName("PageWidth") +
                                "-" + MyMovie.Width + ")/2;" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // TopRight adds the whole spare width, so the movie's right edge meets the page's
                // right edge.
                case MovieScale.TopRight:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"X+=(" + GetVariableName("PageWidth") +
                                "-" + MyMovie.Width + ");" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MiddleRight adds the whole spare width to X and half the spare height to Y.
                case MovieScale.MiddleRight:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"X+=(" + GetVariableName("PageWidth") +
                                "-" + MyMovie.Width + ");Y+=(" + GetVariableName("PageHeight") +
                                "-" + MyMovie.Height + ")/2;" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // BottomRight adds both full spare amounts, which puts the movie in the page's
                // bottom right corner.
                case MovieScale.BottomRight:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"X+=(" + GetVariableName("PageWidth") +
                                "-" + MyMovie.Width + ");Y+=(" + GetVariableName("PageHeight") +
                                "-" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // BottomCenter adds half the spare width to X and the full spare height to Y.
                case MovieScale.BottomCenter:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"X+=(" + GetVariableName("PageWidth") +
                                "-" + MyMovie.Width + ")/2;Y+=(" + GetVariableName("PageHeight") +
                                "-" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // BottomLeft shifts only Y, by the full spare height, so the movie's bottom meets
                // the page's bottom.
                case MovieScale.BottomLeft:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"Y+=(" + GetVariableName("PageHeight") +
                                "-" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MiddleLeft shifts only Y, by half the spare height.
                case MovieScale.MiddleLeft:
                    {
                        if (!MyMovie.Clip)
                            MyString.Append("B+=\"Y+=(" + GetVariableName("PageHeight") +
                                "-" + MyMovie.Height + ")/2;" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // FullScreen covers the page with the larger ratio and adds no offset, so the
                // overflow on one axis is cut on the right or at the bottom by the container's
                // overflow:hidden. On a 1600x900 page with an 800x600 movie, PScale is 2, and the
                // movie spans 1600x1200, reaching 300 pixels below the page.
                case MovieScale.FullScreen:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(X*" + GetVariableName("PScale") +");Y=(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // The Move modes cover the page like FullScreen, ignore Clip, and shift by the
                // spare space, which is zero or negative on the overflowing axis. MoveMiddleLeft
                // keeps X at the left and centres Y. On a 1600x900 page with an 800x600 movie, the
                // spare height is 900-1200 = -300, so Y moves up by 150 and the overflow is split
                // between top and bottom.
                case MovieScale.MoveMiddleLeft:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(X*" + GetVariableName("PScale") +");Y=(" +
                            GetVariableName("PageHeight") + "-(" +
                            MyMovie.Height + "*" + GetVariableName("PScale") + "))/2+(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveBottomLeft adds the full spare height, so in the same example Y moves up by
                // 300 and only the top is cut off.
                case MovieScale.MoveBottomLeft:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(X*" + GetVariableName("PScale") + ");Y=(" +
                            GetVariableName("PageHeight") + "-(" +
                            MyMovie.Height + "*" + GetVariableName("PScale") + "))+(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveTopCenter centres horizontally and keeps the top edge, so a horizontal
                // overflow is shared between left and right.
                case MovieScale.MoveTopCenter:
                    {
                        MyString.Append("B+=\"var " + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(" + GetVariableName("PageWidth") +
                            "-(" + MyMovie.Width + "*" + GetVariableName("PScale") + "))/2+(X*" +
                            GetVariableName("PScale") + ");Y=(Y*" + GetVariableName("PScale") + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveMiddleCenter centres on both axes, so the overflow on whichever axis
                // overflows is split evenly between its two sides.
                case MovieScale.MoveMiddleCenter:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(" + GetVariableName("PageWidth") +
                            "-(" + MyMovie.Width + "*" + GetVariableName("PScale") + "))/2+(X*" +
                            GetVariableName("PScale") + ");Y=(" + GetVariableName("PageHeight") +
                            "-(" + MyMovie.Height + "*" + GetVariableName("PScale") + "))/2+(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveBottomCenter centres horizontally and aligns the movie's bottom with the
                // page's bottom.
                case MovieScale.MoveBottomCenter:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(" + GetVariableName("PageWidth") +
                            "-(" + MyMovie.Width + "*" + GetVariableName("PScale") + "))/2+(X*" +
                            GetVariableName("PScale") + ");Y=(" + GetVariableName("PageHeight") +
                            "-(" + MyMovie.Height + "*" + GetVariableName("PScale") + "))+(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveTopRight aligns the right edges and keeps the top; a negative spare width
                // moves X left, cutting the overflow off on the left.
                case MovieScale.MoveTopRight:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(" + GetVariableName("PageWidth") +
                            "-(" + MyMovie.Width + "*" + GetVariableName("PScale") + "))+(X*" +
                            GetVariableName("PScale") + ");Y=(Y*" + GetVariableName("PScale") + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveMiddleRight aligns the right edges and centres vertically.
                case MovieScale.MoveMiddleRight:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/"+MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");"+
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(" + GetVariableName("PageWidth") +
                            "-(" + MyMovie.Width + "*" + GetVariableName("PScale") + "))+(X*" +
                            GetVariableName("PScale")+");Y=(" + GetVariableName("PageHeight") +
                            "-(" + MyMovie.Height + "*" + GetVariableName("PScale") + "))/2+(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MoveBottomRight aligns the right and bottom edges, so any overflow is cut on the
                // left or at the top.
                case MovieScale.MoveBottomRight:
                    {
                        MyString.Append("B+=\"" + GetVariableName("PScale") + "=Math.max(" +
                            GetVariableName("PageWidth") + "/" + MyMovie.Width + "," +
                            GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"X=(" + GetVariableName("PageWidth") +
                            "-(" + MyMovie.Width + "*" + GetVariableName("PScale") + "))+(X*" +
                            GetVariableName("PScale") + ");Y=(" + GetVariableName("PageHeight") +
                            "-(" + MyMovie.Height + "*" + GetVariableName("PScale") + "))+(Y*" +
                            GetVariableName("PScale") + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"FontSize*=" + GetVariableName("PScale") +
                            ";BorderWidth*=" + GetVariableName("PScale") + ";Width*=" +
                            GetVariableName("PScale") + ";Height*=" +
                            GetVariableName("PScale") + ";" + HED.ER + "\";" + HED.E);
                        break;
                    }
            }

            // Opacity runs from 0 to 100. On old Internet Explorer it becomes an Alpha filter
            // carrying the same number. Elsewhere it is written later as style.opacity divided by
            // 100, so 40 becomes 0.4.
            if (HasOpacity)
            {
                MyString.Append("B+=\"if(Opacity<100){" + HED.ER + "\";" + HED.E);
                if (!HED.IsHTML5)
                {
                    MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                    // The quoting splices the runtime Opacity into the filter text, so an Opacity
                    // of 40 produces Alpha(opacity=40) in Style.
                    MyString.Append("B+=\"" + GetVariableName("Style") + "=" +
                        GetFunctionName("AddFilter") + "(" +
                        GetVariableName("Style") + ",\\\"Alpha(opacity=\\\"+Opacity+\\\")\\\");" +
                        HED.ER + "\";" + HED.E);
                    MyString.Append("}" + HED.E);
                }
                MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }
            // Skew values are in hundredths, so a SkewX of 50 becomes a shear factor of 0.5. Zero
            // on both axes adds nothing to Style.
            if (HasSkew)
            {
                MyString.Append("B+=\"if(SkewX!=0||SkewY!=0){" + HED.ER + "\";" + HED.E);
                if (!HED.IsHTML5)
                {
                    MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                    // The matrix filter with sizingMethod auto expand enlarges the box to hold the
                    // sheared shape, so the centre is pulled back by half the growth. Since the (1
                    // - 1) terms are zero, sx is |SkewX*.01|*Height/2 and sy is
                    // |SkewY*.01|*Width/2. With SkewX 50 and Height 100, X drops by 25.
                    MyString.Append("B+=\"var c = Math.abs(SkewX*.01);var sx = (1 - 1) * (Width/2) + " +
                        "c * (Height/2);var b = Math.abs(SkewY*.01);var sy = b * (Width/2) + " +
                        "(1 - 1) * (Height/2);X-=sx;Y-=sy;" + GetVariableName("Style") + "=" +
                        GetFunctionName("AddFilter") + "(" + GetVariableName("Style") + ",\\\"matrix(" +
                        "M11=1,M12=\\\"+(SkewX*.01)+\\\",M21=\\\"+(SkewY*.01)+\\\",M22=1,sizingMethod='auto expand')\\\");" + 
                        HED.ER + "\";" + HED.E);
                    MyString.Append("}else{" + HED.E);
                }
                // CSS matrix(a,b,c,d,e,f) maps x' = a*x + c*y + e and y' = b*x + d*y + f. Placing
                // SkewY*.01 at b and SkewX*.01 at c shears x by SkewX and y by SkewY, and the
                // trailing zeros add no translation.
                MyString.Append("B+=\"" + GetVariableName("Style") + "=" +
                    GetFunctionName("AddTransform") + "(" + GetVariableName("Style") +
                    ",\\\"matrix(1,\\\"+(SkewY*.01)+\\\",\\\"+(SkewX*.01)+\\\",1,0,0)\\\");" +
                    HED.ER + "\";" + HED.E);

                if (!HED.IsHTML5)
                    MyString.Append("}" + HED.E);
                MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }
            // This block exists only when Alpha or skew filters can be added, and the produced
            // code re-checks at runtime that one of them actually applies before adding the chroma
            // step.
            if (HasOpacity || HasSkew)
            {
                if (!HED.IsHTML5)
                {
                    MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                    if (HasSkew)
                        MyString.Append("B+=\"if(Opacity<100||SkewX!=0||SkewY!=0){" + HED.ER + "\";" + HED.E);
                    else
                        MyString.Append("B+=\"if(Opacity<100){" + HED.ER + "\";" + HED.E);
                    // The chroma filter makes pixels of the given colour transparent. The
                    // background is painted in exactly that colour, the movie's AmbientColor
                    // converted by Tools.FromColor, so the filtered element's background drops
                    // out.
                    MyString.Append("B+=\"" + GetVariableName("Style") + "=" + GetFunctionName("AddFilter") +
                        "(" + GetVariableName("Style") + ",\\\"chroma(Color=" +
                        Tools.FromColor(MyMovie.AmbientColor) + ")\\\");" +
                        GetVariableName("Style") + "+=\\\"background-color:" +
                        Tools.FromColor(MyMovie.AmbientColor) + ";\\\";" +
                        HED.ER + "\";" + HED.E);
                    MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                    MyString.Append("}" + HED.E);
                }
            }
            // Rotation again splits by browser. Old Internet Explorer uses element rotation or a
            // matrix filter, and other browsers use a CSS rotate transform.
            if (HasRotate)
            {
                if (!HED.IsHTML5)
                {
                    MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                    // On old Internet Explorer, the angle is first folded into the range 0 to 360,
                    // so -30 becomes 330 and 750 becomes 30, while 360 stays 360. Images take the
                    // angle through style.rotation and give their first child, if any, the negated
                    // angle. Other types go through the matrix filter in the else part.
                    MyString.Append("B+=\"if(Angle!=0){while(Angle>360){Angle-=360;}while(Angle<0){Angle+=360;}if(Type==" +
                        (int)ObjectType.Image + "){Div.style.rotation=Angle;if(Div.firstChild!=null){Div.firstChild.angle=-Angle;}}else{" +
                        HED.ER + "\";" + HED.E);
                    // C and S are cos and sin of Angle times Rad. Because auto expand grows the
                    // box to the rotated bounds, the centre moves back by
                    // sx=(|C|-1)*Width/2+|S|*Height/2 and sy=|S|*Width/2+(|C|-1)*Height/2. With C
                    // 0, S 1, Width 200 and Height 100, sx is -50 and sy is 50, so X increases by
                    // 50 and Y decreases by 50.
                    MyString.Append("B+=\"var R=Angle*" + GetVariableName("Rad") + ";var C=Math.cos(R);var S=Math.sin(R);" +
                        "var a = Math.abs(C);var c = Math.abs(-S);var sx = (a - 1) * (Width/2) + c * (Height/2);" +
                        "var b = Math.abs(S);var d = Math.abs(C);var sy = b * (Width/2) + (d - 1) * (Height/2);X-=sx;Y-=sy;" +
                        GetVariableName("Style") + "=" + GetFunctionName("AddFilter") + "(" +
                        GetVariableName("Style") + ",\\\"matrix(M11=\\\"+C+\\\",M12=\\\"+(-S)+\\\",M21=\\\"+S+\\\",M22=\\\"+C+\\\",sizingMethod='auto expand')\\\");" + 
                        HED.ER + "\";" + HED.E);
                    // The two braces close the non-image else block and the Angle!=0 test.
                    MyString.Append("B+=\"}}" + HED.ER + "\";" + HED.E);
                    MyString.Append("}else{" + HED.E);
                }
                // Elsewhere, a non-zero angle sets the -webkit- transform origin to the box centre
                // (Width/2 and Height/2 in pixels) and appends rotate with the angle rounded to
                // two decimals. A zero angle adds nothing to Style.
                MyString.Append("B+=\"if(Angle!=0){" + GetVariableName("Style") + "+=\\" +
                    "\"-webkit-transform-origin:\\\"+(Width/2)+\\\"px \\\"+(Height/2)+\\\"px;\\\";" +
                    GetVariableName("Style") + "=" + GetFunctionName("AddTransform") + "(" +
                    GetVariableName("Style") + ",\\\"rotate(\\\"+Angle.toFixed(2)+\\\"deg)\\\");" +
                    "}" + HED.ER + "\";" + HED.E);
                if (!HED.IsHTML5)
                    MyString.Append("}" + HED.E);
            }
            // Style is compared with the copy kept in the oldstyle attribute, and cssText is
            // written only when it changed. Writing cssText replaces the whole inline style, so it
            // must come before the border, font, position, size and opacity writes below. If it
            // came after them, it would wipe those values whenever Style changed.
            MyString.Append("B+=\"if(" + GetVariableName("Style") + "!=Div.getAttribute(\\\"oldstyle\\\")){" +
                "Div.style.cssText=" + GetVariableName("Style") + ";Div.setAttribute(\\\"oldstyle\\\"," +
                GetVariableName("Style") +");}" + HED.ER + "\";" + HED.E);
            // Borders are written only when positive. After scaling, a border of 2 with PScale 1.5
            // is 3. Math.round keeps the CSS border width whole, while strokeWeight receives the
            // unrounded value as text.
            MyString.Append("B+=\"if(BorderWidth>0){Div.style.borderWidth=Math.round(BorderWidth)+" +
                GetVariableName("PX") + ";Div.strokeWeight=BorderWidth.toString();}" +
                HED.ER + "\";" + HED.E);
            // For rectangles and ellipses, Width and Height shrink by twice the border and X,Y
            // move back by one border width, which leaves the computed left and top unchanged.
            // With Width 100 and BorderWidth 5, the CSS width becomes 90, so a border drawn
            // outside the CSS width still gives a total span of 100.
            if (HasOuterBorder)
                MyString.Append("B+=\"if(Type==" + (int)ObjectType.Rectangle + "||Type==" +
                    (int)ObjectType.Ellipse + "){X-=BorderWidth;Y-=BorderWidth;Width-=BorderWidth*2;" +
                    "Height-=BorderWidth*2;}" + HED.ER + "\";" + HED.E);
            // Only a positive FontSize is written. Zero or a negative value leaves the inline font
            // size as it stands.
            MyString.Append("B+=\"if(FontSize>0){Div.style.fontSize=FontSize+" +
                GetVariableName("PX") + ";}" + HED.ER + "\";" + HED.E);
            // X and Y are centres, so the top-left corner lies half the size back: X 350 with
            // Width 200 gives NewLeft 250.
            MyString.Append("B+=\"var NewLeft=X-(Width/2),NewTop=Y-(Height/2);" +
                HED.ER + "\";" + HED.E);
            // Old Internet Explorer gets whole pixels. Other browsers get fractional values, and
            // only they receive style.opacity.
            if (!HED.IsHTML5)
            {
                MyString.Append("if(IE>-1&&IE<9){" + HED.E);
                MyString.Append("B+=\"Div.style.left=Math.round(NewLeft)+" + GetVariableName("PX") + ";" +
                    HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"Div.style.top=Math.round(NewTop)+" + GetVariableName("PX") + ";" +
                    HED.ER + "\";" + HED.E);
                // Width and height are taken as differences of rounded edges, so the right and
                // bottom edges land where rounding the true edges would put them. NewLeft 10.4
                // with Width 20.4 gives left 10 and width round(30.8)-10 = 21, whereas rounding
                // the width alone would give 20.
                MyString.Append("B+=\"Div.style.width=(Math.round(NewLeft+Width)-Math.round(NewLeft))+" + 
                    GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"Div.style.height=(Math.round(NewTop+Height)-Math.round(NewTop))+" + 
                    GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
                MyString.Append("}else{" + HED.E);
            }
            // Values keep two decimals, so a NewLeft of 250.456 is written as 250.46px.
            MyString.Append("B+=\"Div.style.left=NewLeft.toFixed(2)+" +
                GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
            MyString.Append("B+=\"Div.style.top=NewTop.toFixed(2)+" +
                GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
            MyString.Append("B+=\"Div.style.width=Width.toFixed(2)+" +
                GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
            MyString.Append("B+=\"Div.style.height=Height.toFixed(2)+" +
                GetVariableName("PX") + ";" + HED.ER + "\";" + HED.E);
            // style.opacity is written on every visible call whenever opacity is in use, so a
            // sprite returning to 100 gets opacity 1 even when cssText was not rewritten.
            if (HasOpacity)
                MyString.Append("B+=\"Div.style.opacity=(Opacity/100);" + HED.ER + "\";" + HED.E);
            if (!HED.IsHTML5)
                MyString.Append("}" + HED.E);
            if (HasText)
            {
                // Unlike the tests around it, this IE test sits inside the quoted text, so the
                // produced ShowSprite evaluates it on each call and IE must be reachable there.
                // For buttons, ellipses and text, it follows only the firstChild chain down to the
                // first TD or DIV and gives that node the box size. Siblings are never examined,
                // and a chain that meets neither node ends at null with no change.
                MyString.Append("B+=\"if((IE==-1||IE>=9)&&(Type==" + (int)ObjectType.Button +
                    "||Type==" + (int)ObjectType.Ellipse + "||Type==" + (int)ObjectType.Text + ")){" +
                    "var IDiv=Div.firstChild;while(IDiv!=null){if(IDiv.nodeName.toUpperCase()" +
                    "=='TD'||IDiv.nodeName.toUpperCase()=='DIV'){IDiv.style.width=Width.toFixed(2)+" +
                    GetVariableName("PX") + ";IDiv.style.height=Height.toFixed(2)+" +
                    GetVariableName("PX") + ";break;}IDiv=IDiv.firstChild;}}" +
                    HED.ER + "\";" + HED.E);
            }
            // Apart from IE 8 and below, an element whose upper-case nodeName equals the Table
            // variable gets the Table value as its display, and everything else gets Visible; old
            // IE always gets Visible. The same generator test opens the else here and closes it
            // afterwards, so both tests must stay identical or B ends up with an unbalanced brace.
            MyString.Append("if(IE==-1||IE>8){" + HED.E);
            MyString.Append("B+=\"if(Div.nodeName.toUpperCase()==" + GetVariableName("Table") + "){Div.style.display=" +
                GetVariableName("Table") + ";}else{"+HED.ER + "\";" + HED.E);
            MyString.Append("}" + HED.E);
            MyString.Append("B+=\"Div.style.display=" + GetVariableName("Visible") +
                ";" + HED.ER + "\";" + HED.E);
            // This second generator test closes the else opened above. It is emitted whatever
            // HED.IsHTML5 holds, so IE must be defined in the generator script for HTML5 output
            // too.
            MyString.Append("if(IE==-1||IE>8){B+=\"}" + HED.ER + "\";}" + HED.E);

            // Page elements keep their address in title and sit at about:blank while hidden.
            // Showing one with a blank src loads the address from title. HideSprite does the
            // reverse, so an embedded page or video unloads whenever its sprite hides and reloads
            // when it shows again.
            if (HasPage || HasYouTube || HasVimeo)
                MyString.Append("B+=\"if(Type==" + (int)ObjectType.Page + "&&Div.src==\\\"about:blank\\\"){Div.src=Div.title;};" +
                    HED.ER + "\";" + HED.E);

            // Closes the produced ShowSprite.
            MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);

            // HideSprite only sets display to the Hidden value and, for pages, blanks the src.
            // Style and the cached oldstyle attribute are left alone, so the next ShowSprite
            // compares against the last style it actually applied.
            MyString.Append("B+=\"function " + GetFunctionName("HideSprite") + "(Type,Div){" +
                HED.ER + "\";" + HED.E);
            MyString.Append("B+=\"Div.style.display=" + GetVariableName("Hidden") + ";" +
                HED.ER + "\";" + HED.E);
            if (HasPage || HasYouTube || HasVimeo)
                MyString.Append("B+=\"if(Type==" + (int)ObjectType.Page + "&&Div.src!=\\\"about:blank\\\"){Div.src=\\\"about:blank\\\";};" +
                    HED.ER + "\";" + HED.E);
            MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);

            // LoadScene switches to scene Index at time Frame, playing when Play is true. With one
            // scene and HasScenes unset, its body stays empty, so calls to it still resolve but do
            // nothing.
            MyString.Append("B+=\"function " + GetFunctionName("LoadScene") +
                "(Index,Frame,Play){" + HED.ER + "\";" + HED.E);
            if (MyMovie.SceneCount > 1 || HasScenes)
            {
                // The current container is remembered before being replaced, so that it can be
                // hidden once the new scene is up.
                MyString.Append("B+=\"var OldScene=" + GetVariableName("CurrentScene") + ";" +
                    HED.ER + "\";" + HED.E);
                // InClip and InLoop are reset to false on every scene load, before the new scene's
                // state is set.
                MyString.Append("B+=\"" + GetVariableName("InClip") + " = false; " +
                    GetVariableName("InLoop") + " = false;" + HED.ER + "\";" + HED.E);
                // Scene containers are looked up as window properties named C plus the index, so
                // Index 2 resolves window["C2"]. Scene keeps the number, and CurrentSceneLength
                // comes from SceneLengths at the same index.
                MyString.Append("B+=\"" + GetVariableName("CurrentScene") + "=window[\\\"C\\\"+Index];" +
                    HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"" + GetVariableName("Scene") + "=Index;" +
                    HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"" + GetVariableName("CurrentSceneLength") + "=" +
                    GetVariableName("SceneLengths") + "[Index];" + HED.ER + "\";" + HED.E);
                // ShowScene receives the movie's Clip setting as a literal true or false written
                // at export, and that value selects its per-mode Clip layout.
                MyString.Append("B+=\"" + GetFunctionName("ShowScene") + "(" +
                    GetVariableName("CurrentScene") + "," + (MyMovie.Clip ? "true" : "false") +
                    ");" + HED.ER + "\";" + HED.E);
                // The pending timeout in Timer is cancelled before Time and Playing are set and
                // Loop is called, so a timeout armed for the previous scene cannot fire after the
                // switch.
                MyString.Append("B+=\"window.clearTimeout(" + GetVariableName("Timer") +
                    ");" + HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"" + GetVariableName("Time") + "=Frame;" +
                    HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"" + GetVariableName("Playing") + "=Play;" +
                    HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"" + GetFunctionName("Loop") + "();" +
                    HED.ER + "\";" + HED.E);
                // The old container is hidden only after the new one is shown and Loop has run,
                // and only when it is a different element. Reloading the current scene therefore
                // never hides it.
                MyString.Append("B+=\"if(" + GetVariableName("CurrentScene") + "!=OldScene){" +
                    HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"OldScene.style.display=" + GetVariableName("Hidden") +
                    ";" + HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            }
            // Closes LoadScene, in both its full and its empty form.
            MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            
            // Scene stepping exists only for movies with more than one scene, and it wraps around.
            // With Scenes 3, NextScene from scene 2 loads 0 and PreviousScene from 0 loads 2. Both
            // start at frame 0 and keep the current Playing state.
            if (MyMovie.SceneCount > 1)
            {
                MyString.Append("B+=\"function " + GetFunctionName("NextScene") +
                    "(){if(" + GetVariableName("Scene") + "<" + GetVariableName("Scenes") +
                    "-1){" + GetFunctionName("LoadScene") + "(" + GetVariableName("Scene") +
                    "+1,0," + GetVariableName("Playing") + ");}else{" + 
                    GetFunctionName("LoadScene") + "(0,0," + GetVariableName("Playing") + 
                    ");}}" + HED.ER + "\";" + HED.E);
                MyString.Append("B+=\"function " + GetFunctionName("PreviousScene") +
                    "(){if(" + GetVariableName("Scene") + ">0){" + GetFunctionName("LoadScene") + "(" +
                    GetVariableName("Scene") + "-1,0," + GetVariableName("Playing") + ");}else{" + 
                    GetFunctionName("LoadScene") + "(" + GetVariableName("Scenes") + "-1,0," +
                    GetVariableName("Playing") + ");}}" + HED.ER + "\";" + HED.E);
            }

            // ShowScene lays out a scene container Div for the scale mode. Its cssText assignment
            // replaces every inline style, including display:block, which makes a hidden container
            // visible again.
            MyString.Append("B+=\"function " + GetFunctionName("ShowScene") + "(Div,Clip){" +
                HED.ER + "\";" + HED.E);
            // In every branch, the "+Mob+" splice closes the generator's string, inserts Mob's
            // value and reopens it, so the produced test holds whatever Mob was when B was built.
            // A true Mob places the full-page container at 1px,1px instead of 0,0.
            switch (MyMovie.Scale)
            {
                case MovieScale.MoveMiddleCenter:
                case MovieScale.Center:
                case MovieScale.Fixed:
                case MovieScale.Free:
                case MovieScale.FullScreen:
                case MovieScale.MoveTopCenter:
                case MovieScale.MoveTopRight:
                case MovieScale.MoveMiddleRight:
                case MovieScale.MoveBottomRight:
                case MovieScale.MoveBottomCenter:
                case MovieScale.MoveBottomLeft:
                case MovieScale.MoveMiddleLeft:
                    {
                        // The stretching, FullScreen and Move modes ignore Clip and always size
                        // the container to the page, because ShowSprite already adds their offsets
                        // to each element.
                        MyString.Append("B+=\"if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Actual with Clip centres a movie-sized container on the page, matching the
                // offset that ShowSprite leaves out when Clip is set.
                case MovieScale.Actual:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-" + MyMovie.Width +
                            ")/2)+\\\"px;top:\\\"+((" +GetVariableName("PageHeight") + "-" +
                            MyMovie.Height + ")/2)+\\\"px;width:" + MyMovie.Width +
                            "px;height:" + MyMovie.Height + "px;display:block;overflow:hidden;\\\";" + 
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // None with Clip uses a movie-sized container at the top left. ShowSprite has no
                // case for None, so elements keep their movie coordinates inside it.
                case MovieScale.None:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:" +
                            MyMovie.Width + "px;height:" + MyMovie.Height + "px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // In the fitting modes, the Clip branch recomputes the same smaller ratio under
                // the local name Scale and places a container of the scaled movie size at the
                // offset ShowSprite leaves out. With an 800x600 movie on a 1600x900 page, the
                // container is 1200x900 at left 200, top 0.
                case MovieScale.Auto:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width +
                            "))/2)+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-(Scale*" +
                            MyMovie.Height + "))/2)+\\\"px;width:\\\"+(Scale*" + MyMovie.Width + 
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height + ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Hide with Clip puts the scaled container at 0,0, matching the unshifted element
                // positions ShowSprite produces for Hide.
                case MovieScale.Hide:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+(Scale*" +
                            MyMovie.Width + ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Show with Clip centres the scaled container horizontally and keeps it at top 0.
                case MovieScale.Show:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width +
                            "))/2)+\\\"px;top:0px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // Pan with Clip centres the container horizontally and sets top to the full spare
                // height, placing it at the bottom.
                case MovieScale.Pan:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width +
                            "))/2)+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-(Scale*" +
                            MyMovie.Height + ")))+\\\"px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanCenter with Clip keeps the container at left 0 and centres it vertically.
                case MovieScale.PanCenter:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:\\\"+((" +
                            GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height +
                            "))/2)+\\\"px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanLeft with Clip keeps left 0 and sets top to the full spare height.
                case MovieScale.PanLeft:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:\\\"+((" +
                            GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height +
                            ")))+\\\"px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanRight with Clip sets left to the full spare width and keeps top 0.
                case MovieScale.PanRight:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width +
                            ")))+\\\"px;top:0px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanAll with Clip sets left to the full spare width and centres the container
                // vertically.
                case MovieScale.PanAll:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width +
                            ")))+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-(Scale*" +
                            MyMovie.Height + "))/2)+\\\"px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + 
                            HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // PanAllUp with Clip sets both left and top to the full spare amounts, putting the
                // container in the bottom right corner.
                case MovieScale.PanAllUp:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") +
                            "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" +
                            MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width +
                            ")))+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-(Scale*" +
                            MyMovie.Height + ")))+\\\"px;width:\\\"+(Scale*" + MyMovie.Width +
                            ")+\\\"px;height:\\\"+(Scale*" + MyMovie.Height +
                            ")+\\\"px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // TopLeft with Clip uses an unscaled movie-sized container at 0,0. ShowSprite has
                // no case for TopLeft, so element coordinates are used as given.
                case MovieScale.TopLeft:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:" +
                            MyMovie.Width + "px;height:" + MyMovie.Height +
                            "px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // The anchored modes use an unscaled movie-sized container shifted by the spare
                // page space in Clip mode. TopCenter puts it at half the spare width, for example
                // (1000-800)/2 = 100.
                case MovieScale.TopCenter:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-" +
                            MyMovie.Width + ")/2)+\\\"px;top:0px;width:" + MyMovie.Width +
                            "px;height:" + MyMovie.Height +
                            "px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // TopRight with Clip sets left to the whole spare width and top to 0.
                case MovieScale.TopRight:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-" + MyMovie.Width + "))+\\\"px;top:0px;width:" +
                            MyMovie.Width + "px;height:" + MyMovie.Height +
                            "px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // BottomLeft with Clip keeps left 0 and sets top to the whole spare height.
                case MovieScale.BottomLeft:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:\\\"+((" +
                            GetVariableName("PageHeight") + "-" + MyMovie.Height + "))+\\\"px;width:" +
                            MyMovie.Width + "px;height:" + MyMovie.Height +
                            "px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // BottomCenter with Clip centres horizontally and sets top to the whole spare
                // height.
                case MovieScale.BottomCenter:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/2)" +
                            "+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-" +
                            MyMovie.Height + "))+\\\"px;width:" + MyMovie.Width +
                            "px;height:" + MyMovie.Height + "px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MiddleRight with Clip sets left to the whole spare width and centres the
                // container vertically.
                case MovieScale.MiddleRight:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-" + MyMovie.Width + "))" +
                            "+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-" + MyMovie.Height +
                            ")/2)+\\\"px;width:" + MyMovie.Width + "px;height:" +
                            MyMovie.Height + "px;display:block;overflow:hidden;\\\";" + HED.ER +
                            "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // BottomRight with Clip sets left and top to the whole spare width and height.
                case MovieScale.BottomRight:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:\\\"+((" +
                            GetVariableName("PageWidth") + "-" + MyMovie.Width + "))" +
                            "+\\\"px;top:\\\"+((" + GetVariableName("PageHeight") + "-" + MyMovie.Height +
                            "))+\\\"px;width:" + MyMovie.Width + "px;height:" +
                            MyMovie.Height + "px;display:block;overflow:hidden;\\\";" + HED.ER +
                            "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
                // MiddleLeft with Clip keeps left 0 and centres the container vertically.
                case MovieScale.MiddleLeft:
                    {
                        MyString.Append("B+=\"if(Clip){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:\\\"+((" +
                            GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/2)" +
                            "+\\\"px;width:" + MyMovie.Width + "px;height:" + MyMovie.Height +
                            "px;display:block;overflow:hidden;\\\";" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else if(\"+Mob+\"){" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:1px;top:1px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"Div.style.cssText=\\\"left:0px;top:0px;width:\\\"+" +
                            GetVariableName("PageWidth") + "+\\\"px;height:\\\"+" +
                            GetVariableName("PageHeight") + "+\\\"px;display:block;overflow:hidden;\\\";" +
                            HED.ER + "\";" + HED.E);
                        MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
                        break;
                    }
            }
            // Closes ShowScene. A mode that matches no case leaves its body empty, and the
            // container's style stays as it was.
            MyString.Append("B+=\"}" + HED.ER + "\";" + HED.E);
            // The assembled generator text is returned for the caller to place in the exported
            // script.
            return MyString.ToString();
        }
    }
}
