/*
 * Checks the movie's app id, creates an output folder named after the export, and has HTMLExporter
 * write the page content into it. If that works, it adds a 144-pixel icon, a config.xml manifest
 * and, when asked, fifteen splash images; CreateSplash draws each one and returns its config
 * entry. CreateSplash lays out text and images through DrawBoldTextInCenter and DrawImageInCentre,
 * and adds one step to the parent form's export progress each time. When the extension is not
 * "None", the folder is zipped beside itself and then deleted, so only the archive remains.
 */
using System;
using System.IO;
using Drarevex.Common.Animation;
using Drarevex.Common.Utilities;
using Drarevex.Common.ZipLib.Zip;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace DalraNia.Exporters
{
	class WidgetExporter
	{

		/// <summary>
		/// Returns false on any validation or folder error after showing a message. Otherwise it
		/// returns the success flag of the content export. NewParent must already hold a
		/// DialogExportTotal that this method can add to.
		/// </summary>
		public static bool ToWidget(HCForm NewParent, Movie MyMovie, string Name, string Folder, string FrameRate, string AudioCompression, string FileExtension, string Orientation, bool UsePlugins, bool IncludeSplashScreen, bool ShowErrors)
		{
			// https://developer.blackberry.com/html5/documentation/building_config_xml_file.html
			// https://developer.blackberry.com/html5/documentation/building_config_xml_file.html#orientation

			// const in config.xml requires "device.can()"
			// FS command bug - https://issues.apache.org/jira/browse/CB-6056

			if (String.IsNullOrEmpty(MyMovie.AppId))
			{
				MessageForm.Show(NewParent, Lang.Get("ErrorAppIdRequired"), Lang.Get("Export"), "Export", MessageBoxButtons.OK);
				return false;
			}
			// The app id may contain only letters, digits, dots and hyphens, and it needs at least
			// one dot. For example, "a.b-c" passes, while "app" and "a_b.c" fail.
			int Dots = 0;
			for (int i = 0; i < MyMovie.AppId.Length; i++)
			{
				if (MyMovie.AppId[i] != '.' && MyMovie.AppId[i] != '-' && !Char.IsLetterOrDigit(MyMovie.AppId[i]))
				{
					MessageForm.Show(NewParent, Lang.Get("ErrorAppIdInvalid"), Lang.Get("Export"), "Export", MessageBoxButtons.OK);
					return false;
				}
				if (MyMovie.AppId[i] == '.') Dots++;
			}
			if (Dots < 1)
			{
				MessageForm.Show(NewParent, Lang.Get("ErrorAppIdInvalid"), Lang.Get("Export"), "Export", MessageBoxButtons.OK);
				return false;
			}

			// Each of the fifteen CreateSplash calls below adds one to DialogExportProgress. 5 * 3
			// reserves exactly those 15 steps.
			if (IncludeSplashScreen) NewParent.DialogExportTotal += 5 * 3;

			// Folder "C:\out" with Name "Demo" and extension ".zip" gives the archive
			// "C:\out\Demo.zip" and the working folder "C:\out\Demo\".
			if (!Folder.EndsWith("" + Path.DirectorySeparatorChar)) Folder = Folder + Path.DirectorySeparatorChar;
			string ZipFile = Folder + Name + FileExtension;
			Folder = Folder + Name + Path.DirectorySeparatorChar;
			try
			{
				if (!Directory.Exists(Folder)) Directory.CreateDirectory(Folder);
			}
			catch (Exception e)
			{
				MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + Folder + "\r\n\r\n" + e.Message, Lang.Get("Export"), "Export", MessageBoxButtons.OK);
				return false;
			}
			string SplashFolder = Folder + "splash" + Path.DirectorySeparatorChar;
			if (IncludeSplashScreen)
			{
				try
				{
					if (!Directory.Exists(SplashFolder)) Directory.CreateDirectory(SplashFolder);
				}
				catch (Exception e)
				{
					MessageForm.Show(NewParent, Lang.Get("ErrorOutputFolder") + "\r\n\r\n" + SplashFolder + "\r\n\r\n" + e.Message, Lang.Get("Export"), "Export", MessageBoxButtons.OK);
					return false;
				}
			}

			// A value such as "OrientationLandscape" becomes "landscape". That lower-case form is
			// what the config preference and the splash rotation checks compare against.
			string NewOrientation = Orientation.Replace("Orientation", "").ToLower();

			bool HasAudioCordova = false;

			// create content
			HTMLExporterDetails Details = HTMLExporter.GetContent(NewParent, MyMovie, "index", Folder, "img", FrameRate, AudioCompression, NewOrientation, true, UsePlugins, out HasAudioCordova, ShowErrors, false, false);
			// Icon, config and zip are only produced when the content export succeeded. The
			// cleanup below still runs either way.
			if (Details.Success)
			{
				// create icon
				bool IconSaved = false;
				// A bitmap library item named by the movie icon is drawn centred in a 144x144
				// image. In every other case (no icon, a non-bitmap item, or an empty bitmap) the
				// built-in widget image is saved instead.
				if (!String.IsNullOrEmpty(MyMovie.Icon))
				{
					ILibraryItem i = MyMovie.Library[MyMovie.Icon];
					if (i is BitmapItem)
					{
						if (((BitmapItem)i).Value != null)
						{
							HCImage Img = new HCImage(144, 144);
							HCGraphics Canvas = HCGraphics.FromImage(Img);
							Art.DrawImageInCentre(Canvas, ((BitmapItem)i).Value, new HCRectangle(0, 0, Img.Width, Img.Height));
							Canvas.Dispose();
							ImageCompress.SaveHCImage(Img, Folder + "icon.png", ImageExport.PNG, false);
							Img.Dispose();
							IconSaved = true;
						}
					}
				}
				if (!IconSaved)
				{
					ImageCompress.SaveHCImage(ImageManager.Get("MediumWidget"), Folder + "icon.png", ImageExport.PNG, false);
				}

				// create config.xml
				HCStringBuilder Config = new HCStringBuilder();
				Config.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n");
				// The plugin variant adds the gap namespace that the gap:plugin and gap:splash
				// elements below depend on. The version is always "1.0." followed by the movie
				// build number.
				if (UsePlugins)
					Config.Append("<widget xmlns=\"http://www.w3.org/ns/widgets\" xmlns:gap=\"http://phonegap.com/ns/1.0\" id=\"" + Tools.AttEncode(MyMovie.AppId) + "\" version=\"1.0." + MyMovie.Build + "\" width=\"" + MyMovie.Width + "\" height=\"" + MyMovie.Height + "\" viewmodes=\"windowed fullscreen\">\r\n");
				else
					Config.Append("<widget xmlns=\"http://www.w3.org/ns/widgets\" id=\"" + Tools.AttEncode(MyMovie.AppId) + "\" version=\"1.0." + MyMovie.Build + "\" width=\"" + MyMovie.Width + "\" height=\"" + MyMovie.Height + "\" viewmodes=\"windowed fullscreen\">\r\n");
				Config.Append("<content src=\"index.html\"/>\r\n");
				Config.Append("<icon src=\"icon.png\"/>\r\n");
				// The display name falls back to the export name when the movie has no title. The
				// short name is always the export name.
				string FileName = MyMovie.Title;
				if (String.IsNullOrEmpty(FileName)) FileName = Name;
				Config.Append("<name short=\"" + Tools.AttEncode(Name) + "\">" + Tools.XmlEncode(FileName) + "</name>\r\n");
				Config.Append("<description>" + Tools.XmlEncode(MyMovie.Description) + "</description>\r\n");
				Config.Append("<author href=\"" + Tools.AttEncode(MyMovie.Website) + "\" email=\"" + Tools.AttEncode(MyMovie.EMail) + "\">" + Tools.XmlEncode(MyMovie.Author) + "</author>\r\n");
				Config.Append("<licence>Copyright (c) " + DateTime.Now.Year + " " + Tools.XmlEncode(MyMovie.Author) + ".</licence>\r\n");
				Config.Append("<access origin=\"*\" />\r\n");
				Config.Append("<preference name=\"Fullscreen\" value=\"true\" />\r\n");
				// The first character of the colour string is dropped. A six-digit result such as
				// 336699 gets an opaque "ff" prefix and is written as 0xff336699.
				string Colour = Tools.FromColor(MyMovie.BackColor).ToLower().Substring(1);
				if (Colour.Length == 6) Colour = "ff" + Colour;
				Config.Append("<preference name=\"BackgroundColor\" value=\"0x" + Colour + "\"/>\r\n");
				Config.Append("<preference name=\"Orientation\" value=\"" + NewOrientation + "\" />\r\n");
				if (UsePlugins)
				{
					Config.Append("<gap:plugin name=\"com.phonegap.plugin.statusbar\" version=\"1.1.0\" />\r\n");
				}

				// audio
				if (UsePlugins)
				{
					// HasAudioCordova was set by the content export, so the media plugin is only
					// requested when the generated content uses it.
					if (HasAudioCordova)
					{
						Config.Append("<gap:plugin name=\"org.apache.cordova.media\" version=\"0.2.13\" />\r\n");
					}
				}


				// orientation
				if (UsePlugins)
				{
					// The orientation plugin is only needed for a fixed orientation. Any other
					// orientation value adds nothing.
					if (NewOrientation == "landscape" || NewOrientation == "portrait")
					{
						Config.Append("<gap:plugin name=\"net.yoik.cordova.plugins.screenorientation\" version=\"1.3.1\" />\r\n");
					}
				}

				if (IncludeSplashScreen)
				{
					if (UsePlugins)
					{
						Config.Append("<gap:plugin name=\"org.apache.cordova.splashscreen\" />\r\n");
						Config.Append("<preference name=\"auto-hide-splash-screen\" value=\"false\" />\r\n");
					}
				}

				// orientation check  http://stackoverflow.com/questions/6898016/android-how-to-change-screen-orientation-programatically-using-phonegap
				if (IncludeSplashScreen)
				{
					// The order of these calls sets both the order of the splash elements in
					// config.xml and the order the files are written. The iOS and Windows Phone
					// sizes keep their given dimensions. CreateSplash squares the Android sizes.
					Config.Append("<preference name=\"splashscreen\" value=\"splash\" />\r\n");
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 320, 480));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 640, 960));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 640, 1136));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 768, 1004));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 1024, 748));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 1536, 2008));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 2048, 1496));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 750, 1334));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 1242, 2208));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "ios", null, NewOrientation, 2208, 1242));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "android", "ldpi", NewOrientation, 200, 320));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "android", "mdpi", NewOrientation, 320, 480));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "android", "hdpi", NewOrientation, 480, 800));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "android", "xhdpi", NewOrientation, 720, 1280));
					Config.Append(CreateSplash(NewParent, MyMovie, SplashFolder, "wp8", null, NewOrientation, 768, 1280));
				}


				// config.xml is saved last, after every splash file exists, because the splash
				// entries come from the CreateSplash return values.
				Config.Append("</widget>\r\n");
				HCIO.Save(Folder + "config.xml", Config.ToString());


				// The whole working folder, including the splash subfolder, goes into the archive.
				if (FileExtension != "None")
				{
					// create zip
					FastZip Zip = new FastZip();
					Zip.CreateZip(ZipFile, Folder, true, null);
				}
			}

			// With any extension other than "None", the working folder is removed, including after
			// a failed export. Errors while deleting are ignored, so they never change the return
			// value.
			if (FileExtension != "None")
			{
				//Clean
				try
				{
					if (Directory.Exists(Folder))
					{
						Directory.Delete(Folder, true);
					}
				}
				catch
				{
				}
			}
			return Details.Success;
		}

		/// <summary>
		/// Draws one splash image into Folder, adds one to the parent's export progress, and
		/// returns the gap:splash element for config.xml. The layout is a title band, a central
		/// picture, an optional website or author line, and a footer with the build and application
		/// versions.
		/// </summary>
		static string CreateSplash(HCForm NewParent, Movie MyMovie, string Folder, string Platform, string Density, string Orientation, int W, int H)
		{
			// Android images are made square by cutting the longer side down to the shorter, so
			// 480x800 becomes 480x480. Orientation is cleared, so they are never rotated.
			if (Platform == "android")
			{
				Orientation = null;
				if (W > H)
				{
					W = H;
				}
				else if (H > W)
				{
					H = W;
				}
			}

			HCImage Img = new HCImage(W, H);
			HCGraphics Canvas = HCGraphics.FromImage(Img);
			
			HCColor BackColor = MyMovie.BackColor;
			// A pure black background is nudged to 1,1,1, so the fill is never exactly 0,0,0.
			if (BackColor.R == 0 && BackColor.G == 0 && BackColor.B == 0) BackColor = new HCColor(1, 1, 1);

			HCBrush Bg = new HCBrush(BackColor);
			// Android output is a .9.png. Its background is inset by one pixel, leaving the outer
			// frame for the black marker lines drawn on the edges.
			if (Platform == "android")
			{
				Canvas.FillFlatRectangle(Bg, 1, 1, W - 2, H - 2);
				Canvas.Rough();
				Canvas.DrawLine(HCPen.Black, 1, 0, 2, 0);
				Canvas.DrawLine(HCPen.Black, W - 3, 0, W - 2, 0);
				Canvas.DrawLine(HCPen.Black, 0, 1, 0, 2);
				Canvas.DrawLine(HCPen.Black, 0, H - 3, 0, H - 2);
				Canvas.DrawLine(HCPen.Black, W - 1, 1, W - 1, H - 2);
				Canvas.DrawLine(HCPen.Black, 1, H - 1, W - 2, W - 1);
				Canvas.VerySmooth();
			}
			else
			{
				Canvas.FillFlatRectangle(Bg, 0, 0, W, H);
			}
			Bg.Dispose();
			// When the image shape does not match the requested orientation, drawing is rotated
			// about the centre. For example, a 2208x1242 image with "portrait" is turned 90
			// degrees.
			if (W > H && Orientation == "portrait")
			{
				Canvas.RotateTransformAt(90d, W / 2, H / 2);
			}
			else if (H > W && Orientation == "landscape")
			{
				Canvas.RotateTransformAt(270d, W / 2, H / 2);
			}

			// The layout square is 90% of the shorter side. For 320x480 that is 288, so Img1 is
			// (16, 96, 288, 288). The title band Img2 is 57 high; the picture Img3 starts 66 down
			// and is 178 high; the caption line Img5 starts 241 down and the footer Img4 starts
			// 267 down, each 20 high.
			int MinWH = (int)Math.Min(W, H);
			MinWH = (int)(MinWH * 0.9);
			HCRectangle Img1 = new HCRectangle((W - MinWH) / 2, (H - MinWH) / 2, MinWH, MinWH);
			HCRectangle Img2 = new HCRectangle(Img1.Left, Img1.Top, Img1.Width, (int)(Img1.Height * 0.2));
			HCRectangle Img3 = new HCRectangle(Img1.Left, Img1.Top + (int)(Img1.Height * 0.23), Img1.Width, (int)(Img1.Height * 0.62));
			HCRectangle Img4 = new HCRectangle(Img1.Left, Img1.Top + (int)(Img1.Height * 0.93), Img1.Width, (int)(Img1.Height * 0.07));
			HCRectangle Img5 = new HCRectangle(Img1.Left, Img1.Top + (int)(Img1.Height * 0.84), Img1.Width, (int)(Img1.Height * 0.07));

			if (!Loader.ShowDrarevex)
			{
				if (!String.IsNullOrEmpty(MyMovie.Author) || !String.IsNullOrEmpty(MyMovie.Website))
				{
					// Img3 normally runs to 85% of the square, which overlaps the caption line
					// starting at 84%. When a caption will be drawn, it is cut back to end at 78%.
					Img3.Height -= (int)(Img1.Height * 0.07);
				}
			}

			string TitleText = MyMovie.Title;
			if (String.IsNullOrEmpty(TitleText)) TitleText = MyMovie.Loader.LoaderText;
			if (String.IsNullOrEmpty(TitleText)) TitleText = Path.GetFileNameWithoutExtension(MyMovie.Filename);

			// The text is black when the average of the background channels is above 128, and
			// white otherwise.
			bool Light = (MyMovie.BackColor.R + MyMovie.BackColor.G + MyMovie.BackColor.B) / 3 > 128;
			HCBrush TextBrush = HCBrush.Black;
			if (!Light)
			{
				TextBrush = HCBrush.White;
			}
			string FontName = Art.FontName;
			if (!Loader.ShowDrarevex)
			{
				// This brush is created here and disposed at the end of the method. The shared
				// black and white brushes used in the other branch are never disposed.
				FontName = MyMovie.Loader.LoaderTextFont.GetFontName();
				TextBrush = new HCBrush(MyMovie.Loader.LoaderTextColor);
			}
			DrawBoldTextInCenter(Canvas, TitleText, FontName, Img2.Height * 0.7f, TextBrush, Img2);

			int Pad = (int)(Img4.Height * 0.1);

			if (Loader.ShowDrarevex)
			{
				// Without a custom loader image the logo gets a padding of 10% of the square. A
				// loader bitmap gets only the footer-based Pad.
				DrawImageInCentre(Canvas, Drarevex.Core.Utilities.ImageManager.Get("LargeDrarevex", Light), Img3, (int)(Img1.Height * 0.1));
			}
			else
			{
				bool Drawn = false;
				if (!String.IsNullOrEmpty(MyMovie.Loader.LoaderImage))
				{
					ILibraryItem i = MyMovie.Library[MyMovie.Loader.LoaderImage];
					if (i is BitmapItem)
					{
						if (((BitmapItem)i).Value != null)
						{
							DrawImageInCentre(Canvas, ((BitmapItem)i).Value, Img3, Pad);
							Drawn = true;
						}
					}
				}
				if (!Drawn)
				{
					DrawImageInCentre(Canvas, Drarevex.Core.Utilities.ImageManager.Get("LargeDrarevex", Light), Img3, (int)(Img1.Height * 0.1));
				}

				// The website takes priority over the author, and only one caption is ever drawn.
				if (!String.IsNullOrEmpty(MyMovie.Website))
				{
					DrawBoldTextInCenter(Canvas, MyMovie.Website, FontName, Img5.Height * 0.9f, TextBrush, Img5);
				}
				else if (!String.IsNullOrEmpty(MyMovie.Author))
				{
					DrawBoldTextInCenter(Canvas, MyMovie.Author, FontName, Img5.Height * 0.7f, TextBrush, Img5);
				}
			}

			// The footer row is: movie icon, pad, build text, pad, half-icon gap, logo, pad,
			// version text. Wide adds up those widths so the row can be centred. Every x position
			// below starts from Img4.Left + (Img4.Width - Wide) / 2.
			HCSizeD SBuild = Canvas.MeasureString("1.0." + MyMovie.Build, Art.GetFont(Img4.Height * 0.7f), Img4.Width, Art.SFormat);
			HCSizeD SVersion = Canvas.MeasureString(Tools.Version.Major + "." + Tools.Version.Minor + "." + Tools.Version.Build, Art.GetFont(Img4.Height * 0.7f), Img4.Width, Art.SFormat);
			int Wide = (int)(SBuild.Width + SVersion.Width + Img4.Height + Img4.Height + Pad * 3 + Img4.Height / 2);

			DrawImageInCentre(Canvas, Drarevex.Core.Utilities.ImageManager.Get("MediumMovie", Light), new HCRectangle(Img4.Left + (Img4.Width - Wide) / 2, Img4.Top, Img4.Height, Img4.Height), 0);
			Canvas.DrawString("1.0." + MyMovie.Build, Art.GetFont(Img4.Height * 0.7f), TextBrush, Img4.Left + (Img4.Width - Wide) / 2 + Pad + Img4.Height, Img4.Top + (Img4.Height - SBuild.Height) / 2, Art.SFormat);
			DrawImageInCentre(Canvas, Drarevex.Core.Utilities.ImageManager.Get("LargeDrarevex", Light), new HCRectangle(Img4.Left + (Img4.Width - Wide) / 2 + (int)(Img4.Height + Pad + Pad + SBuild.Width) + Img4.Height / 2, Img4.Top, Img4.Height, Img4.Height), 0);
			Canvas.DrawString(Tools.Version.Major + "." + Tools.Version.Minor + "." + Tools.Version.Build, Art.GetFont(Img4.Height * 0.7f), TextBrush, Img4.Left + (Img4.Width - Wide) / 2 + Pad + Pad + Pad + Img4.Height + Img4.Height + SBuild.Width + Img4.Height / 2, Img4.Top + (Img4.Height - SVersion.Height) / 2, Art.SFormat);

			// File names look like "splash-320x480.png". Android uses the squared width, for
			// example "splash-480.9.png", matching the nine-patch layout drawn above.
			string FileName = "splash-" + W + "x" + H + ".png";
			if (Platform == "android")
			{
				FileName = "splash-" + W + ".9.png";
			}
			Canvas.Dispose();
			Img.Save(Folder + FileName);
			Img.Dispose();

			if (!Loader.ShowDrarevex)
			{
				TextBrush.Dispose();
			}

			NewParent.DialogExportProgress += 1;

			//http://docs.phonegap.com/en/3.3.0/guide_splashscreens.md.html#Splash%20Screens_size
			//http://stackoverflow.com/questions/16720173/inexplicable-error-duplicate-resource-splash-is-defined
			if (Density != null) return "<gap:splash src=\"splash/" + FileName + "\" gap:platform=\"" + Platform + "\" gap:density=\"" + Density + "\" width=\"" + W + "\" height=\"" + H + "\" />\r\n";
			return "<gap:splash src=\"splash/" + FileName + "\" gap:platform=\"" + Platform + "\" width=\"" + W + "\" height=\"" + H + "\" />\r\n";
		}

		/// <summary>
		/// Shrinks the box by Padding on every side, then scales the image to fit both dimensions,
		/// never beyond twice its size, and centres it. A 100x100 image in a 288x178 box scales by
		/// 1.78 and is drawn 178 wide, starting 55 pixels in. A null image draws nothing.
		/// </summary>
		public static void DrawImageInCentre(HCGraphics Canvas, HCImage Img, HCRectangle Box, int Padding)
		{
			if (Img != null)
			{
				if (Padding > 0)
				{
					Box = new HCRectangle(Box.Left + Padding, Box.Top + Padding, Box.Width - Padding - Padding, Box.Height - Padding - Padding);
				}
				double Scale = Math.Min((double)Box.Height / (double)Img.Height, (double)Box.Width / (double)Img.Width);
				if (Scale > 2) Scale = 2;
				Canvas.DrawImage(Img, Box.Left + (Box.Width - Img.Width * Scale) / 2, Box.Top + (Box.Height - Img.Height * Scale) / 2, Img.Width * Scale, Img.Height * Scale);
			}
		}

		/// <summary>
		/// Returns without drawing for null text, a negative box size or a zero font size.
		/// </summary>
		public static void DrawBoldTextInCenter(HCGraphics Canvas, string Text, string FontName, double FontSize, HCBrush B, HCRectangle Box)
		{
			if (Text == null || Box.Width < 0 || Box.Height < 0 || FontSize == 0) return;

			Box = new HCRectangle(Box.Left, Box.Top, Box.Width - 1, Box.Height - 1);

			HCFont Font = new HCFont(FontName, FontSize);
			HCSizeD Size = Canvas.MeasureString(Text, Font, Box.Width, Art.SCFormat);
			// The font shrinks by 10% per pass until the text, wrapped to the box width, fits in
			// both directions. Each discarded font is disposed.
			while ((Size.Height > Box.Height || Size.Width > Box.Width))
			{
				FontSize *= 0.9f;
				Font.Dispose();
				Font = new HCFont(FontName, FontSize);
				Size = Canvas.MeasureString(Text, Font, Box.Width, Art.SCFormat);
			}

			// The measured text is drawn in a rectangle centred vertically in the box.
			Canvas.DrawString(Text, Font, B, new HCRectangle(Box.Left, Box.Top + Tools.RoundDouble((Box.Height - Size.Height) / 2), Box.Width, Tools.RoundDouble(Size.Height)), Art.SCFormat);

			Font.Dispose();
		}
	}
}
