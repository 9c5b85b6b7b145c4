/*
 * Hosts the layer and label panel inside a clipping container with a vertical and a horizontal
 * scroll bar, and keeps the panel's offsets matched to the bars. Size changes from the panel feed
 * Adjust, which works out both bar ranges from the panel's height and timeline width. If the
 * vertical bar's visibility changes, Adjust calls OnResize, which lays out the children and then
 * calls Adjust again. Moving a bar shifts the panel, using Top for vertical and TimeLineLeft for
 * horizontal, and horizontal moves are passed on through OnScroll. The frame navigation methods
 * write the movie's current time through LocalChange and ask the panel to bring that time into
 * view.
 */
using Drarevex.Core;
using Drarevex.Common;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Animation;
using System.Windows.Forms;
using Utilities = Drarevex.Core.Utilities;

namespace DalraNia.Controls
{
    internal class TimelineScroll : HCControl
    {
        public event VSprite OnEditSprite;
        public event VEmpty OnEditFrame;
        public event VObjectObject OnDropLibraryItem;

        private ScrollPlus MyHScroll = new ScrollPlus();
        private ScrollPlus MyVScroll = new ScrollPlus();
        private TimeLineLabels MyLabels = new TimeLineLabels();
        private ControlNoSelect MyScrollLabels = new ControlNoSelect();

        public event VInt OnScroll;

        /// <summary>
        /// Width in pixels of the fixed label column to the left of the time ruler; the horizontal
        /// bar starts at this offset, and Adjust adds it to the horizontal range.
        /// </summary>
        private int LabelWidth = 225;

        public TimelineScroll()
        {
            IsSolid = true;
            Controls.Add(MyScrollLabels);

            // Each arrow step on the horizontal bar moves the timeline by 40.
            MyHScroll.SmallChange = 40;

            MyVScroll.OnValueChanged += new VObject(MyVScroll_ValueChanged);
            MyHScroll.OnValueChanged += new VObject(MyHScroll_ValueChanged);
            MyScrollLabels.Controls.Add(MyLabels);
            Controls.Add(MyVScroll);
            Controls.Add(MyHScroll);
            MyScrollLabels.ClipBounds = true;
            MyLabels.SizeChanged += new VObject(MyLabels_SizeChanged);
            MyLabels.OnShow += new VControl(MyLabels_OnShow);
            MyLabels.OnScrollToTime += new VEmpty(MyLabels_OnScrollToTime);
            MyLabels.OnEditSprite += new VSprite(MyLabels_OnEditSprite);
            MyLabels.OnEditFrame += new VEmpty(MyLabels_OnEditFrame);
            MyLabels.OnDropLibraryItem += new VObjectObject(MyLabels_OnDropLibraryItem);
            MyLabels.MouseDrag += new VObjectMouse(MyLabels_MouseDrag);
            MyLabels.OnScroll += new VInt(MyLabels_OnScroll);
            MyLabels.OnScrollWidthChanged += new VEmpty(MyLabels_OnScrollWidthChanged);
            AllowWheel = true;
        }

        public int Zoom
        {
            get
            {
                return MyLabels.Zoom;
            }
            set
            {
                MyLabels.Zoom = value;
                
                // Re-scrolls after the zoom changes so that the current time stays in view at the
                // new scale.
                MyLabels_OnScrollToTime();
            }
        }
        /// <summary>
        /// A new timeline width changes the horizontal range, so the layout is redone through
        /// OnResize, which ends in Adjust.
        /// </summary>
        void MyLabels_OnScrollWidthChanged()
        {
            OnResize();
        }

        void MyLabels_OnScroll(int Value)
        {
            // Value is a signed offset sent by the panel and added to the current horizontal
            // position.
            MyHScroll.Value += Value;
        }

        void MyLabels_MouseDrag(object Value, HCMouseEvent e)
        {
            // Visible area in the panel's own coordinates: the panel is shifted by Left and Top,
            // so their negations give the top-left corner that the container shows.
            HCRectangle R = new HCRectangle(-MyLabels.Left, -MyLabels.Top, MyScrollLabels.Width, MyScrollLabels.Height);
            // Only drags outside the visible area scroll, and only within a 20-pixel band above or
            // below it; the list moves by half the overshoot, so a pointer 10 px below the bottom
            // adds 5. Drags further out or off to the sides do nothing.
            if (e.X < R.Left || e.Y < R.Top || e.X > R.Right || e.Y > R.Bottom)
            {
                Rendering = false;
                if (e.Y < R.Top && e.Y > R.Top - 20)
                    VerticalValue -= (R.Top - e.Y) / 2;
                if (e.Y > R.Bottom && e.Y < R.Bottom + 20)
                    VerticalValue += (e.Y - R.Bottom) / 2;
                Rendering = true;
            }
        }

