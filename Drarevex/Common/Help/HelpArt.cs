/*
 * Draws and measures the flowing pieces of help text: words that wrap within a left and right
 * edge, a dot between pieces, and a script id. X and Y hold the pen position and are moved past
 * each piece, so pieces drawn one after another flow on as one paragraph.
 * A word written {Key} is a link to the help page Key, shown as the text of that key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Common.Help {
	public static class HelpArt {
		/// <summary>
		/// Moves X and Y past Text as DrawText would draw it between Left and Right.
		/// </summary>
		public static void MeasureText(HCGraphics G, String Text, HCFont Font, int Left, int Right, ref int X, ref int Y) {
			Flow(G, Text, Font, null, 0, Left, Right, ref X, ref Y, false, null, null);
		}

		/// <summary>
		/// Draws Text wrapping between Left and Right. Links is filled with the links met in the text.
		/// </summary>
		public static void DrawText(HCGraphics G, String Text, HCFont Font, HCBrush Brush, int Left, int Right, ref int X, ref int Y, bool CenterAlign, List<String> Links) {
			Flow(G, Text, Font, Brush, 0, Left, Right, ref X, ref Y, CenterAlign, Links, null);
		}

		/// <summary>
		/// Draws Text wrapping between Left and Right, shifted right by Offset; the words in
		/// Highlights are marked.
		/// </summary>
		public static void DrawText(HCGraphics G, String Text, HCFont Font, HCBrush Brush, int Offset, int Left, int Right, ref int X, ref int Y, bool CenterAlign, List<String> Highlights) {
			Flow(G, Text, Font, Brush, Offset, Left, Right, ref X, ref Y, CenterAlign, null, Highlights);
		}

		/// <summary>
		/// Moves X and Y past a dot of DotSize on a line of LineHeight.
		/// </summary>
		public static void MeasureDot(int Left, int Right, ref int X, ref int Y, int DotSize, int LineHeight) {
			PlaceDot(Left, Right, ref X, ref Y, DotSize, LineHeight);
		}

		public static void DrawDot(HCGraphics G, HCBrush Brush, int Offset, int Right, ref int X, ref int Y, int DotSize, int LineHeight) {
			PlaceDot(0, Right, ref X, ref Y, DotSize, LineHeight);
			G.FillEllipseD(Brush, new HCRectangleD(Offset + X - DotSize * 3 / 2, Y + (LineHeight - DotSize) / 2 + 1, DotSize, DotSize));
		}

		public static void MeasureScriptId(HCGraphics G, String ScriptId, HCFont Font, int Left, int Right, ref int X, ref int Y) {
			PlacePiece(G, ScriptId, Font, Left, Right, ref X, ref Y);
		}

		public static void DrawScriptId(HCGraphics G, String ScriptId, HCFont Font, int Offset, int Right, ref int X, ref int Y, bool CenterAlign) {
			int Width = PlacePiece(G, ScriptId, Font, 0, Right, ref X, ref Y);
			int Start = X - Width;
			if (CenterAlign)
				Start = (Right - Width) / 2;
			G.DrawString(ScriptId, Font, ArtColors.HighlightBrush, Offset + Start, Y, StringFormat.GenericTypographic);
		}

		/// <summary>
		/// The height of one line of text in Font.
		/// </summary>
		static int LineHeight(HCFont Font) {
			return (int)Math.Ceiling(Font.Size * 1.25);
		}

		/// <summary>
		/// Moves the pen past a dot with a gap on each side, starting a new line at Left when the dot
		/// does not fit before Right.
		/// </summary>
		static void PlaceDot(int Left, int Right, ref int X, ref int Y, int DotSize, int LineHeight) {
			if (X + DotSize * 2 > Right) {
				X = Left;
				Y += (int)Math.Ceiling(LineHeight * 1.25);
			}
			X += DotSize * 2;
		}

		/// <summary>
		/// Moves the pen past Text kept on one line, starting a new line at Left when it does not fit
		/// before Right; gives the width of the text.
		/// </summary>
		static int PlacePiece(HCGraphics G, String Text, HCFont Font, int Left, int Right, ref int X, ref int Y) {
			int Width = (int)Math.Ceiling(G.MeasureString(Text, Font, int.MaxValue, StringFormat.GenericTypographic).Width);
			if (X + Width > Right && X > Left) {
				X = Left;
				Y += LineHeight(Font);
			}
			X += Width;
			return Width;
		}

		/// <summary>
		/// Lays the words of Text out from the pen, wrapping between Left and Right; draws them when
		/// Brush is given. Links and Highlights are as DrawText takes them.
		/// </summary>
		static void Flow(HCGraphics G, String Text, HCFont Font, HCBrush Brush, int Offset, int Left, int Right, ref int X, ref int Y, bool CenterAlign, List<String> Links, List<String> Highlights) {
			int Space = (int)Math.Ceiling(Font.Size * 0.3);
			List<String> Words = new List<String>();
			List<int> WordX = new List<int>(), WordY = new List<int>(), WordWidth = new List<int>();
			string[] Lines = Text.Split('\n');
			for (int l = 0; l < Lines.Length; l++) {
				if (l > 0) {
					X = Left;
					Y += LineHeight(Font);
				}
				foreach (string Word in Lines[l].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
					if (X > Left && (Words.Count > 0 || l > 0))
						X += Space;
					string Shown = Word;
					if (Word.StartsWith("{") && Word.EndsWith("}"))
						Shown = Lang.Get(Word.Substring(1, Word.Length - 2));
					Words.Add(Word);
					WordWidth.Add(PlacePiece(G, Shown, Font, Left, Right, ref X, ref Y));
					WordX.Add(X - WordWidth[WordWidth.Count - 1]);
					WordY.Add(Y);
				}
			}
			if (Brush == null)
				return;
			for (int w = 0; w < Words.Count; w++) {
				int Shift = Offset;
				if (CenterAlign) {
					// The line's words are moved right by half the room left after its last word.
					int Last = w;
					while (Last + 1 < Words.Count && WordY[Last + 1] == WordY[w])
						Last++;
					Shift += (Right - WordX[Last] - WordWidth[Last]) / 2;
				}
				string Word = Words[w];
				HCBrush WordBrush = Brush;
				if (Word.StartsWith("{") && Word.EndsWith("}")) {
					Word = Word.Substring(1, Word.Length - 2);
					if (Links != null)
						Links.Add(Word);
					Word = Lang.Get(Word);
					WordBrush = ArtColors.HighlightBrush;
				}
				if (Highlights != null && Highlights.Exists(Highlight => Highlight.Length > 0 && Word.IndexOf(Highlight, StringComparison.OrdinalIgnoreCase) >= 0))
					G.FillRectangle(ArtColors.HighlightBrush, new HCRectangle(WordX[w] + Shift, WordY[w] + LineHeight(Font) - 2, WordWidth[w], 2));
				G.DrawString(Word, Font, WordBrush, WordX[w] + Shift, WordY[w], StringFormat.GenericTypographic);
			}
		}
	}
}
