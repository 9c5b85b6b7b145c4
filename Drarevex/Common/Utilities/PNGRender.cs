/*
 * Renders library items to PNG images for the HTML export and for converting items to bitmaps.
 * The export variants draw the item at the largest size it is shown at (100 movie units times
 * the largest zoom, one pixel a unit) and write Kind_Name.png into ImageFolder, Kind being the
 * kind as the page names its files (Text_Title.png, ButtonPress_Go.png: toggles are buttons and
 * options checkboxes there, shapes and drawings go by their type); they return the
 * pictures as data addresses, which the page takes in place of the files for embedded items.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace Drarevex.Common.Utilities {
	public static class PNGRender {
		public static string Text(ISceneHolder Document, Text Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, string ImageFolder) {
			return Write(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName("Text_", Name, ""));
		}

		/// <summary>
		/// Writes the video's still image, or its play button image when Button is true.
		/// </summary>
		public static string Video(ISceneHolder Document, Video Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, string ImageFolder, bool Button) {
			return Write(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName("Video_", Name, Button ? "_Play" : ""));
		}

		/// <summary>
		/// Writes one image for each state of the button, returned in the order normal, press and
		/// over; the over image only when the button uses it. A state is drawn with the button's
		/// colours, border and picture of that state put in place of its own for the while.
		/// </summary>
		public static List<string> Button(ISceneHolder Document, Button Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			List<string> Result = new List<string>();
			string Kind = "Button";
			Result.Add(Write(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName(Kind + "_", Name, "")));
			Result.Add(ButtonState(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName(Kind + "Press_", Name, ""), Item.FontPressColor, Item.PressColor, Item.BorderPressColor, Item.PressImage));
			if (Item.UseMouseOver)
				Result.Add(ButtonState(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName(Kind + "Over_", Name, ""), Item.FontOverColor, Item.OverColor, Item.BorderOverColor, Item.OverImage));
			return Result;
		}

		/// <summary>
		/// Writes the images normal, focus, over, checked, focus-checked and over-checked, in that
		/// order; the focus pair only when the box uses focus and the over pair only when it uses
		/// the mouse over look (their places are then empty strings). Focus adds a dotted ring,
		/// over a blue edge, as browsers show them.
		/// </summary>
		public static List<string> Checkbox(ISceneHolder Document, InputCheckbox Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			List<string> Result = new List<string>();
			bool WasChecked = Item.Checked;
			string[] Marks = { "", "Focus", "Over" };
			for (int C = 0; C < 2; C++) {
				Item.Checked = C == 1;
				for (int M = 0; M < 3; M++) {
					if ((M == 1 && !Item.UseFocus) || (M == 2 && !Item.UseMouseOver)) {
						Result.Add("");
						continue;
					}
					HCImage Image = Render(Document, Item, MaxZoomX, MaxZoomY);
					if (M > 0) {
						HCGraphics Graphics = HCGraphics.FromImage(Image);
						HCPen Ring = new HCPen(M == 1 ? new HCColor(0, 0, 0) : new HCColor(0, 120, 215), 1);
						if (M == 1)
							Ring.DashStyle = BorderTypes.Dotted;
						Graphics.DrawRectangle(Ring, new HCRectangle(0, 0, Image.Width - 1, Image.Height - 1));
						Graphics.Dispose();
					}
					Result.Add(Save(Image, ImageFolder + FileName("Checkbox" + Marks[M] + (C == 1 ? "Checked_" : "_"), Name, "")));
				}
			}
			Item.Checked = WasChecked;
			return Result;
		}

		public static void Shape(ISceneHolder Document, Shape Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			Write(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName(Item.Type + "_", Name, ""));
		}

		public static void Drawing(ISceneHolder Document, Drawing Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			Write(Document, Item, MaxZoomX, MaxZoomY, ImageFolder + FileName(Item.Type + "_", Name, ""));
		}

		/// <summary>
		/// The drawing as a picture of Size and room around it for its widest stroke, its images taken from Library.
		/// </summary>
		public static HCImage Drawing(Library Library, Drawing Item, HCSize Size) {
			return Paint(Item, Library, Size.Width, Size.Height, (new Shapes { DrawingData = Item.DrawingData }.GetMaxBorderWidth() + 1) / 2);
		}

		public static HCImage ShapeImage(Shape Item, int Width, int Height) {
			return Paint(Item, null, Width, Height);
		}

		static string ButtonState(ISceneHolder Document, Button Item, double MaxZoomX, double MaxZoomY, string Filename, HCColor Font, HCColor Face, HCColor Border, string Picture) {
			HCColor OwnFont = Item.FontColor, OwnFace = Item.Color, OwnBorder = Item.BorderColor;
			string OwnPicture = Item.Image;
			Item.FontColor = Font;
			Item.Color = Face;
			Item.BorderColor = Border;
			if (!string.IsNullOrEmpty(Picture))
				Item.Image = Picture;
			try {
				return Write(Document, Item, MaxZoomX, MaxZoomY, Filename);
			} finally {
				Item.FontColor = OwnFont;
				Item.Color = OwnFace;
				Item.BorderColor = OwnBorder;
				Item.Image = OwnPicture;
			}
		}

		static string Write(ISceneHolder Document, LibraryItem Item, double MaxZoomX, double MaxZoomY, string Filename) {
			return Save(Render(Document, Item, MaxZoomX, MaxZoomY), Filename);
		}

		static string Save(HCImage Image, string Filename) {
			Image.Save(Filename, HCImageFormats.Png);
			string Data = ImageCompress.SaveBase64Image(Image, ImageExport.Png);
			Image.Dispose();
			return Data;
		}

		/// <summary>
		/// The item at 100 units times the zoom a side, at least one pixel.
		/// </summary>
		static HCImage Render(ISceneHolder Document, LibraryItem Item, double MaxZoomX, double MaxZoomY) {
			return Paint(Item, Document.Library, Math.Max(1, (int)Math.Ceiling(100 * MaxZoomX)), Math.Max(1, (int)Math.Ceiling(100 * MaxZoomY)));
		}

		/// <summary>
		/// The item drawn over Width by Height with Pad pixels free around it for its strokes.
		/// </summary>
		static HCImage Paint(LibraryItem Item, Library Items, int Width, int Height, int Pad = 0) {
			HCImage Image = new HCImage(Width + 2 * Pad, Height + 2 * Pad);
			HCGraphics Graphics = HCGraphics.FromImage(Image);
			Graphics.VerySmooth();
			Item.Draw(Graphics, new HCRectangle(Pad, Pad, Width, Height), Items, 0, 1);
			Graphics.Dispose();
			return Image;
		}

		/// <summary>
		/// Kind, the name without quotes (as the page writes it), End and .png.
		/// </summary>
		static string FileName(string Kind, string Name, string End) {
			return Kind + Name.Replace("\"", "").Replace("'", "") + End + ".png";
		}
	}
}
