/*
 * Hosts one control inside a clipped area with scroll bars, and scrolls it when the control is
 * larger than the area. Bars says which bars may show; each shows only while the control is
 * larger than the area that way. In a direction without a bar the control is given the width
 * (or height) of the area; a control that is an IScrollControl is instead asked to fit itself
 * to the area, again whenever its children change. The wheel scrolls up and down.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Utilities;

namespace Drarevex.Common.Controls {
	public class ScrollControl : HCControl {
		ScrollControlBars MyBars;
		HCControl MyControl;
		/// <summary>
		/// The clipped area the control moves in.
		/// </summary>
		ControlNoSelect MyView = new ControlNoSelect();
		ScrollPlus MyHorizontal = new ScrollPlus();
		ScrollPlus MyVertical = new ScrollPlus();
		/// <summary>
		/// Set while the bars are laid out or set by code, so that only the user's scrolling is
		/// reported through OnUserScroll.
		/// </summary>
		bool Arranging, Setting;

		/// <summary>
		/// Reports a scroll made by the user (bars or wheel).
		/// </summary>
		internal event VEmpty OnUserScroll;

		public ScrollControl() {
			MyBars = ScrollControlBars.Both;
			IsSolid = true;
			AllowWheel = true;
			MyView.ClipBounds = true;
			MyHorizontal.SmallChange = 20;
			MyVertical.SmallChange = 20;
			MyHorizontal.Visible = false;
			MyVertical.Visible = false;
			MyHorizontal.OnValueChanged += new VObject(Bar_OnValueChanged);
			MyVertical.OnValueChanged += new VObject(Bar_OnValueChanged);
			Controls.Add(MyView);
			Controls.Add(MyHorizontal);
			Controls.Add(MyVertical);
		}

		/// <summary>
		/// The bars that may show; both by default.
		/// </summary>
		public ScrollControlBars Bars {
			get { return MyBars; }
			set {
				MyBars = value;
				Arrange();
			}
		}

		/// <summary>
		/// The hosted control; setting it replaces the previous one and scrolls back to the start.
		/// </summary>
		public HCControl Control {
			get { return MyControl; }
			set {
				if (MyControl != null) {
					System.Windows.Forms.Control Old = MyControl;
					Old.SizeChanged -= Control_Changed;
					Old.ControlAdded -= Control_ChildrenChanged;
					Old.ControlRemoved -= Control_ChildrenChanged;
					MyView.Controls.Remove(MyControl);
				}
				MyControl = value;
				if (MyControl != null) {
					System.Windows.Forms.Control New = MyControl;
					MyView.Controls.Add(MyControl);
					New.SizeChanged += Control_Changed;
					New.ControlAdded += Control_ChildrenChanged;
					New.ControlRemoved += Control_ChildrenChanged;
				}
				Setting = true;
				MyHorizontal.Value = 0;
				MyVertical.Value = 0;
				Setting = false;
				Arrange();
			}
		}

		public int HorizontalValue {
			get { return MyHorizontal.Value; }
			set {
				Setting = true;
				MyHorizontal.Value = value;
				Setting = false;
			}
		}

		public int VerticalValue {
			get { return MyVertical.Value; }
			set {
				Setting = true;
				MyVertical.Value = value;
				Setting = false;
			}
		}

		/// <summary>
		/// The largest HorizontalValue: how much wider the control is than the area.
		/// </summary>
		internal int HorizontalMax {
			get { return MyHorizontal.Maximum; }
		}

		internal int VerticalMax {
			get { return MyVertical.Maximum; }
		}

		/// <summary>
		/// When true, a control smaller than the area is centred in it, and when the sizes change
		/// each scroll value keeps its share of the range, so the same part of a larger control
		/// stays in view (as an editor wants when it is zoomed or its page resized).
		/// </summary>
		internal bool AutoCenter { get; set; }

		/// <summary>
		/// The area the control is seen through.
		/// </summary>
		internal HCControl View {
			get { return MyView; }
		}

		/// <summary>
		/// Scrolls just enough to show Box, given in the hosted control's coordinates.
		/// </summary>
		public void ShowBox(HCRectangle Box) {
			if (Box.X < HorizontalValue)
				HorizontalValue = Box.X;
			else if (Box.Right > HorizontalValue + MyView.Width)
				HorizontalValue = Box.Right - MyView.Width;
			if (Box.Y < VerticalValue)
				VerticalValue = Box.Y;
			else if (Box.Bottom > VerticalValue + MyView.Height)
				VerticalValue = Box.Bottom - MyView.Height;
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, 0, Width, Height));
		}

		protected override void OnResize() {
			Arrange();
		}

		/// <summary>
		/// One notch (Delta 120) scrolls three steps, up and down when the vertical bar shows,
		/// otherwise left and right.
		/// </summary>
		public override void OnMouseWheel(HCMouseEvent e) {
			ScrollPlus Bar = MyVertical.Maximum > 0 ? MyVertical : MyHorizontal;
			Bar.Value -= e.Delta / 40 * Bar.SmallChange;
		}

		void Control_Changed(object sender, EventArgs e) {
			Arrange();
		}

		/// <summary>
		/// A child added or removed fits the hosted control again, but not while it is rebuilt
		/// with Rendering off: its size change after the rebuild arranges once.
		/// </summary>
		void Control_ChildrenChanged(object sender, System.Windows.Forms.ControlEventArgs e) {
			if (MyControl is IScrollControl && MyControl.Rendering)
				Arrange();
		}

		void Bar_OnValueChanged(object Value) {
			Place();
			if (!Arranging && !Setting && OnUserScroll != null)
				OnUserScroll();
		}

		/// <summary>
		/// Fits the control to an area AreaWidth by AreaHeight in the directions it does not scroll.
		/// </summary>
		void Fit(int AreaWidth, int AreaHeight) {
			if (MyControl is IScrollControl) {
				((IScrollControl)MyControl).Refresh(AreaWidth, AreaHeight);
			} else {
				if ((MyBars & ScrollControlBars.Horizontal) == 0)
					MyControl.Width = AreaWidth;
				if ((MyBars & ScrollControlBars.Vertical) == 0)
					MyControl.Height = AreaHeight;
			}
		}

		/// <summary>
		/// Decides which bars show, sizes the area and the bars, and places the control.
		/// </summary>
		void Arrange() {
			if (Arranging)
				return;
			Arranging = true;
			int BarWidth = SystemInformation.VerticalScrollBarWidth;
			int BarHeight = SystemInformation.HorizontalScrollBarHeight;
			bool AllowHorizontal = (MyBars & ScrollControlBars.Horizontal) != 0;
			bool AllowVertical = (MyBars & ScrollControlBars.Vertical) != 0;
			bool ShowHorizontal = false;
			bool ShowVertical = false;
			if (MyControl != null) {
				Fit(Width, Height);
				ShowVertical = AllowVertical && MyControl.Height > Height;
				if (ShowVertical)
					Fit(Width - BarWidth, Height);
				ShowHorizontal = AllowHorizontal && MyControl.Width > Width - (ShowVertical ? BarWidth : 0);
				if (ShowHorizontal && !ShowVertical && AllowVertical && MyControl.Height > Height - BarHeight) {
					ShowVertical = true;
					Fit(Width - BarWidth, Height - BarHeight);
				}
			}
			int ViewWidth = Math.Max(0, Width - (ShowVertical ? BarWidth : 0));
			int ViewHeight = Math.Max(0, Height - (ShowHorizontal ? BarHeight : 0));
			MyView.Bounds = new HCRectangle(0, 0, ViewWidth, ViewHeight);
			MyHorizontal.Bounds = new HCRectangle(0, ViewHeight, ViewWidth, BarHeight);
			MyVertical.Bounds = new HCRectangle(ViewWidth, 0, BarWidth, ViewHeight);
			MyHorizontal.Visible = ShowHorizontal;
			MyVertical.Visible = ShowVertical;
			SetRange(MyHorizontal, ShowHorizontal ? MyControl.Width - ViewWidth : 0);
			SetRange(MyVertical, ShowVertical ? MyControl.Height - ViewHeight : 0);
			Arranging = false;
			Place();
		}

		/// <summary>
		/// Gives Bar the range 0 to Maximum, and keeps its value inside it (with AutoCenter, at the
		/// same share of the range).
		/// </summary>
		void SetRange(ScrollPlus Bar, int Maximum) {
			int OldMaximum = Bar.Maximum;
			int OldValue = Bar.Value;
			Bar.Maximum = Maximum;
			if (AutoCenter && OldMaximum > 0)
				Bar.Value = (int)Math.Round((double)OldValue * Maximum / OldMaximum);
			else
				Bar.Value = OldValue;
		}

		/// <summary>
		/// Moves the control to the bars' values, or into the middle of the area where it is smaller
		/// and AutoCenter is set.
		/// </summary>
		void Place() {
			if (MyControl == null)
				return;
			int X = -MyHorizontal.Value;
			int Y = -MyVertical.Value;
			if (AutoCenter && MyControl.Width < MyView.Width)
				X = (MyView.Width - MyControl.Width) / 2;
			if (AutoCenter && MyControl.Height < MyView.Height)
				Y = (MyView.Height - MyControl.Height) / 2;
			MyControl.Location = new System.Drawing.Point(X, Y);
		}
	}
}
