/*
 * Hosts an editor (stage or drawing) between rulers and scroll bars: a ruler along the top, one
 * down the left, and a ScrollControl with both bars in the rest. The editor reports where its
 * origin is on the screen and its zoom (MoveScroll); the rulers keep that point on the editor,
 * count the editor's units from it wherever the editor is scrolled to, and mark the pointer
 * position, the selected box and the last moved guide. Dragging from
 * a ruler into the editor drags a new guide (a GuideDrag): the top ruler gives a horizontal
 * guide, the left ruler a vertical one. OnUserChanged reports a scroll made by the user.
 * The rulers show only while Shown is on (View > Show rulers); while they are hidden the editor
 * fills the control and no guide is dragged from them.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace Drarevex.Common.Controls {
	public class RulerControl : HCControl {
		public event VObject OnUserChanged;

		ScrollControl MyScroll = new ScrollControl();
		/// <summary>
		/// The editor's origin in the editor's coordinates, and its zoom in percent.
		/// </summary>
		HCPoint Origin = new HCPoint(0, 0);
		int MyZoom = 100;
		/// <summary>
		/// The pointer in this control's coordinates; null while it is off the editor.
		/// </summary>
		HCPoint Pointer;
		HCRectangleD MySelected;
		/// <summary>
		/// The last moved guide across x (a vertical guide) and across y, in editor units; NaN for
		/// none.
		/// </summary>
		double GuideX = double.NaN, GuideY = double.NaN;
		/// <summary>
		/// The ruler pressed: 0 none, 1 the top ruler, 2 the left one; and where.
		/// </summary>
		int Pressed;
		HCPoint PressPoint;
		static bool MyShown;
		static event VEmpty OnShownChanged;

		public RulerControl() {
			IsSolid = true;
			OnShownChanged += RulerControl_OnShownChanged;
			MyScroll.OnUserScroll += new VEmpty(MyScroll_OnUserScroll);
			Controls.Add(MyScroll);
		}

		protected override void Dispose(bool Disposing) {
			OnShownChanged -= RulerControl_OnShownChanged;
			base.Dispose(Disposing);
		}

		/// <summary>
		/// Whether the rulers of every RulerControl show; off at the start.
		/// </summary>
		public static bool Shown {
			get { return MyShown; }
			set {
				MyShown = value;
				if (OnShownChanged != null)
					OnShownChanged();
			}
		}

		void RulerControl_OnShownChanged() {
			OnResize();
			Invalidate();
		}

		/// <summary>
		/// When true, a hosted control smaller than the view is centred in it.
		/// </summary>
		public bool AutoCenter {
			get { return MyScroll.AutoCenter; }
			set { MyScroll.AutoCenter = value; }
		}

		/// <summary>
		/// The hosted editor; the rulers follow it as it scrolls.
		/// </summary>
		public HCControl Control {
			get { return MyScroll.Control; }
			set {
				if (MyScroll.Control != null)
					((System.Windows.Forms.Control)MyScroll.Control).LocationChanged -= Control_LocationChanged;
				MyScroll.Control = value;
				if (value != null)
					((System.Windows.Forms.Control)value).LocationChanged += Control_LocationChanged;
			}
		}

		void Control_LocationChanged(object sender, EventArgs e) {
			Invalidate();
		}

		public int HorizontalValue {
			get { return MyScroll.HorizontalValue; }
			set { MyScroll.HorizontalValue = value; }
		}

		public int VerticalValue {
			get { return MyScroll.VerticalValue; }
			set { MyScroll.VerticalValue = value; }
		}

		public int HorizontalMax {
			get { return MyScroll.HorizontalMax; }
		}

		public int VerticalMax {
			get { return MyScroll.VerticalMax; }
		}

		/// <summary>
		/// The hosted control's x position at the centre of the view.
		/// </summary>
		public int HorizontalCenter {
			get { return MyScroll.View.Width / 2 - Control.Left; }
		}

		public int VerticalCenter {
			get { return MyScroll.View.Height / 2 - Control.Top; }
		}

		/// <summary>
		/// The thickness of the rulers; 0 while they are hidden.
		/// </summary>
		int RulerSize {
			get { return MyShown ? SystemInformation.HorizontalScrollBarHeight : 0; }
		}

		public void MoveGuide(Guide NewGuide) {
			MarkGuide(NewGuide.Vertical, NewGuide.Value);
		}

		public void MoveGuide(GuideDrag NewGuide) {
			MarkGuide(NewGuide.Vertical, NewGuide.Value);
		}

		void MarkGuide(bool Vertical, double Value) {
			if (Vertical)
				GuideX = Value;
			else
				GuideY = Value;
			Invalidate();
		}

		/// <summary>
		/// Shows the pointer position X, Y (on the screen) on the rulers; -1, -1 hides it.
		/// </summary>
		public void MovePointer(int X, int Y) {
			Pointer = X == -1 && Y == -1 ? null : ScreenToPoint(new HCPoint(X, Y));
			Invalidate();
		}

		/// <summary>
		/// Places the rulers' origin at the screen point X, Y with the scale Zoom percent.
		/// </summary>
		public void MoveScroll(int X, int Y, int Zoom) {
			Origin = Control.ScreenToPoint(new HCPoint(X, Y));
			MyZoom = Zoom;
			Invalidate();
		}

		/// <summary>
		/// Marks the selected box, in editor units, on the rulers; an empty box clears the mark.
		/// </summary>
		public void MoveSelected(HCRectangleD Box) {
			MySelected = Box;
			Invalidate();
		}

		protected override void OnResize() {
			MyScroll.Bounds = new HCRectangle(RulerSize, RulerSize, Math.Max(0, Width - RulerSize), Math.Max(0, Height - RulerSize));
		}

		void MyScroll_OnUserScroll() {
			if (OnUserChanged != null)
				OnUserChanged(this);
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			int Size = RulerSize;
			if (Size == 0)
				return;
			G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(200), new HCRectangle(0, 0, Width, Height));
			// The origin in this control's coordinates: the editor sits in the scroll control's area,
			// which starts at the scroll control's corner.
			int OriginX = MyScroll.Left + Control.Left + Origin.X;
			int OriginY = MyScroll.Top + Control.Top + Origin.Y;
			double Scale = MyZoom / 100.0;
			HCBrush MarkBrush = new HCBrush(new HCColor(90, ArtColors.Highlight));
			HCPen GuidePen = new HCPen(ArtColors.Highlight, 2);
			HCPen PointerPen = new HCPen(ArtColors.TextBrush.Color);

			// The top ruler.
			G.SaveState();
			G.ClipRectangle(new HCRectangle(Size, 0, Width - Size, Size), GraphicsClipTypes.Intersect);
			if (MySelected != null && MySelected.Width > 0)
				G.FillRectangleD(MarkBrush, OriginX + MySelected.X * Scale, 0, MySelected.Width * Scale, Size);
			DrawTicks(G, OriginX, Size, Width, false);
			if (!double.IsNaN(GuideX))
				G.DrawLineD(GuidePen, OriginX + GuideX * Scale, 0, OriginX + GuideX * Scale, Size);
			if (Pointer != null)
				G.DrawLine(PointerPen, Pointer.X, 0, Pointer.X, Size);
			G.RestoreState();

			// The left ruler.
			G.SaveState();
			G.ClipRectangle(new HCRectangle(0, Size, Size, Height - Size), GraphicsClipTypes.Intersect);
			if (MySelected != null && MySelected.Height > 0)
				G.FillRectangleD(MarkBrush, 0, OriginY + MySelected.Y * Scale, Size, MySelected.Height * Scale);
			DrawTicks(G, OriginY, Size, Height, true);
			if (!double.IsNaN(GuideY))
				G.DrawLineD(GuidePen, 0, OriginY + GuideY * Scale, Size, OriginY + GuideY * Scale);
			if (Pointer != null)
				G.DrawLine(PointerPen, 0, Pointer.Y, Size, Pointer.Y);
			G.RestoreState();

			G.DrawLine(ArtColors.BorderPen, Size - 1, 0, Size - 1, Height);
			G.DrawLine(ArtColors.BorderPen, 0, Size - 1, Width, Size - 1);
		}

		/// <summary>
		/// Draws the ticks of a ruler Size thick from its start to End, with unit 0 at Origin. Numbers
		/// stand at least 50 pixels apart, on a step of 1, 2 or 5 times a power of ten, with five
		/// small ticks between them. Down says the ruler runs down the left side.
		/// </summary>
		void DrawTicks(HCGraphics G, int Origin, int Size, int End, bool Down) {
			double Scale = MyZoom / 100.0;
			double Step = 1;
			int Multiplier = 0;
			while (Step * Scale < 50) {
				Step *= Multiplier % 3 == 1 ? 2.5 : 2;
				Multiplier++;
			}
			double Small = Step / 5;
			HCFont Font = Art.GetFont(Size * 0.55f);
			HCBrush TextBrush = ArtColors.TextBrush;
			int First = (int)Math.Floor((Size - Origin) / Scale / Small);
			int Last = (int)Math.Ceiling((End - Origin) / Scale / Small);
			for (int i = First; i <= Last; i++) {
				double At = Origin + i * Small * Scale;
				int Length = i % 5 == 0 ? Size : Size / 4;
				if (Down)
					G.DrawLineD(ArtColors.BorderPen, Size - Length, At, Size, At);
				else
					G.DrawLineD(ArtColors.BorderPen, At, Size - Length, At, Size);
				if (i % 5 == 0) {
					string Text = (i / 5 * (long)Step).ToString();
					if (Down) {
						G.SaveState();
						G.RotateTransformAt(-90, 0, At);
						G.DrawString(Text, Font, TextBrush, 2, At, Art.SFormat);
						G.RestoreState();
					} else {
						G.DrawString(Text, Font, TextBrush, At + 2, 0, Art.SFormat);
					}
				}
			}
		}

		public override void OnMouseDown(HCMouseEvent e) {
			Pressed = 0;
			if (e.Button != MouseButtons.Left)
				return;
			if (e.Y < RulerSize && e.X >= RulerSize)
				Pressed = 1;
			else if (e.X < RulerSize && e.Y >= RulerSize)
				Pressed = 2;
			PressPoint = e.Location;
		}

		/// <summary>
		/// A press on a ruler that moves a few pixels starts dragging a new guide.
		/// </summary>
		public override void OnMouseMove(HCMouseEvent e) {
			if (Pressed != 0 && (Math.Abs(e.X - PressPoint.X) > 3 || Math.Abs(e.Y - PressPoint.Y) > 3)) {
				GuideDrag NewGuide = new GuideDrag();
				NewGuide.Vertical = Pressed == 2;
				Pressed = 0;
				DoDragDrop(NewGuide, DragDropEffects.Copy, this);
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			Pressed = 0;
		}
	}
}
