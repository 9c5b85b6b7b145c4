/*
 * Builds, as C# text, the shared helper layer of the exported page's script. Almost every piece is
 * wrapped as B+="..." so that the loader script appends it to the string B, which becomes the page
 * script. A few bare statements run in the loader itself: the Total declaration, the HasWebAudio
 * check and the IE version checks, and the checks decide which pieces get appended. Class-level
 * Has* flags and HED options choose which helpers are written, and the movie's scale mode chooses
 * both the mapping inside GetMouse and the OnResize variant. The emitted helpers share global
 * state: OnResize fills PageWidth, PageHeight and Resized, and GetMouse reads those page sizes to
 * turn client coordinates into movie coordinates, so OnResize must run before mouse positions mean
 * anything.
 */
using System;
using Drarevex.Core;
using Drarevex.Common;
using Drarevex.Common.Animation;

namespace DalraNia.Exporters
{
	internal partial class HTMLExporter
	{
		/// <summary>
		/// Returns the whole helper block as one string of loader statements. ObjectList is written
		/// straight after var, so it must already be a valid comma-separated declaration list.
		/// HasScripts adds the clip, loop and start/end time variables. Flags such as HasVideo,
		/// HasKeys or HasStates are class members read at call time, so whatever they hold when
		/// this runs decides which helpers appear.
		/// </summary>
		private static string BasicFunctions(Movie MyMovie, string ObjectList, HTMLExporterDetails HED, bool HasScripts)
		{
			HCStringBuilder Script = new HCStringBuilder();

			// Unlike the lines after it, Total is declared as a bare statement of the loader
			// itself and is not appended to B, so it belongs to the loader rather than to the page
			// script that B builds.
			Script.Append("var " + GetVariableName("Total") + "=0;" + HED.E);
			// Quoting has two layers: each C# \\\" sequence becomes \" in the loader's string
			// literal and then a plain quote inside B. Here the literal is closed around +MF+, so
			// the loader's MF value at load time is copied into B as a quoted string. IE is
			// spliced in the same way below, but without quotes.
			Script.Append("B+=\"var MF=\\\"\"+MF+\"\\\";" + HED.ER + "\";" + HED.E);
			// FrameRate is declared, with the value 1, only when HED.Rate is -1; for any other
			// rate this method writes no declaration of it.
			if (HED.Rate == -1)
			{
				Script.Append("B+=\"var " + GetVariableName("FrameRate") + "=1;" + HED.ER + "\";" + HED.E);
			}
			Script.Append("B+=\"var " + GetVariableName("Speed") + "=" + MyMovie.Speed + ";" + HED.ER + "\";" + HED.E);
			if (CountFrames)
			{
				Script.Append("B+=\"var CountFrames=0,CountTime=0;" + HED.ER + "\";" + HED.E);
			}
			Script.Append("B+=\"var " + GetVariableName("CurrentScene") + ";" + HED.ER + "\";" + HED.E);
			// Writes one LastTime per scene, in scene order and separated by commas. For three
			// scenes with last times 100, 250 and 80 this gives new Array(100,250,80). With no
			// scenes the loop writes nothing and the array is empty.
			Script.Append("B+=\"var " + GetVariableName("SceneLengths") + "=new Array(");
			for (int i = 0; i < MyMovie.SceneCount; i++)
			{
				if (i > 0) { Script.Append(","); }
				Script.Append(MyMovie[i].LastTime);
			}
			Script.Append(");" + HED.ER + "\";" + HED.E);

			// Names are written in the same scene order as SceneLengths, so one index selects the
			// same scene in both arrays.
			Script.Append("B+=\"var " + GetVariableName("SceneNames") + "=new Array(");
			for (int i = 0; i < MyMovie.SceneCount; i++)
			{
				if (i > 0) { Script.Append(","); }
				Script.Append("\\\"" + MyMovie[i].Name.Replace("\"", "\\\\\\\"") + "\\\"");
			}
			Script.Append(");" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"var " + ObjectList + ";" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"var " + GetVariableName("PScale") + "=1;" + HED.ER + "\";" + HED.E);
			if (HasVideo)
			{
				Script.Append("B+=\"var " + GetVariableName("Poster") + "=null;" + HED.ER + "\";" + HED.E);
			}

			if (HasToggle || HasButton)
			{
				Script.Append("B+=\"var " + GetVariableName("RunRelease") + "=false;" + HED.ER + "\";" + HED.E);
			}

			// The AudioContext line is wrapped in a bare HasWebAudio check in the loader, so it
			// reaches B only when the loader found Web Audio support. The webkit-prefixed
			// constructor is used when the unprefixed one is missing. Nothing is written when no
			// sounds are used or when plugins are selected.
			if (HED.SoundsUsed.Count > 0 && !HED.UsePlugins)
			{
				Script.Append("if(HasWebAudio){B+=\"window.AudioContext=window.AudioContext||window.webkitAudioContext;var " + GetVariableName("AudioContext") + "=new AudioContext();" + HED.ER + "\";}" + HED.E);
			}
			// LTime holds the moment the page script runs.
			Script.Append("B+=\"var " + GetVariableName("LTime") + "=new Date();" + HED.ER + "\";" + HED.E);
			// Rad converts degrees to radians: 90*Rad is PI/2.
			Script.Append("B+=\"var " + GetVariableName("Rad") + "=(Math.PI*2)/360," + GetVariableName("Time") + "=0;" + HED.ER + "\";" + HED.E);
			// CurrentSceneLength starts as the first scene's LastTime, or -1 when the movie has no
			// scenes; MyMovie[0] is read only when a scene exists.
			int SceneTimeLeft = -1;
			if (MyMovie.SceneCount > 0) { SceneTimeLeft = MyMovie[0].LastTime; }
			// LastWidth and LastHeight start at -1, which no measured page size can equal, so the
			// first OnResize call always sets Resized. LastIntTime also starts at -1.
			Script.Append("B+=\"var " + GetVariableName("Timer") + "," + GetVariableName("LastIntTime") + "=-1," + GetVariableName("LastWidth") + "=-1," + GetVariableName("LastHeight") + "=-1," + GetVariableName("LastSpanGap") + "=0," + GetVariableName("Scene") + "=0," + GetVariableName("Scenes") + "=" + MyMovie.SceneCount + "," + GetVariableName("CurrentSceneLength") + "=" + SceneTimeLeft + ";" + HED.ER + "\";" + HED.E);
			// Hidden and Visible hold the CSS display values for hiding and showing elements, and
			// PX holds the pixel unit suffix.
			Script.Append("B+=\"var " + GetVariableName("Hidden") + "=\\\"none\\\"," + GetVariableName("Visible") + "=\\\"block\\\"," + GetVariableName("Table") + "=\\\"TABLE\\\"," + GetVariableName("PX") + "=\\\"px\\\"," + GetVariableName("Style") + "=\\\"\\\";" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"var IE=\"+IE+\"," + GetVariableName("LoaderIndex") + "=0;" + HED.ER + "\";" + HED.E);
			// bool.ToString gives True or False; lower-casing turns that into the JavaScript
			// literal true or false.
			Script.Append("B+=\"var " + GetVariableName("Playing") + "=" + Tools.StringToLower(MyMovie.AutoPlay.ToString()) + "," + GetVariableName("Resized") + "=false;" + HED.ER + "\";" + HED.E);
			// Scripted movies get global clip, loop and time state, matching the per-timeline
			// fields that CreateT sets up below.
			if (HasScripts)
			{
				Script.Append("B+=\"var " + GetVariableName("InClip") + "=false," + GetVariableName("InLoop") + "=false;" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"var " + GetVariableName("StartTime") + "=0," + GetVariableName("EndTime") + "=0;" + HED.ER + "\";" + HED.E);
			}
			// StopBubble first normalises the event through GetEvent. It then uses both the
			// standard calls and the older cancelBubble and returnValue properties, so propagation
			// and the default action stop in either event model, and it returns false for use as a
			// handler result. GetEvent is looked up only when StopBubble runs, so its later
			// declaration in B does not matter.
			Script.Append("B+=\"function " + GetFunctionName("StopBubble") + "(e){e=" + GetFunctionName("GetEvent") + "(e);if(e!=null){if(e.stopPropagation){e.stopPropagation();}if(e.preventDefault){e.preventDefault();}e.cancelBubble = true;e.returnValue=false;}return false;}" + HED.ER + "\";" + HED.E);

			if (HasKeys)
			{
				// GetKey prefers window.event.keyCode, falls back to e.which, and returns 0 when
				// there is neither event source.
				Script.Append("B+=\"function GetKey(e){if(window.event){return window.event.keyCode;}else if (e){return e.which;}else{return 0;}}" + HED.ER + "\";" + HED.E);
			}

			// GetMouse is opened here and closed after the scale switch. For touch events it reads
			// the first touch. When no touch remains, as at the end of a touch, it returns
			// LastMouse, which is null until some position has been mapped.
			Script.Append("B+=\"var " + GetVariableName("LastMouse") + "=null;function " + GetFunctionName("GetMouse") + "(e){if(window.event){e=window.event;}if(e.touches){if(e.touches.length==0){return " + GetVariableName("LastMouse") + ";}e=e.touches[0];}var Mouse=new Object();Mouse.X=e.clientX;Mouse.Y=e.clientY;" + HED.ER + "\";" + HED.E);
			// Each case turns client coordinates into movie coordinates by removing the offset at
			// which the movie sits on the page and, for scaled modes, dividing by the scale. A
			// mode with no case keeps the client coordinates unchanged. PageWidth and PageHeight
			// start at 0 and only OnResize fills them.
			switch (MyMovie.Scale)
			{
				// The movie is centred at its own size. On a page 1000 wide with a movie 800 wide
				// the offset is (1000-800)/2 = 100, so client X 150 maps to movie X 50.
				case MovieScale.ActualSize:
					Script.Append("B+=\"Mouse.X-=(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/2;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y-=(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/2;" + HED.ER + "\";" + HED.E);
					break;
				// Math.max picks the larger ratio, so the scaled movie covers the page, overflows
				// one axis and is centred. Page 1000x600 and movie 800x600 give Scale = max(1.25,
				// 1) = 1.25 and a scaled height of 750. The Y offset is (600-750)/2 = -75, so
				// client Y 0 maps to (0+75)/1.25 = 60.
				case MovieScale.BestFit:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					break;
				// Math.min picks the smaller ratio, so the whole movie fits and is centred. Page
				// 1000x600 and movie 800x600 give Scale 1 and an X offset of (1000-800)/2 = 100,
				// so client X 100 maps to 0.
				case MovieScale.BestFitUniform:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					break;
				// Both percent modes divide by PageWidth/Width and use no offset. This also fits
				// PercentHeight, because OnResize derives PageWidth from PageHeight with the
				// movie's aspect ratio: a movie of 800x600 on a page 300 high gives PageWidth 400
				// and Scale 0.5 on both axes.
				case MovieScale.PercentHeight:
				case MovieScale.PercentWidth:
					Script.Append("B+=\"var Scale=(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=Mouse.X/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=Mouse.Y/Scale;" + HED.ER + "\";" + HED.E);
					break;
				// The movie is top-aligned and centred horizontally, so only X loses half the
				// spare width and Y is already in movie coordinates.
				case MovieScale.TopCenter:
					Script.Append("B+=\"Mouse.X-=(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/2;" + HED.ER + "\";" + HED.E);
					break;
				// Right-aligned modes subtract the whole spare width rather than half of it. The
				// bottom-aligned modes below do the same with the spare height.
				case MovieScale.TopRight:
					Script.Append("B+=\"Mouse.X-=" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ";" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.MiddleRight:
					Script.Append("B+=\"Mouse.X-=" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ";" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y-=(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/2;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BottomRight:
					Script.Append("B+=\"Mouse.X-=" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ";" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y-=" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ";" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BottomCenter:
					Script.Append("B+=\"Mouse.X-=(" + GetVariableName("PageWidth") + "-" + MyMovie.Width + ")/2;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y-=" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ";" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BottomLeft:
					Script.Append("B+=\"Mouse.Y-=" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ";" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.MiddleLeft:
					Script.Append("B+=\"Mouse.Y-=(" + GetVariableName("PageHeight") + "-" + MyMovie.Height + ")/2;" + HED.ER + "\";" + HED.E);
					break;
				// The anchored BestFit modes use the same covering scale as BestFit. An anchor on
				// the left or top edge needs no offset on that axis, so that coordinate is only
				// divided by Scale.
				case MovieScale.BestFitTopLeft:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X/=Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y/=Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitTopCenter:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y/=Scale;" + HED.ER + "\";" + HED.E);
					break;
				// A right anchor removes the whole spare scaled width. Page 800x900 and movie
				// 800x600 give Scale = max(1, 1.5) = 1.5 and a scaled width of 1200, so the spare
				// width is -400 and client X 0 maps to 400/1.5, about 266.7.
				case MovieScale.BestFitTopRight:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + ")))/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y/=Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitMiddleRight:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + ")))/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitBottomRight:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + ")))/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + ")))/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitBottomCenter:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + ")))/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitBottomLeft:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X/=Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + ")))/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitMiddleLeft:
					Script.Append("B+=\"var Scale=Math.max(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X/=Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					break;
				// The anchored BestFitUniform modes mirror the BestFit ones but use the fitting
				// Math.min scale, so their spare space is never negative.
				case MovieScale.BestFitUniformTopLeft:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X/=Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y/=Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformTopCenter:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y/=Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformTopRight:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + ")))/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y/=Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformMiddleRight:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + ")))/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformBottomRight:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + ")))/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + ")))/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformBottomCenter:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X=(Mouse.X-(" + GetVariableName("PageWidth") + "-(Scale*" + MyMovie.Width + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + ")))/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformBottomLeft:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X/=Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + ")))/Scale;" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.BestFitUniformMiddleLeft:
					Script.Append("B+=\"var Scale=Math.min(" + GetVariableName("PageWidth") + "/" + MyMovie.Width + "," + GetVariableName("PageHeight") + "/" + MyMovie.Height + ");" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.X/=Scale;" + HED.ER + "\";" + HED.E);
					Script.Append("B+=\"Mouse.Y=(Mouse.Y-(" + GetVariableName("PageHeight") + "-(Scale*" + MyMovie.Height + "))/2)/Scale;" + HED.ER + "\";" + HED.E);
					break;
			}
			// Every mapped position is stored in LastMouse before it is returned, and the touch
			// branch above falls back to that value.
			Script.Append("B+=\"" + GetVariableName("LastMouse") + "=Mouse;return Mouse;}" + HED.ER + "\";" + HED.E);

			if (HasMouseButton)
			{
				// GetButton returns 2 for a right click, which shows as which 3 or button 2
				// depending on the event model. It returns 1 for any other button or when neither
				// property is set.
				Script.Append("B+=\"function " + GetFunctionName("GetButton") + "(e){var R=false;if(!e){var e=window.event;}if(e.which){R=(e.which==3);}else if(e.button){R=(e.button==2);}if(R){return 2;}else{return 1;}}" + HED.ER + "\";" + HED.E);
			}

			// GetEvent returns window.event when the browser provides one and the passed event
			// otherwise. StopBubble depends on it, so it is written unconditionally.
			Script.Append("B+=\"function " + GetFunctionName("GetEvent") + "(e){if(window.event){return window.event;}else{return e;}}" + HED.ER + "\";" + HED.E);

			// ToNinety snaps an angle down to a multiple of 90, because Math.round of
			// (Angle-45)/90 equals the floor of Angle/90. So 30 gives 0, both 100 and 179 give 90,
			// 180 gives 180, and -10 gives -90.
			Script.Append("B+=\"function " + GetFunctionName("ToNinety") + "(Angle){return 90*Math.round((Angle-45)/90);}" + HED.ER + "\";" + HED.E);

			if (HasStates)
			{
				// GetState bundles one object's values into a state object whose X and Y are
				// centre coordinates: SetBounds(10, 20, 100, 50) stores Width 100, Height 50, X 60
				// and Y 45. SetCenter and SetSize each change only their own pair.
				Script.Append("B+=\"function " + GetFunctionName("GetState") + "(X,Y,W,H,A,O,V,SX,SY,CA,CR,FS,BW,SC,TP,ID,OID,FN1,FN2){var S=new Object();S.X=X;S.Y=Y;S.Width=W;S.Height=H;S.Angle=A;S.Opacity=O;S.Visible=V;S.SkewX=SX;S.SkewY=SY;S.CAngle=CA;S.CRadius=CR;S.FontSize=FS;S.BorderWidth=BW;S.Scene=SC;S.Type=TP;S.ID=ID;S.ObjectId=OID;S.Function1=FN1;S.Function2=FN2;S.SetBounds=function(L,T,W,H){this.Width=W;this.Height=H;this.X=L+(W/2);this.Y=T+(H/2);};S.SetCenter=function(X,Y){this.X=X;this.Y=Y;};S.SetSize=function(W,H){this.Width=W;this.Height=H;};return S;}" + HED.ER + "\";" + HED.E);
				Script.Append(AddStates(MyMovie, HED));
			}

			if (HasTimeline)
			{
				// CreateT builds a timeline object. The I-prefixed fields keep the starting speed,
				// playing flag, loop flag and last time next to the current values. It also gets
				// its own clip, loop and time fields, set up like the global ones above, with
				// LastIntTime at -1.
				Script.Append("B+=\"function " + GetFunctionName("CreateT") + "(SP,PL,LO,LT){var T=new Object();T.Time=0;T.ISpeed=SP;T.Speed=SP;T.IPlaying=PL;T.Playing=PL;T.ILoop=LO;T.Loop=LO;T.ILastTime=LT;T.LastTime=LT;T.InClip=false;T.InLoop=false;T.StartTime=0;T.EndTime=0;T.LastIntTime=-1;return T;}" + HED.ER + "\";" + HED.E);
			}

			Script.Append(AddEasingScripts(MyMovie, HED));

			// For non-HTML5 output the filter helper is wrapped in a bare loader check, so it is
			// appended to B only when the loader's IE value is above -1 and below 9.
			if (!HED.IsHTML5)
			{
				Script.Append("if(IE>-1&&IE<9){" + HED.E);

				Script.Append("B+=\"function " + GetFunctionName("AddFilter") + "(Style,NewFilter){" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"var Filter=Style.indexOf(\\\"filter:\\\");" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"if(Filter==-1){" + HED.ER + "\";" + HED.E);
				// With no filter declaration yet, a new one is appended. Otherwise the new filter
				// is inserted right after the 7 characters of filter:, ahead of the existing
				// filters and separated from them by a space.
				Script.Append("B+=\"Style+=\\\"filter: progid:DXImageTransform.Microsoft.\\\"+NewFilter+\\\";\\\";" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"Style=Style.substring(0,Filter+7)+\\\" progid:DXImageTransform.Microsoft.\\\"+NewFilter+Style.substring(Filter+7,Style.length);" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"var MSFilter=Style.indexOf(\\\"-ms-filter:'\\\");" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"if(MSFilter==-1){" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"Style+=\\\"-ms-filter:'progid:DXImageTransform.Microsoft.\\\"+NewFilter+\\\"';\\\";" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
				// The -ms-filter value is quoted, so the insertion point is after the 12
				// characters of -ms-filter:' and the filters in it are separated by a comma and a
				// space.
				Script.Append("B+=\"Style=Style.substring(0,MSFilter+12)+\\\"progid:DXImageTransform.Microsoft.\\\"+NewFilter+\\\", \\\"+Style.substring(MSFilter+12,Style.length);" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"return Style;" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);

				Script.Append("}" + HED.E);
			}

			// Transform helpers are written only when some object rotates, flips or skews. For
			// non-HTML5 output the loader guards them with the exact complement of the filter
			// check above, so a page gets at most one of AddFilter and AddTransform. HTML5 output
			// always gets AddTransform.
			if (HasRotate || HasFlipH || HasFlipV || HasSkew)
			{
				if (!HED.IsHTML5)
				{
					Script.Append("if(IE==-1||IE>=9){" + HED.E);
				}

				// Prefix lists the unprefixed property and four vendor prefixes; the 5 in the loop
				// below must match its length.
				Script.Append("B+=\"var " + GetVariableName("Prefix") + "=new Array(\\\"\\\",\\\"-webkit-\\\",\\\"-moz-\\\",\\\"-o-\\\",\\\"-ms-\\\");" + HED.ER + "\";" + HED.E);

				Script.Append("B+=\"function " + GetFunctionName("AddTransform") + "(Style,NewTransform){" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"for(var i=0;i<5;i++){" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"var Trans=Style.indexOf(" + GetVariableName("Prefix") + "[i]+\\\"transform:\\\");" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"if(Trans==-1){" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"Style+=" + GetVariableName("Prefix") + "[i]+\\\"transform: \\\"+NewTransform+\\\";\\\";" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}else{" + HED.ER + "\";" + HED.E);
				// An existing declaration gets the new transform inserted after its name and
				// colon, at the prefix length plus the 10 characters of transform:. For -webkit-
				// that is 8+10 = 18 characters past the match, and the new transform goes before
				// the existing ones.
				Script.Append("B+=\"Style=Style.substring(0,Trans+" + GetVariableName("Prefix") + "[i].length+10)+\\\" \\\"+NewTransform+Style.substring(Trans+" + GetVariableName("Prefix") + "[i].length+10,Style.length);" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"return Style;" + HED.ER + "\";" + HED.E);
				Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);

				if (!HED.IsHTML5)
				{
					Script.Append("}" + HED.E);
				}
			}

			// PageWidth and PageHeight are the sizes GetMouse maps against, and only OnResize
			// assigns them.
			Script.Append("B+=\"var " + GetVariableName("PageWidth") + "=0," + GetVariableName("PageHeight") + "=0;" + HED.ER + "\";" + HED.E);
			// GetPageWidth and GetPageHeight measure the parent document. They prefer
			// documentElement's client size when it is positive, and otherwise take the larger of
			// the window's inner size and the body's client size.
			Script.Append("B+=\"function " + GetFunctionName("GetPageWidth") + "() {if (parent.document.documentElement.clientWidth > 0){return parent.document.documentElement.clientWidth;}else{return " + GetFunctionName("Max2") + "(parent.window.innerWidth, parent.document.body.clientWidth);}}" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"function " + GetFunctionName("GetPageHeight") + "() {if (parent.document.documentElement.clientHeight > 0){return parent.document.documentElement.clientHeight;}else{return " + GetFunctionName("Max2") + "(parent.window.innerHeight, parent.document.body.clientHeight);}}" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"function " + GetFunctionName("Max2") + "(Value1, Value2) {" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"var Value=0;" + HED.ER + "\";" + HED.E);
			// Max2 starts from 0 and accepts only values that are numbers and larger than the
			// current one. So Max2(NaN, 500) is 500, undefined is ignored, and two unusable values
			// give 0.
			Script.Append("B+=\"if (!isNaN(Value1) && Value1 > Value) {Value= Value1;}if (!isNaN(Value2) && Value2 > Value) {Value= Value2;}" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"return Value;" + HED.ER + "\";" + HED.E);
			Script.Append("B+=\"}" + HED.ER + "\";" + HED.E);

			// Percent modes size one axis from the page and derive the other from the movie's
			// aspect ratio, which is computed at export and written as a literal. Other modes take
			// both axes from the page. In every variant Resized is only ever set to true here, so
			// once a change is seen it stays true, while LastWidth and LastHeight always record
			// the latest size.
			switch (MyMovie.Scale)
			{
				// A movie of 800x600 gives the ratio 0.75, so a page 1200 wide yields PageHeight
				// 900, whatever the real page height is.
				case MovieScale.PercentWidth:
					Script.Append("B+=\"function " + GetFunctionName("OnResize") + "() {" + GetVariableName("PageWidth") + "=" + GetFunctionName("GetPageWidth") + "();" + GetVariableName("PageHeight") + "=" + GetVariableName("PageWidth") + "*" + ToDoubleString((double)MyMovie.Height / (double)MyMovie.Width) + ";if(!" + GetVariableName("Resized") + "){" + GetVariableName("Resized") + "=" + GetVariableName("PageWidth") + "!=" + GetVariableName("LastWidth") + "||" + GetVariableName("PageHeight") + "!=" + GetVariableName("LastHeight") + ";}" + GetVariableName("LastWidth") + "=" + GetVariableName("PageWidth") + ";" + GetVariableName("LastHeight") + "=" + GetVariableName("PageHeight") + ";}" + HED.ER + "\";" + HED.E);
					break;
				case MovieScale.PercentHeight:
					// The inverse ratio, Width/Height, derives PageWidth from the page height:
					// 800x600 gives about 1.333, so a page 300 high yields PageWidth of about 400.
					Script.Append("B+=\"function " + GetFunctionName("OnResize") + "() {" + GetVariableName("PageHeight") + "=" + GetFunctionName("GetPageHeight") + "();" + GetVariableName("PageWidth") + "=" + GetVariableName("PageHeight") + "*" + ToDoubleString((double)MyMovie.Width / (double)MyMovie.Height) + ";if(!" + GetVariableName("Resized") + "){" + GetVariableName("Resized") + "=" + GetVariableName("PageWidth") + "!=" + GetVariableName("LastWidth") + "||" + GetVariableName("PageHeight") + "!=" + GetVariableName("LastHeight") + ";}" + GetVariableName("LastWidth") + "=" + GetVariableName("PageWidth") + ";" + GetVariableName("LastHeight") + "=" + GetVariableName("PageHeight") + ";}" + HED.ER + "\";" + HED.E);
					break;
				default:
					Script.Append("B+=\"function " + GetFunctionName("OnResize") + "() {" + GetVariableName("PageWidth") + "=" + GetFunctionName("GetPageWidth") + "();" + GetVariableName("PageHeight") + "=" + GetFunctionName("GetPageHeight") + "();if(!" + GetVariableName("Resized") + "){" + GetVariableName("Resized") + "=" + GetVariableName("PageWidth") + "!=" + GetVariableName("LastWidth") + "||" + GetVariableName("PageHeight") + "!=" + GetVariableName("LastHeight") + ";}" + GetVariableName("LastWidth") + "=" + GetVariableName("PageWidth") + ";" + GetVariableName("LastHeight") + "=" + GetVariableName("PageHeight") + ";}" + HED.ER + "\";" + HED.E);
					break;
			}

			// GetElement wraps document.getElementById and, unlike the page size helpers, looks in
			// the script's own document rather than the parent.
			Script.Append("B+=\"function " + GetFunctionName("GetElement") + "(Id) {return document.getElementById(Id);}" + HED.ER + "\";" + HED.E);

			return Script.ToString();
		}
	}
}
