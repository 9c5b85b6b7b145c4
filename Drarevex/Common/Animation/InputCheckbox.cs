/*
 * A check box of a form, or an option button when Option is set (one of its OptionGroup can be
 * checked at a time); drawn natively or as pictures of itself.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputCheckbox : LibraryItem {
		/// <summary>
		/// An unchecked box in the browser's own look, sending "on" when checked.
		/// </summary>
		public InputCheckbox() {
			OnChange = new Script();
			OnFocus = new Script();
			OnBlur = new Script();
			OnKeyPress = new Script();
			Content = "on";
			OptionGroup = "Group";
			UseNativeStyle = true;
		}

		[Editable]
		public bool Checked { get; set; }
		/// <summary>
		/// The value the form sends when the box is checked.
		/// </summary>
		[Editable]
		public string Content { get; set; }
		public bool Option { get; set; }
		[Editable(Requires = new string[] { "Option" })]
		public string OptionGroup { get; set; }
		[Editable]
		public bool ReadOnly { get; set; }
		[Editable]
		public string Tooltip { get; set; }
		[Editable]
		public bool UseNativeStyle { get; set; }
		[Editable]
		public bool UseMouseOver { get; set; }
		[Editable]
		public bool UseFocus { get; set; }
		[Editable]
		public bool Embed { get; set; }
		[Editable]
		public Script OnChange { get; set; }
		[Editable]
		public Script OnFocus { get; set; }
		[Editable]
		public Script OnBlur { get; set; }
		[Editable]
		public Script OnKeyPress { get; set; }

		/// <summary>
		/// InputRadio for an option button.
		/// </summary>
		public override LibraryItemTypes Type {
			get { return Option ? LibraryItemTypes.InputRadio : LibraryItemTypes.InputCheckbox; }
		}

		public override object Value {
			get { return Content; }
		}

		public override HCSize DefaultSize {
			get { return new HCSize(20, 20); }
		}

		internal override string Kind {
			get { return Option ? "InputOption" : "InputCheckbox"; }
		}

		public override bool AllowFlip {
			get { return false; }
		}

		/// <summary>
		/// Whether Other looks the same at rest, so an exported page can share its pictures.
		/// </summary>
		public bool MatchesStyle(InputCheckbox Other) {
			return Option == Other.Option && UseNativeStyle == Other.UseNativeStyle;
		}

		/// <summary>
		/// Whether Other looks the same under the mouse.
		/// </summary>
		public bool MatchesOverStyle(InputCheckbox Other) {
			return MatchesStyle(Other) && UseMouseOver == Other.UseMouseOver;
		}

		/// <summary>
		/// Whether Other looks the same while focused.
		/// </summary>
		public bool MatchesFocusStyle(InputCheckbox Other) {
			return MatchesStyle(Other) && UseFocus == Other.UseFocus;
		}

		/// <summary>
		/// A white square (a circle for an option) with a grey edge in the middle of the box, and
		/// a tick (a dot) when checked.
		/// </summary>
		internal override void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
			double Side = Math.Min(Bounds.Width, Bounds.Height) - 1;
			if (Side < 2)
				return;
			double X = Bounds.X + (Bounds.Width - Side) / 2, Y = Bounds.Y + (Bounds.Height - Side) / 2;
			HCColor Mark = ReadOnly ? new HCColor(140, 140, 140) : new HCColor(0, 0, 0);
			HCPath Face = new HCPath();
			if (Option)
				Face.AddEllipse(X, Y, Side, Side);
			else
				Face.AddRectangle(X, Y, Side, Side);
			ItemPainter.PaintPath(Graphics, Face, new HCBrush(new HCColor(255, 255, 255)), new HCPen(new HCColor(118, 118, 118), Math.Max(1, Side / 14)));
			if (!Checked)
				return;
			if (Option) {
				double Dot = Side / 2;
				HCPath Inner = new HCPath();
				Inner.AddEllipse(X + (Side - Dot) / 2, Y + (Side - Dot) / 2, Dot, Dot);
				ItemPainter.PaintPath(Graphics, Inner, new HCBrush(Mark), null);
			} else {
				HCPath Tick = new HCPath();
				Tick.AddLine(X + Side * 0.2, Y + Side * 0.5, X + Side * 0.42, Y + Side * 0.72);
				Tick.AddLine(X + Side * 0.42, Y + Side * 0.72, X + Side * 0.8, Y + Side * 0.28);
				HCPen Pen = new HCPen(Mark, Math.Max(1, Side / 8));
				Pen.Round = true;
				ItemPainter.PaintPath(Graphics, Tick, null, Pen);
			}
		}
	}
}
