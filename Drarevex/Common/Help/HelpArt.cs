/*
 * Draws and measures the flowing pieces of help text: words that wrap within a left and right
 * edge, a dot between pieces, and a script id. X and Y hold the pen position and are moved past
 * each piece, so pieces drawn one after another flow on as one paragraph.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;

namespace Drarevex.Common.Help {
	public static class HelpArt {
		/// <summary>
		/// Moves X and Y past Text as DrawText would draw it between Left and Right.
		/// </summary>
		public static void MeasureText(HCGraphics G, String Text, HCFont Font, int Left, int Right, ref int X, ref int Y) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Draws Text wrapping between Left and Right. Links is filled with the links met in the text.
		/// </summary>
		public static void DrawText(HCGraphics G, String Text, HCFont Font, HCBrush Brush, int Left, int Right, ref int X, ref int Y, bool CenterAlign, List<String> Links) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Draws Text wrapping between Left and Right, shifted right by Offset; the words in
		/// Highlights are marked.
		/// </summary>
		public static void DrawText(HCGraphics G, String Text, HCFont Font, HCBrush Brush, int Offset, int Left, int Right, ref int X, ref int Y, bool CenterAlign, List<String> Highlights) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Moves X and Y past a dot of DotSize on a line of LineHeight.
		/// </summary>
		public static void MeasureDot(int Left, int Right, ref int X, ref int Y, int DotSize, int LineHeight) {
			throw new NotImplementedException();
		}

		public static void DrawDot(HCGraphics G, HCBrush Brush, int Offset, int Right, ref int X, ref int Y, int DotSize, int LineHeight) {
			throw new NotImplementedException();
		}

		public static void MeasureScriptId(HCGraphics G, String ScriptId, HCFont Font, int Left, int Right, ref int X, ref int Y) {
			throw new NotImplementedException();
		}

		public static void DrawScriptId(HCGraphics G, String ScriptId, HCFont Font, int Offset, int Right, ref int X, ref int Y, bool CenterAlign) {
			throw new NotImplementedException();
		}
	}
}
