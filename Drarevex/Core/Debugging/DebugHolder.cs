/*
 * Hosts a control (the movie player) and, when shown, a debug log beside it that lines are added
 * to. The log takes the lower third of the holder and the control the rest; hidden, the control
 * fills the holder. Lines are kept while the log is hidden.
 */
using System;
using System.Windows.Forms;

namespace Drarevex.Core.Debugging {

	public class DebugHolder : HCControl {
		HCControl MyControl;
		TextBox Log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, WordWrap = true, Visible = false };

		public DebugHolder() {
			Controls.Add(Log);
		}

		public HCControl Control {
			get { return MyControl; }
			set {
				MyControl = value;
				Controls.Add(value);
				Place();
			}
		}

		/// <summary>
		/// Whether the log is shown.
		/// </summary>
		public bool DebugShown {
			get { return Log.Visible; }
		}

		/// <summary>
		/// The lines of the log.
		/// </summary>
		public string[] Lines {
			get { return Log.Lines; }
		}

		public void Add(string Line) {
			Log.AppendText((Log.TextLength > 0 ? Environment.NewLine : "") + Line);
		}

		public void Clear() {
			Log.Clear();
		}

		public void ShowDebug() {
			Log.Visible = true;
			Place();
		}

		public void HideDebug() {
			Log.Visible = false;
			Place();
		}

		protected override void OnResize() {
			Place();
		}

		void Place() {
			int LogHeight = Log.Visible ? Height / 3 : 0;
			if (MyControl != null)
				MyControl.Bounds = new HCRectangle(0, 0, Width, Height - LogHeight);
			Log.SetBounds(0, Height - LogHeight, Width, LogHeight);
		}
	}
}
