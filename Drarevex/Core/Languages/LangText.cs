/*
 * A text shown in the interface. A value starting with ~ is a key of the language table and
 * Text is its translation in the current language; any other value is shown as it is.
 * The translation is looked up once and kept until Refresh.
 */
namespace Drarevex.Core.Languages {
	public class LangText {
		string MyText;

		public LangText() {
		}
		public LangText(string NewValue) {
			Value = NewValue;
		}

		string MyValue;
		/// <summary>
		/// The text as given, key included.
		/// </summary>
		public string Value {
			get { return MyValue; }
			set {
				MyValue = value;
				MyText = null;
			}
		}
		/// <summary>
		/// The text to show.
		/// </summary>
		public string Text {
			get {
				if (MyText == null) {
					if (MyValue != null && MyValue.StartsWith("~")) {
						MyText = Lang.Get(MyValue.Substring(1));
					} else {
						MyText = MyValue;
					}
				}
				return MyText;
			}
		}

		/// <summary>
		/// Translates the key again after the language changed.
		/// </summary>
		public void Refresh() {
			MyText = null;
		}

		public override string ToString() {
			return Text;
		}

		public static explicit operator string(LangText Value) {
			return Value == null ? null : Value.Text;
		}
	}
}
