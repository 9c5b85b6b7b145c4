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
			LoaderPercentageFont = new WebFont { FontSize = 12 };
			LoaderPercentageColor = new HCColor(64, 64, 64);
			ShowLoaderText = false;
			LoaderTextFont = new WebFont { FontSize = 12 };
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

		[Editable(Help = "~LoaderTypeHelp")]
		public LoaderTypes LoaderType { get; set; }
		/// <summary>
		/// Where the loader sits on the page, in percent of the free width and height.
		/// </summary>
		[Editable(IsPercent = true, Help = "~CenterXHelp", RequiresValue = new string[] { "LoaderType", "!None" })]
		public Percent CenterX { get; set; }
		[Editable(IsPercent = true, Help = "~CenterYHelp", RequiresValue = new string[] { "LoaderType", "!None" })]
		public Percent CenterY { get; set; }
		/// <summary>
		/// Seconds to wait for a sound to load before going on without it.
		/// </summary>
		[Editable(Min = 0, Max = 3600, Help = "~AudioTimeoutHelp")]
		public int AudioTimeout { get; set; }
		/// <summary>
		/// Whether the movie's background image is shown (and loaded first) behind the loader.
		/// </summary>
		[Editable(Help = "~ShowBackgroundImageHelp")]
		public bool ShowBackgroundImage { get; set; }

		[Editable(Help = "~ShowLoaderBarHelp", RequiresValue = new string[] { "LoaderType", "Custom" })]
		public bool ShowLoaderBar { get; set; }
		/// <summary>
		/// Width (X) and height (Y) of the bar in pixels.
		/// </summary>
		public HCPointD LoaderBarSize { get; set; }
		[Editable(Help = "~LoaderBarColorHelp", Requires = new string[] { "ShowLoaderBar" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public HCColor LoaderBarColor { get; set; }
		[Editable(Help = "~LoaderBarBackColorHelp", Requires = new string[] { "ShowLoaderBar" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public HCColor LoaderBarBackColor { get; set; }
		[Editable(Help = "~LoaderBarBorderColorHelp", Requires = new string[] { "ShowLoaderBar" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public HCColor LoaderBarBorderColor { get; set; }
		[Editable(Min = 0, Max = 100, Help = "~LoaderBarBorderWidthHelp", Requires = new string[] { "ShowLoaderBar" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public int LoaderBarBorderWidth { get; set; }

		[Editable(Help = "~ShowLoaderPercentageHelp", RequiresValue = new string[] { "LoaderType", "Custom" })]
		public bool ShowLoaderPercentage { get; set; }
		[Editable(Help = "~LoaderPercentageFontHelp", Requires = new string[] { "ShowLoaderPercentage" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public WebFont LoaderPercentageFont { get; set; }
		[Editable(Help = "~LoaderPercentageColorHelp", Requires = new string[] { "ShowLoaderPercentage" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public HCColor LoaderPercentageColor { get; set; }

		[Editable(Help = "~ShowLoaderTextHelp", RequiresValue = new string[] { "LoaderType", "Custom" })]
		public bool ShowLoaderText { get; set; }
		[Editable(Help = "~LoaderTextHelp", Requires = new string[] { "ShowLoaderText" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public string LoaderText { get; set; }
		[Editable(Help = "~LoaderTextFontHelp", Requires = new string[] { "ShowLoaderText" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public WebFont LoaderTextFont { get; set; }
		[Editable(Help = "~LoaderTextColorHelp", Requires = new string[] { "ShowLoaderText" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public HCColor LoaderTextColor { get; set; }

		[Editable(Help = "~ShowLoaderImageHelp", RequiresValue = new string[] { "LoaderType", "Custom" })]
		public bool ShowLoaderImage { get; set; }
		/// <summary>
		/// The name of the library image shown.
		/// </summary>
		[Editable(Help = "~LoaderImageHelp", Requires = new string[] { "ShowLoaderImage" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public string LoaderImage { get; set; }
		/// <summary>
		/// The image's width in percent of the bar's width.
		/// </summary>
		[Editable(Min = 1, Max = 100, IsPercent = true, Help = "~LoaderImageSizeHelp", Requires = new string[] { "ShowLoaderImage" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public Percent LoaderImageSize { get; set; }
		[Editable(Min = 0, Max = 100, Help = "~LoaderImageBorderWidthHelp", Requires = new string[] { "ShowLoaderImage" }, RequiresValue = new string[] { "LoaderType", "Custom" })]
		public int LoaderImageBorderWidth { get; set; }
	}
}
