/*
 * How lines are drawn: colour, width, dashes and joins. Wraps a System.Drawing.Pen.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drarevex.Core {
	/// <summary>
	/// Wraps a System.Drawing Pen. Its setters translate the framework's dash, join and cap
	/// settings into the pen's own, and it keeps the chosen dash style and round flag in fields so
	/// the getters return what was set.
	/// </summary>
	public class HCPen {
		/// <summary>
		/// One pen shared by every caller, so changing its properties changes it everywhere.
		/// </summary>
		public static HCPen Black { get; } = new HCPen(new HCColor(0, 0, 0));

		/// <summary>
		/// Kept apart from the pen because Dotted and Dot both become Dot, so reading the pen back
		/// could not tell them apart.
		/// </summary>
		BorderTypes MyDashStyle = BorderTypes.Solid;
		bool MyRound;

		/// <summary>
		/// The pen drawing is done with.
		/// </summary>
		internal Pen Pen { get; private set; }

		public BorderTypes DashStyle {
			get { return MyDashStyle; }
			set {
				MyDashStyle = value;
				switch (value) {
					case BorderTypes.Dashed:
						Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						break;
					case BorderTypes.Dotted:
					case BorderTypes.Dot:
						Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
						break;
					case BorderTypes.DashDot:
						Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
						break;
					// Solid and any other value draw a solid line.
					default:
						Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
						break;
				}
			}
		}

		public LineJoin LineJoin {
			// The casts convert by number, so this LineJoin's values must match System.Drawing's.
			get { return (LineJoin)Pen.LineJoin; }
			set { Pen.LineJoin = (System.Drawing.Drawing2D.LineJoin)value; }
		}

		public double MiterLimit {
			get { return Pen.MiterLimit; }
			set { Pen.MiterLimit = (float)value; }
		}

		/// <summary>
		/// True for round line ends.
		/// </summary>
		public bool Round {
			get { return MyRound; }
			set {
				MyRound = value;
				LineCap Cap = value ? LineCap.Round : LineCap.Flat;
				Pen.StartCap = Cap;
				Pen.EndCap = Cap;
				// The dash cap is set too, so each dash of a dashed line also gets round ends.
				Pen.DashCap = value ? System.Drawing.Drawing2D.DashCap.Round : System.Drawing.Drawing2D.DashCap.Flat;
			}
		}

		/// <summary>
		/// A pen one pixel wide.
		/// </summary>
		public HCPen(HCColor Color)
			: this(Color, 1) {
		}

		public HCPen(HCColor Color, double Width) {
			Pen = new Pen(Color.ToColor(), (float)Width);
		}

		public void Dispose() {
			Pen.Dispose();
		}
	}
}
