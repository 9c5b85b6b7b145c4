/*
 * The common part of the labelled property inputs (PropertyBoolean, PropertyInteger ...): the
 * name drawn in the left half, the help text shown as the tooltip, and the right half left for
 * the input itself. The inputs size their parts from their own bounds, so the layout that places
 * them may give them any size; a new input is Art.PropertyMediumHeight high.
 */
using System.Drawing;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PropertyInput : HCControl {
		LangText MyName;
		LangText MyHelp;

		public PropertyInput() {
			IsSolid = true;
			Height = Art.PropertyMediumHeight;
		}

		public new LangText Name {
			get { return MyName; }
			set {
				MyName = value;
				Tip = new HCTooltip(MyName, MyHelp);
				Invalidate();
			}
		}

		public LangText Help {
			get { return MyHelp; }
			set {
				MyHelp = value;
				Tip = new HCTooltip(MyName, MyHelp);
			}
		}

		/// <summary>
		/// The part of the control the input takes: all of it when the name is not shown, else the
		/// right half.
		/// </summary>
		protected HCRectangle InputBounds {
			get {
				if (!ShowsName) {
					return new HCRectangle(0, 0, Width, Height);
				}
				return new HCRectangle(Width / 2, 0, Width - Width / 2, Height);
			}
		}

		/// <summary>
		/// Whether the name is drawn in front of the input.
		/// </summary>
		protected virtual bool ShowsName {
			get { return true; }
		}

		/// <summary>
		/// Fills the background and draws the name; the inputs draw their own part after it.
		/// </summary>
		public override void OnRender(HCEvent e) {
			e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, 0, 0, Width, Height);
			if (ShowsName && MyName != null) {
				Art.DrawTextInCenterLeft(e.Graphics, MyName.Text, Art.TextHeight, ArtColors.GetTextBrush(false, false, !Enabled), new HCRectangle(Art.Gap, 0, Width / 2 - Art.Gap, Height));
			}
		}

		/// <summary>
		/// Places a Windows Forms input (text box, drop-down, button) in Box, centred upright, in
		/// the interface's text size and input colours.
		/// </summary>
		protected void PlaceInput(System.Windows.Forms.Control Input, HCRectangle Box) {
			if (Input.Font.Size != Art.TextHeight) {
				Input.Font = new Font(Art.FontName, Art.TextHeight, GraphicsUnit.Pixel);
			}
			Input.BackColor = ToColor(ArtColors.Input);
			Input.ForeColor = ToColor(ArtColors.InputTextBrush.Color);
			Input.SetBounds(Box.X, Box.Y + (Box.Height - Input.Height) / 2, Box.Width, Input.Height);
		}

		/// <summary>
		/// While the focus is in the input's text box or drop-down, keys are left to it and go no
		/// further.
		/// </summary>
		public override bool ProcessCmdKey(Menus.ShortcutKey keyData) {
			if (ContainsFocus && !Focused) {
				return false;
			}
			return base.ProcessCmdKey(keyData);
		}

		public static Color ToColor(HCColor Value) {
			return Color.FromArgb(Value.A, Value.R, Value.G, Value.B);
		}

		public static HCColor FromColor(Color Value) {
			return new HCColor(Value.A, new HCColor(Value.R, Value.G, Value.B));
		}
	}
}
