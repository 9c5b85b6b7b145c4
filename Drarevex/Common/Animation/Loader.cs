/*
 * The loading screen of a movie's web export, shown while its media load: its kind, and for a
 * custom loader the bar, the percentage, the text and the image it shows and where.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class Loader {
		/// <summary>
		/// The default loading screen: centred, a 200 by 10 grey bar with its percentage below,
		/// waiting up to 10 seconds for a sound.
		/// </summary>
		public Loader() {
			LoaderType = LoaderTypes.Default;
			CenterX = new Percent(50);
			CenterY = new Percent(50);
			AudioTimeout = 10;
			ShowBackgroundImage = true;
			ShowLoaderBar = true;
			LoaderBarSize = new HCPointD(200, 10);
			LoaderBarColor = new HCColor(128, 128, 128);
			LoaderBarBackColor = new HCColor(255, 255, 255);
			LoaderBarBorderColor = new HCColor(64, 64, 64);
			LoaderBarBorderWidth = 1;
			ShowLoaderPercentage = true;
			LoaderPercentageFont = new TextFont { FontSize = 12 };
			LoaderPercentageColor = new HCColor(64, 64, 64);
			ShowLoaderText = false;
			LoaderTextFont = new TextFont { FontSize = 12 };
			LoaderTextColor = new HCColor(64, 64, 64);
			ShowLoaderImage = false;
			LoaderImageSize = new Percent(100);
		}

		/// <summary>
		/// Whether exports show the maker's logo on the loading screen: the free version does.
		/// </summary>
		public static bool ShowDrarevex {
			get { return !Keyboard.F5; }
		}

		public LoaderTypes LoaderType { get; set; }
		/// <summary>
		/// Where the loader sits on the page, in percent of the free width and height.
		/// </summary>
		public Percent CenterX { get; set; }
		public Percent CenterY { get; set; }
		/// <summary>
		/// Seconds to wait for a sound to load before going on without it.
		/// </summary>
		public int AudioTimeout { get; set; }
		/// <summary>
		/// Whether the movie's background image is shown (and loaded first) behind the loader.
		/// </summary>
		public bool ShowBackgroundImage { get; set; }

		public bool ShowLoaderBar { get; set; }
		/// <summary>
		/// Width (X) and height (Y) of the bar in pixels.
		/// </summary>
		public HCPointD LoaderBarSize { get; set; }
		public HCColor LoaderBarColor { get; set; }
		public HCColor LoaderBarBackColor { get; set; }
		public HCColor LoaderBarBorderColor { get; set; }
		public int LoaderBarBorderWidth { get; set; }

		public bool ShowLoaderPercentage { get; set; }
		public TextFont LoaderPercentageFont { get; set; }
		public HCColor LoaderPercentageColor { get; set; }

		public bool ShowLoaderText { get; set; }
		public string LoaderText { get; set; }
		public TextFont LoaderTextFont { get; set; }
		public HCColor LoaderTextColor { get; set; }

		public bool ShowLoaderImage { get; set; }
		/// <summary>
		/// The name of the library image shown.
		/// </summary>
		public string LoaderImage { get; set; }
		/// <summary>
		/// The image's width in percent of the bar's width.
		/// </summary>
		public Percent LoaderImageSize { get; set; }
		public int LoaderImageBorderWidth { get; set; }
	}
}
