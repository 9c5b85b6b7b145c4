/*
 * A colour: alpha, red, green and blue from 0 to 255.
 */
using System.Drawing;

namespace Drarevex.Core {
	public struct HCColor {
		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		/// <summary>
		/// An opaque colour.
		/// </summary>
		public HCColor(int NewR, int NewG, int NewB) {
			A = 255;
			R = (byte)NewR;
			G = (byte)NewG;
			B = (byte)NewB;
		}

		/// <summary>
		/// Color with its alpha replaced by Alpha.
		/// </summary>
		public HCColor(int Alpha, HCColor Color) {
			A = (byte)Alpha;
			R = Color.R;
			G = Color.G;
			B = Color.B;
		}

		public static bool operator ==(HCColor Color1, HCColor Color2) {
			return Color1.A == Color2.A && Color1.R == Color2.R && Color1.G == Color2.G && Color1.B == Color2.B;
		}

		public static bool operator !=(HCColor Color1, HCColor Color2) {
			return !(Color1 == Color2);
		}

		public override bool Equals(object Value) {
			return Value is HCColor && this == (HCColor)Value;
		}

		public override int GetHashCode() {
			return (A << 24) | (R << 16) | (G << 8) | B;
		}

		internal Color ToColor() {
			return Color.FromArgb(A, R, G, B);
		}

		internal static HCColor FromColor(Color Color) {
			return new HCColor(Color.A, new HCColor(Color.R, Color.G, Color.B));
		}
	}
}
