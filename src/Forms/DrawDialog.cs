/*
 * Draws the shared dialog header: a logo on the left that matches the interface theme, and a
 * right-aligned version label under it. It returns the body rectangle, which MenuBounds also gives
 * without drawing. Two private helpers build a film-strip fill and a rounded-rectangle path.
 */
using System;
using Drarevex.Core.Utilities;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace DalraNia.Forms
{
	class DrawDialog
	{
		/// <summary>
		/// This inset is used on the left, right and bottom of the dialog. It also offsets the logo
		/// and the version label.
		/// </summary>
		static int Border = 10;

		public static HCRectangle Render(HCEvent e, HCRectangle Bounds)
		{
			e.Graphics.SaveState();
			if (ArtColors.Interface == Interfaces.Light)
			{
				Art.DrawImageInCentreLeft(e.Graphics, Drarevex.Core.Utilities.ImageManager.Get("DrarevexBlack"), new HCRectangle(Bounds.Left + Border, Bounds.Top, 380, 53));
			}
			else
			{
				Art.DrawImageInCentreLeft(e.Graphics, Drarevex.Core.Utilities.ImageManager.Get("DrarevexWhite"), new HCRectangle(Bounds.Left + Border, Bounds.Top, 380, 52));
			}

			string Text = Lang.Get("Version") + " " + Tools.Version.Major + "." + Tools.Version.Minor + "." + Tools.Version.Build;
			HCSizeD Size = e.Graphics.MeasureString(Text, Art.GetFontBold(Art.TextHeight), Bounds.Width, Art.SFormat);
			e.Graphics.DrawString(Text, Art.GetFontBold(Art.TextHeight), ArtColors.TextBrush, Bounds.Right - Border - (int)Size.Width, Bounds.Top + 53, Art.SFormat);

			e.Graphics.RestoreState();
			return MenuBounds(Bounds);
		}

		public static HCRectangle MenuBounds(HCRectangle Bounds)
		{
			// The body starts 73 pixels below the top, under the 53-pixel logo row and the version
			// label. For bounds of 600x400 it is 580 wide and 307 minus the button height tall.
			return new HCRectangle(Bounds.Left + Border, Bounds.Top + 73, Bounds.Width - Border - Border, Bounds.Height - Border - Border - 73 - Art.DialogButtonHeight);
		}

		static void DrawFilm2(HCGraphics Canvas, HCRectangle Box, HCBrush Fill, HCBrush CellFill)
		{
			// For a 40-wide box: PerfSize is 20, Padding is 3 and HolSize is 4. The edge holes
			// step every 7 pixels and the frame cells every 23.
			int PerfSize = (int)(Box.Width * 0.5);
			int Padding = (int)(Box.Width * 0.075);
			int HolSize = (int)((PerfSize + Padding) / 3F - Padding);

			Canvas.SaveState();

			// Clipping to the box lets the strip and holes start above it and overrun below
			// without drawing outside. RestoreState undoes the clip.
			Canvas.ClipRectangle(Box, GraphicsClipTypes.Replace);

			HCPath GP = new HCPath();
			GP.AddRectangle(new HCRectangleD(Box.Left, Box.Top - PerfSize / 2, Box.Width, Box.Height + PerfSize));

			for (int y = Box.Top - 10; y < Box.Height + 20 + HolSize; y += HolSize + Padding)
			{
				GP.AddRectangle(new HCRectangle(Box.Left + Padding, y, HolSize, HolSize));
				GP.AddRectangle(new HCRectangle(Box.Right - Padding - HolSize, y, HolSize, HolSize));
			}

			for (int y = Box.Top - PerfSize / 2; y < Box.Height + 20; y += PerfSize + Padding)
			{
				GP.AddRectangle(new HCRectangle(Box.Left + Padding + HolSize + Padding, y, Box.Width - HolSize - HolSize - Padding * 4, PerfSize));
			}

			Canvas.FillPath(Fill, GP);

			GP = new HCPath();
			for (int y = Box.Top - PerfSize / 2; y < Box.Height + 20; y += PerfSize + Padding)
			{
				GP.AddRectangle(new HCRectangle(Box.Left + Padding + HolSize + Padding, y, Box.Width - HolSize - HolSize - Padding * 4, PerfSize));
			}

			Canvas.FillPath(CellFill, GP);

			Canvas.RestoreState();
		}

		static void GetRoundRectanglePath(HCPath GP, HCRectangle Box, float CornerFit)
		{
			if (Box.Width != 0 && Box.Height != 0)
			{
				// The corner diameter is 6, capped at Size * CornerFit * 2 and never below 1. For
				// a 4x10 box with CornerFit 0.5 it becomes 4.
				int Corner = 3;
				int Diameter = Corner * 2;
				int Size = Math.Min(Box.Width, Box.Height);
				if (Diameter > Size * CornerFit * 2) Diameter = (int)(Size * CornerFit * 2);
				if (Diameter < 1) Diameter = 1;

				GP.AddArc(Box.Left, Box.Top, Diameter, Diameter, 180, 90);
				GP.AddArc(Box.Right - Diameter, Box.Top, Diameter, Diameter, 270, 90);
				GP.AddArc(Box.Right - Diameter, Box.Bottom - Diameter, Diameter, Diameter, 0, 90);
				GP.AddArc(Box.Left, Box.Bottom - Diameter, Diameter, Diameter, 90, 90);
				GP.CloseAllFigures();
			}
		}
	}
}
