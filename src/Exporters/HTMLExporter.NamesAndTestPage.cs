/*
 * Builds the file names, variable names and identifiers used in the exported web page, and writes
 * a sample page that embeds that page in a frame. Image and cursor names go through
 * EncodeFilename, which strips quotes. Safe names keep only identifier characters. TestPage runs
 * on its own: it reads the movie's metadata, size and scale to write the frame and the copyable
 * embed snippet.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Languages = Drarevex.Core.Languages;

namespace DalraNia.Exporters
{
	internal partial class HTMLExporter 
	{
		#region Moving Helpers

		/// <summary>
		/// Chekcs 2 frames to see if they need to have moves made
		/// </summary>
		private static bool HasMoved(Frame M, Frame N)
		{
			// Any one differing property is enough. A nonzero M.Rotations counts as movement even
			// when every compared value matches N.
			if (M.Angle != N.Angle) return true;
			if (M.Opacity != N.Opacity) return true;
			if (M.Rotations != 0) return true;
			if (M.X != N.X) return true;
			if (M.Y != N.Y) return true;
			if (M.ZoomX != N.ZoomX) return true;
			if (M.ZoomY != N.ZoomY) return true;
			if (M.SkewX != N.SkewX) return true;
			if (M.SkewY != N.SkewY) return true;
			return false;
		}
		
		#endregion

		#region Helpers

		/// <summary>
		/// Gets the made style info
		/// </summary>
		private static string GetRepeatStyle(Dictionary<string, string> RepeatStyle, string Style) {
			// A style found in the map resolves to its mapped value. Both paths go through
			// GetVariableName, so the result is always a variable name.
			if (RepeatStyle.ContainsKey(Style)) return GetVariableName(RepeatStyle[Style]);
			return GetVariableName(Style);
		}

		/// <summary>
		/// Gets the made button image name
		/// </summary>
		private static string GetRepeatButtonImage(Dictionary<string, string> RepeatButtons, string Image) {
			// A name missing from the map comes back unchanged rather than causing an error.
			if (RepeatButtons.ContainsKey(Image)) return RepeatButtons[Image];
			return Image;
		}

		/// <summary>
		/// Gets the made checkbox image name
		/// </summary>
		private static string GetRepeatCheckboxImage(Dictionary<string, string> RepeatCheckboxs, string Image) { 
			if (RepeatCheckboxs.ContainsKey(Image)) return RepeatCheckboxs[Image];
			return Image;
		}

		private static string EncodeFilename(string Filename) {
			HCStringBuilder O = new HCStringBuilder();
			// Only single and double quotes are removed; every other character is kept. For
			// example, Bob's "pic" becomes Bobs pic.
			foreach (char C in Filename) if (C != '\'' && C != '"') O.Append(C);
			return O.ToString();
		}

		/// <summary>
		/// gets the filename for a given filename, based on the image export
		/// </summary>
		private static string GetImageFilename(string Filename, ImageExport Export) {
			// The lookup in MyChangeExtension uses the raw Filename, not the encoded one, so its
			// keys must match names before the quotes are stripped.
			if (Export == ImageExport.HighQuality) return EncodeFilename(Filename) + ".jpg";
			if (Export == ImageExport.MediumQuality) {
				if (MyChangeExtension.ContainsKey(Filename)) return EncodeFilename(Filename) + "." + MyChangeExtension[Filename];
				return EncodeFilename(Filename) + ".png";
			}
			// Any export mode other than HighQuality or MediumQuality falls back to a .png name.
			return EncodeFilename(Filename) + ".png";
		}
		
		/// <summary>
		/// Gets the filenfame for gifs
		/// </summary>
		private static string GetGIFFilename(string Filename)
		{
			return EncodeFilename(Filename) + ".gif";
		}
		
		private static string GetCursorFilename(string Filename) {
			// Unlike the image names, no extension is added here, and spaces are removed as well
			// as quotes.
			return EncodeFilename(Filename).Replace(" ", "");
		}
		
		public static string GetBase64VariableName(string Filename) {
			if (DebugNames) {
				HCStringBuilder O = new HCStringBuilder();
				// This branch keeps only letters and digits and skips GetVariableName, so the name
				// stays readable.
				for (int i = 0; i < Filename.Length; i++) if (char.IsLetterOrDigit(Filename[i])) O.Append(Filename[i]);
				return O + "_B64";
			}
			return GetVariableName(Filename + "_B64");
		}
		
		/// <summary>
		/// Converts a double to a string for png transforms
		/// </summary>
		private static string ToDoubleString(double Value) {
			// Every ".00" is removed from the text Tools.ToMoney returns, so a value rendered as
			// 3.00 is written as 3.
			return Tools.ToMoney(Value).Replace(".00", "");
		}

		/// <summary>
		/// Converts a name to a safe string
		/// </summary>
		private static string GetSafeName(string Name, bool IsVariable) {
			HCStringBuilder O = new HCStringBuilder();
			for (int i = 0; i < Name.Length; i++) {
				// A hyphen survives only when IsVariable is false, since a hyphen is valid in a
				// name but not in a variable.
				if (char.IsLetterOrDigit(Name[i]) || Name[i] == '_') O.Append(Name[i]);
				else if (!IsVariable && Name[i] == '-') O.Append(Name[i]);
			}
			string M = O.ToString();
			// A variable may not start with a digit or underscore, so "3 Box" becomes "3Box" and
			// then "ID3Box". An empty result is returned empty, with no prefix.
			if (IsVariable && !string.IsNullOrEmpty(M) && !char.IsLetter(M[0])) M = "ID" + M;
			return M;
		}

		/// <summary>
		/// Converts the angle to degrees, nice and clean
		/// </summary>
		private static int ToNinety(double Angle) {
			// The angle snaps down to a multiple of 90, as the page's ToNinety does. For example,
			// 180 gives 180, 100 gives (100/90) → 1 → 90, and -60 gives (-60/90) →
			// -1 → -90.
			return 90 * (int)Math.Floor(Angle / 90);
		}
		
		#endregion

		#region Write Helpers

		/// <summary>
		/// Makes a test HTML page
		/// </summary>
		private static void TestPage(Movie MyMovie, string Folder, string Name, bool HasFlash, HTMLExporterDetails HED)
		{
			Version V = Tools.Version;
			
			HCStringBuilder MySB = new HCStringBuilder();
			
			MySB.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
			MySB.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r\n");
			MySB.Append("\t<head>\r\n");
			// When the movie has no title, the export name is used instead.
			if (string.IsNullOrEmpty(MyMovie.Title)) MySB.Append("\t\t<title>Test Page : " + Tools.HtmlEncode(Name) + "</title>\r\n");
			else MySB.Append("\t\t<title>Test Page : " + Tools.HtmlEncode(MyMovie.Title) + "</title>\r\n");
			MySB.Append("\t\t<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\" />\r\n");
			MySB.Append("\t\t<meta name=\"Generator\" content=\"" + SoftwareSettings.FullSoftwareName + " " + V.Major + "." + V.Minor + "\">\r\n");
			
			if (!string.IsNullOrEmpty(MyMovie.Author)) MySB.Append("\t\t<meta name=\"Author\" content=\"" + Tools.AttEncode(MyMovie.Author) + "\">\r\n");
			if (!string.IsNullOrEmpty(MyMovie.Description)) MySB.Append("\t\t<meta name=\"Description\" content=\"" + Tools.AttEncode(MyMovie.Description) + "\">\r\n");
			
			MySB.Append("\t</head>\r\n");
			MySB.Append("\t<body>\r\n");
			int Width = MyMovie.Width;
			int Height = MyMovie.Height;
			// Only the two ratio scales change the size; any other scale keeps the stored width
			// and height.
			switch(MyMovie.Scale) {
				// Height follows width: a width of 800 gives a height of 600. The cast truncates
				// any fraction.
				case MovieScale.Ratio4to3: Height = (int)((double)Width * 0.75); break;
				// Width follows height: a height of 600 gives 800 / 0.75... more exactly, 600 /
				// 0.75 gives a width of 800.
				case MovieScale.Ratio3to4: Width = (int)((double)Height / 0.75); break;
			}
			// The frame loads Name + ".html", so the exported page must be saved under that same
			// name. The transparent variant also adds allowtransparency and a transparent
			// background.
			if (MyMovie.TransparentBackground) MySB.Append("\t\t<iframe src=\"" + Tools.AttEncode(Name) + ".html\" frameborder=\"0\" scrolling=\"no\" allowtransparency=\"true\" style=\"width:" + Width + "px;height:" + Height + @"px !important;background-color:transparent;""" + AllowFullscreen + "></iframe>\r\n");
			else MySB.Append("\t\t<iframe src=\"" + Tools.AttEncode(Name) + ".html\" frameborder=\"0\" scrolling=\"no\" style=\"width:" + Width + "px;height:" + Height + "px !important;\"" + AllowFullscreen + "></iframe>\r\n");
			MySB.Append("\t\t<br />\r\n");
			MySB.Append("\t\t<a href=\"" + Tools.AttEncode(Name) + ".html\">" + Tools.AttEncode(Name) + ".html</a><br /><br />\r\n");
			MySB.Append("\t\t<b>" + Tools.HtmlEncode(Languages.Lang.Get("TestPageTitle")) + "</b><br />\r\n");
			if (HasFlash) MySB.Append("\t\t" + Tools.HtmlEncode(Languages.Lang.Get("TestPageFlashInstructions")) + "<br />\r\n");
			
			if (HED.AllowCacheOffline) {
				// With offline caching on, the instructions name both the image folder and the
				// Name_Cache.appcache file as things to upload.
				MySB.Append("\t\t" + Tools.HtmlEncode(Languages.Lang.Get("TestPageInstructions", Name, HED.ImageFolderName + " & " + Name + "_Cache.appcache")) + "<br />\r\n");
				MySB.Append("\t\t" + Tools.HtmlEncode(Languages.Lang.Get("TestPageCache", Name + "_Cache.appcache")) + "<br />\r\n");
			} else {
				MySB.Append("\t\t" + Tools.HtmlEncode(Languages.Lang.Get("TestPageInstructions", Name, HED.ImageFolderName)) + "<br />\r\n");
			}
			
			
			MySB.Append("\t\t" + Tools.HtmlEncode(Languages.Lang.Get("TestPageCode")) + "<br /><br />\r\n");
			// This repeats the iframe markup with its angle brackets and quotes written as
			// entities. The input box therefore shows the tag as text that can be copied, rather
			// than rendering it.
			if (MyMovie.TransparentBackground) MySB.Append("\t\t<input style=\"width:600px;\" value=\"&lt;iframe src=&quot;" + Tools.AttEncode(Name) + ".html&quot; style=&quot;width:" + Width + "px;height:" + Height + "px !important;background-color:transparent;&quot; frameborder=&quot;0&quot; scrolling=&quot;no&quot; allowtransparency=&quot;true&quot;" + AllowFullscreen + "&gt;&lt;/iframe&gt;\" />\r\n");
			else MySB.Append("\t\t<input style=\"width:600px;\" value=\"&lt;iframe src=&quot;" + Tools.AttEncode(Name) + ".html&quot; style=&quot;width:" + Width + "px;height:" + Height + "px !important;&quot; frameborder=&quot;0&quot; scrolling=&quot;no&quot;" + AllowFullscreen + "&gt;&lt;/iframe&gt;\" />\r\n");
			MySB.Append("\t\t<br /><br />\r\n");
			MySB.Append("\t\t<b>" + Tools.HtmlEncode(Languages.Lang.Get("TestPageGenerated", SoftwareSettings.FullSoftwareName + " " + V.Major + "." + V.Minor + "." + V.Build)) + "</b><br />\r\n");
			MySB.Append("\t\t<a href=\"http://www.vendor.example\" target=\"_new\">www.vendor.example</a>\r\n");
			MySB.Append("\t</body>\r\n");
			MySB.Append("</html>\r\n");
			// Folder is joined directly to the file name, so it must already end with a path
			// separator.
			HCIO.Save(Folder + "Test Page.html", MySB.ToString());
		}
		
		#endregion
	}
}
