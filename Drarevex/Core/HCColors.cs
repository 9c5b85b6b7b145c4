/*
 * Named colours.
 */
namespace Drarevex.Core {
	public static class HCColors {
		public static HCColor White { get { return new HCColor(255, 255, 255); } }
		public static HCColor LightGray { get { return new HCColor(211, 211, 211); } }
		public static HCColor Red { get { return new HCColor(255, 0, 0); } }
	}
}
