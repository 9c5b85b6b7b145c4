/*
 * A growing text, as System.Text.StringBuilder keeps it.
 */
using System.Text;

namespace Drarevex.Core {
	public class HCStringBuilder {
		StringBuilder Builder = new StringBuilder();

		public int Length {
			get { return Builder.Length; }
			// A shorter Length cuts the text, and a longer one pads it with '\0' characters, as
			// StringBuilder does.
			set { Builder.Length = value; }
		}

		/// <summary>
		/// Index must be below Length, or StringBuilder throws.
		/// </summary>
		public char this[int Index] {
			get { return Builder[Index]; }
		}

		/// <summary>
		/// Each Append returns this builder so calls chain: Append("a").Append('b') holds "ab".
		/// </summary>
		public HCStringBuilder Append(string Text) {
			Builder.Append(Text);
			return this;
		}

		public HCStringBuilder Append(char Character) {
			Builder.Append(Character);
			return this;
		}

		/// <summary>
		/// Appends Value.ToString().
		/// </summary>
		public HCStringBuilder Append(object Value) {
			Builder.Append(Value);
			return this;
		}

		public override string ToString() {
			return Builder.ToString();
		}
	}
}
