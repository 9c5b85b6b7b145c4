/*
 * Renders library items to PNG images for the HTML export and for converting items to bitmaps.
 * The export variants draw the item at the largest zoom it is shown at, write the files into
 * ImageFolder and return the file names.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace Drarevex.Common.Utilities {
	public static class PNGRender {
		public static string Text(ISceneHolder Document, Text Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, string ImageFolder) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Writes the video's still image, or its play button image when Button is true.
		/// </summary>
		public static string Video(ISceneHolder Document, Video Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, string ImageFolder, bool Button) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Writes one image for each state of the button.
		/// </summary>
		public static List<string> Button(ISceneHolder Document, Button Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			throw new NotImplementedException();
		}

		public static List<string> Checkbox(ISceneHolder Document, InputCheckbox Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			throw new NotImplementedException();
		}

		public static void Shape(ISceneHolder Document, Shape Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			throw new NotImplementedException();
		}

		public static void Drawing(ISceneHolder Document, Drawing Item, string Name, double MaxZoomX, double MaxZoomY, double MaxZoom, double AveRatio, string ImageFolder) {
			throw new NotImplementedException();
		}

		public static HCImage Drawing(Library Library, Drawing Item, HCSize Size) {
			throw new NotImplementedException();
		}

		public static HCImage ShapeImage(Shape Item, int Width, int Height) {
			throw new NotImplementedException();
		}
	}
}