        void MyLabels_OnEditFrame()
        {
            if (OnEditFrame != null)
                OnEditFrame();
        }

        void MyLabels_OnDropLibraryItem(object Value1, object Value2)
        {
            if (OnDropLibraryItem != null)
                OnDropLibraryItem(Value1, Value2);
        }

        void MyLabels_OnEditSprite(Sprite NewSprite)
        {
            if (OnEditSprite != null)
                OnEditSprite(NewSprite);
        }

        /// <summary>
        /// Clamped vertical position: values below 0 become 0, values above Maximum become Maximum,
        /// and every value becomes 0 while the bar is hidden.
        /// </summary>
        int VerticalValue
        {
            get
            {
                return MyVScroll.Value;
            }
            set
            {
                if (value < 0)
                    value = 0;
                if (value > MyVScroll.Maximum)
                    value = MyVScroll.Maximum;
                if (!MyVScroll.Visible)
                    value = 0;

                MyVScroll.Value = value;
            }
        }

        public override void OnMouseWheel(HCMouseEvent e)
        {
            // Integer-divides the delta by 12 and then scales it by SmallChange; a delta of 120
            // gives 10 small changes, and a positive delta scrolls toward the top.
            VerticalValue -= (e.Delta / 12) * MyVScroll.SmallChange;
        }

        public void ScrollToTime()
        {
            MyLabels_OnScrollToTime();
        }

        void MyLabels_OnScrollToTime()
        {
            // Lets the panel move the horizontal bar so that the movie's current time is visible.
            MyLabels.ScrollToTime(MyHScroll, LocalChange.Get(MyLabels.Movie).Time);
        }

        void MyLabels_OnShow(HCControl Value)
        {
            HCRectangle R = Value.Bounds;
            // Scrolls only as far as needed: a control lying below the view has its bottom aligned
            // to the container bottom, and one ending above the view has its top aligned to the
            // container top. Values go straight to the bar, so the clamping in VerticalValue is
            // skipped here.
            if (R.Top - MyVScroll.Value > MyScrollLabels.Height - R.Height)
                MyVScroll.Value = R.Bottom - MyScrollLabels.Height;
            else if (R.Bottom - MyVScroll.Value < 0)
                MyVScroll.Value = R.Top;
        }

        public void GoToStart()
        {
            MyHScroll.Value = 0;
            // Resets both the view and the current frame, unlike GoToBeginning, which moves only
            // the view.
            LocalChange.Get(MyLabels.Movie).Time = 0;
        }

        public void GoToEnd()
        {
            MyHScroll.Value = MyHScroll.Maximum;
            // The view goes to the bar's maximum, while the frame goes to the current scene's
            // LastTime.
            LocalChange.Get(MyLabels.Movie).Time = MyLabels.Movie.CurrentScene.LastTime;
        }

        public void GoForward()
        {
            // Forward steps stop at CommonSettings.TimeLineMaxFrame and backward steps stop at 0;
            // after each step the ruler scrolls to keep the new frame visible.
            if (LocalChange.Get(MyLabels.Movie).Time < CommonSettings.TimeLineMaxFrame)
            {
                LocalChange.Get(MyLabels.Movie).Time += 1;
                MyLabels.ScrollToTime(MyHScroll, LocalChange.Get(MyLabels.Movie).Time);
            }
        }

        public void GoBackward()
        {
            if (LocalChange.Get(MyLabels.Movie).Time > 0)
            {
                LocalChange.Get(MyLabels.Movie).Time -= 1;
                MyLabels.ScrollToTime(MyHScroll, LocalChange.Get(MyLabels.Movie).Time);
            }
        }

        public void GoToBeginning()
        {
            // Moves only the view to the left edge and leaves the current time unchanged.
            MyHScroll.Value = 0;
        }

        public void IncreaseTime()
        {
            TimeLine.IncreaseTime(MyHScroll);
        }

        public void DecreaseTime()
        {
            TimeLine.DecreaseTime(MyHScroll);
        }

