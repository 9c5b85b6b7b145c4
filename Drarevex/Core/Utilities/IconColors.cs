/*
 * The fixed colours of the icon set, with a pen and a brush of the ones drawn directly.
 */
namespace Drarevex.Core.Utilities {
	public static class IconColors {
		public static readonly HCColor Blue = new HCColor(0, 114, 198);
		public static readonly HCColor DarkBlue = new HCColor(0, 56, 112);
		public static readonly HCColor LightBlue = new HCColor(124, 190, 240);
		public static readonly HCPen DarkGreenPen = new HCPen(new HCColor(0, 112, 40));
		public static readonly HCBrush PurpleBrush = new HCBrush(new HCColor(112, 48, 160));
	}
}
