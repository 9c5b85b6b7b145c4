/*
 * How areas are filled: one colour, or a linear gradient between two colours across a box.
 * Wraps a System.Drawing.Brush, made when first used and again after Color changes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drarevex.Core {
	public class HCBrush {
		public static HCBrush Black { get; } = new HCBrush(new HCColor(0, 0, 0));
		public static HCBrush White { get; } = new HCBrush(new HCColor(255, 255, 255));

		HCColor MyColor;
		HCRectangle MyBox;
		HCColor MyEndColor;
		float MyAngle;
		Brush MyBrush;

		/// <summary>
		/// The solid colour, or the first colour of a gradient.
		/// </summary>
		public HCColor Color {
			get { return MyColor; }
			set {
				MyColor = value;
				if (MyBrush != null) {
					MyBrush.Dispose();
					MyBrush = null;
				}
			}
		}

		/// <summary>
		/// The brush filling is done with.
		/// </summary>
		internal Brush Brush {
			get {
				if (MyBrush == null) {
					if (MyBox == null)
						MyBrush = new SolidBrush(MyColor.ToColor());
					else
						MyBrush = new LinearGradientBrush(new Rectangle(MyBox.X, MyBox.Y, MyBox.Width, MyBox.Height), MyColor.ToColor(), MyEndColor.ToColor(), MyAngle);
				}
				return MyBrush;
			}
		}

		public HCBrush(HCColor NewColor) {
			Color = NewColor;
		}

		/// <summary>
		/// A gradient from NewColor to EndColor over Box, at Angle degrees clockwise from the x axis.
		/// </summary>
		public HCBrush(HCRectangle Box, HCColor NewColor, HCColor EndColor, float Angle) {
			Color = NewColor;
			MyBox = Box;
			MyEndColor = EndColor;
			MyAngle = Angle;
		}

		/// <summary>
		/// A brush of any kind System.Drawing has (for example a radial gradient); Color is its
		/// main colour.
		/// </summary>
		internal HCBrush(Brush NewBrush, HCColor NewColor) {
			MyColor = NewColor;
			MyBrush = NewBrush;
		}

		public void Dispose() {
			if (MyBrush != null) {
				MyBrush.Dispose();
				MyBrush = null;
			}
		}
	}
}