        void MyHScroll_ValueChanged(object sender)
        {
            base.Rendering = false;
            // Shifts only the timeline part left by the bar value while the label column stays in
            // place; listeners receive the new value after the invalidate.
            MyLabels.TimeLineLeft = -MyHScroll.Value;
            base.Invalidate();
            if (OnScroll != null)
                OnScroll(MyHScroll.Value);
            base.Rendering = true;
        }

        void MyVScroll_ValueChanged(object sender)
        {
            base.Rendering = false;
            // Moves the whole panel up by the bar value, so the labels and rows scroll together.
            MyLabels.Top = -MyVScroll.Value;
           
            base.Invalidate();
            base.Rendering = true;
        }

        void MyLabels_SizeChanged(object sender)
        {
            Adjust();
        }

        void Adjust()
        {
            bool OldVisible = MyVScroll.Visible;
            // The vertical range is how much taller the panel is than the area above the
            // horizontal bar; for example, a 600 px panel in a 400 px control with a 20 px bar
            // height gives 220.
            int Temp = MyLabels.Height - Height + Tools.HScrollHeight;
            if (Temp > 0)
            {
                MyVScroll.Visible = true;
                MyVScroll.Maximum = Temp;
            }
            else
            {
                MyVScroll.Visible = false;
                MyVScroll.Maximum = 0;
            }
            // When the range shrinks, the value is pulled back to the new maximum and the panel
            // offset is applied again.
            if (MyVScroll.Value > MyVScroll.Maximum)
                MyVScroll.Value = MyVScroll.Maximum;
            MyLabels.Top = -MyVScroll.Value;

            int TempWidth = 0;
            // The vertical bar's width reduces the room for the timeline only while the bar is
            // shown.
            if (MyVScroll.Visible)
                TempWidth = Tools.VScrollWidth;

            // The horizontal range is the timeline width beyond the space right of the label
            // column; for example, width 2000, control 800, labels 225 and a 16 px vertical bar
            // give 1441.
            Temp = MyLabels.TimeLineWidth - Width + LabelWidth + TempWidth;
            if (Temp > 0)
            {
                MyHScroll.Enabled = true;
                MyHScroll.Maximum = Temp;
            }
            else
            {
                MyHScroll.Enabled = false;
                MyHScroll.Maximum = 0;
            }

            if (MyHScroll.Value > MyHScroll.Maximum)
                MyHScroll.Value = MyHScroll.Maximum;
            MyLabels.TimeLineLeft = -MyHScroll.Value;
            // A change in the vertical bar's visibility changes the widths set in OnResize, so
            // layout runs again; that second Adjust stops once the visibility no longer changes.
            if (OldVisible != MyVScroll.Visible)
                OnResize();
        }

        public TimeLineLabels TimeLine
        {
            get
            {
                return MyLabels;
            }
        }

        public void SelectLayer(Layer L, bool Rename)
        {
            // Returns the vertical scroll to the top before the panel selects the layer.
            MyVScroll.Value = 0;
            MyLabels.SelectLayer(L, Rename);
        }

        protected override void OnResize()
        {
            if (MyVScroll.Visible)
            {
                // With the vertical bar shown, the label container and the horizontal bar are
                // narrowed by its width; the horizontal bar always starts at LabelWidth along the
                // bottom.
                MyScrollLabels.Bounds = new HCRectangle(0, 0, Width - Tools.VScrollWidth, Height - Tools.HScrollHeight);
                MyHScroll.Bounds = new HCRectangle(LabelWidth, Height - Tools.HScrollHeight, Width - LabelWidth - Tools.VScrollWidth, Tools.HScrollHeight);
            }
            else
            {
                MyScrollLabels.Bounds = new HCRectangle(0, 0, Width, Height - Tools.HScrollHeight);
                MyHScroll.Bounds = new HCRectangle(LabelWidth, Height - Tools.HScrollHeight, Width - LabelWidth, Tools.HScrollHeight);
            }
            MyVScroll.Bounds = new HCRectangle(Width - Tools.VScrollWidth, 0, Tools.VScrollWidth, Height - Tools.HScrollHeight);
            Adjust();
        }

        public override void OnRender(HCEvent e)
        {
            // Fills the bottom strip, including the part under the label column, before the
            // children render.
            e.Graphics.FillFlatRectangle(Utilities.ArtColors.CurrentGUI.GetBrush(220), 0, Height - Tools.HScrollHeight, Width, Tools.HScrollHeight);
            base.OnRender(e);
        }
    }
}
