/*
 * A one-line text input: a borderless Windows Forms text box inside a frame in the input colours;
 * Text reads and writes it and Focus puts the caret in it. Return and Escape raise their own
 * events, LostFocus reports that the text box lost the focus, and the input can offer a button
 * at its right end that clears it.
 */
using System;
using System.Drawing;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class HCTextBox : HCControl {
		TextInput MyBox = new TextInput();
		float MyFontSize;
		bool MyAllowClear;

		public new event VObject LostFocus;
		public event VObject OnEnterPressed;
		public event VObject OnEscapePressed;

		public HCTextBox() {
			IsSolid = true;
			MyBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			MyBox.BackColor = ToColor(ArtColors.Input);
			MyBox.ForeColor = ToColor(ArtColors.InputTextBrush.Color);
			MyBox.PreviewKeyDown += MyBox_PreviewKeyDown;
			MyBox.KeyDown += MyBox_KeyDown;
			MyBox.LostFocus += MyBox_LostFocus;
			Controls.Add(MyBox);
		}

		/// <summary>
		/// The size of the text in pixels.
		/// </summary>
		public float FontSize {
			get { return MyFontSize; }
			set {
				MyFontSize = value;
				MyBox.Font = new Font(MyBox.Font.FontFamily, value, GraphicsUnit.Pixel);
				Arrange();
			}
		}

		/// <summary>
		/// True when the input shows a button that clears it.
		/// </summary>
		public bool AllowClear {
			get { return MyAllowClear; }
			set {
				MyAllowClear = value;
				Arrange();
				Invalidate();
			}
		}

		public override string Text {
			get { return MyBox.Text; }
			set { MyBox.Text = value; }
		}

		/// <summary>
		/// Puts the caret in the text box.
		/// </summary>
		public new bool Focus() {
			return MyBox.Focus();
		}

		static Color ToColor(HCColor Color) {
			return System.Drawing.Color.FromArgb(Color.A, Color.R, Color.G, Color.B);
		}

		/// <summary>
		/// The clear button's box: a square at the right end.
		/// </summary>
		HCRectangle ClearBox {
			get { return new HCRectangle(Width - Height, 0, Height, Height); }
		}

		protected override void OnResize() {
			Arrange();
		}

		void Arrange() {
			int ClearWidth = MyAllowClear ? Height : 0;
			MyBox.Bounds = new Rectangle(2, Math.Max(0, (Height - MyBox.Height) / 2), Math.Max(0, Width - 4 - ClearWidth), MyBox.Height);
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			G.FillFlatRectangle(ArtColors.InputBrush, new HCRectangle(0, 0, Width, Height));
			G.DrawRectangle(ArtColors.ControlPen, new HCRectangle(0, 0, Width - 1, Height - 1));
			if (MyAllowClear) {
				HCRectangle Box = ClearBox;
				int Inset = Box.Height / 3;
				HCPen Cross = new HCPen(ArtColors.InputTextBrush.Color, 1.5);
				G.SaveState();
				G.Smooth();
				G.DrawLine(Cross, Box.X + Inset, Box.Y + Inset, Box.Right - Inset, Box.Bottom - Inset);
				G.DrawLine(Cross, Box.Right - Inset, Box.Y + Inset, Box.X + Inset, Box.Bottom - Inset);
				G.RestoreState();
			}
		}

		/// <summary>
		/// A press on the clear button empties the text and keeps the caret in the text box.
		/// </summary>
		public override void OnMouseDown(HCMouseEvent e) {
			if (MyAllowClear && ClearBox.Contains(e.Location)) {
				MyBox.Text = "";
				MyBox.Focus();
			}
		}

		/// <summary>
		/// Return and Escape are taken by the text box, so they reach KeyDown.
		/// </summary>
		void MyBox_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e) {
			if (e.KeyCode == System.Windows.Forms.Keys.Return || e.KeyCode == System.Windows.Forms.Keys.Escape)
				e.IsInputKey = true;
		}

		void MyBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == System.Windows.Forms.Keys.Return) {
				e.SuppressKeyPress = true;
				if (OnEnterPressed != null)
					OnEnterPressed(this);
			} else if (e.KeyCode == System.Windows.Forms.Keys.Escape) {
				e.SuppressKeyPress = true;
				if (OnEscapePressed != null)
					OnEscapePressed(this);
			}
		}

		void MyBox_LostFocus(object sender, EventArgs e) {
			if (LostFocus != null)
				LostFocus(this);
		}
	}
}
