/*
 * Hosts one TimelineMoviePlayer and sizes it according to the chosen MovieScale. In Fit, the
 * player takes the full width less a vertical scroll bar, and its height follows the movie's
 * aspect ratio. In FitWidth, it takes the full height less a horizontal bar, and its width follows
 * the ratio. Any other scale makes the player fill the control. A single ScrollPlus serves both
 * fit modes: OnResize places it on the active edge and sets its maximum to the overflow in pixels,
 * and its value is applied as a negative Top or Left offset on the player.
 */
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common;

namespace DalraNia.Controls
{
    class TimelineMoviePlayerHolder : HCControl
    {
        #region Constructor

        public TimelineMoviePlayerHolder()
        {
            IsSolid = true;
            ClipBounds = true;
            // Setup Containers
            Controls.Add(MyScroll);
            MyScroll.Visible = false;
            // Handlers
            MyScroll.OnValueChanged += MyScroll_OnValueChanged;
        }

        #endregion


        /// <summary>
        /// A scroll value of n moves the player n pixels up in Fit or left in FitWidth; other
        /// scales ignore the bar, which Scale hides for them.
        /// </summary>
        void MyScroll_OnValueChanged(object Value)
        {
            switch (MyScale)
            {
                case MovieScale.Fit:
                    MyControl.Top = -MyScroll.Value;
                    break;
                case MovieScale.FitWidth:
                    MyControl.Left = -MyScroll.Value;
                    break;
                default:
                    break;
            }
        }

        #region Animation Player

        TimelineMoviePlayer MyControl;
        public TimelineMoviePlayer Control
        {
            get { return MyControl; }
            // The old player is removed from Controls before the new one is added, so only one is
            // ever hosted; null leaves the holder empty. The new player is not sized here;
            // OnResize does that.
            set
            {
                if (MyControl != null)
                    Controls.Remove(MyControl); 
                MyControl = value;
                if (MyControl != null) 
                    Controls.Add(MyControl);
            }
        }     

        MovieScale MyScale;
        public MovieScale Scale
        {
            get { return MyScale; }
            // Offsets and the scroll value are reset before the mode changes, so an old offset
            // cannot carry over into the other axis. OnResize then sizes the player and bar for
            // the new mode.
            set
            {
                MyScale = value;
                if (MyControl != null)
                {
                    MyControl.Left = 0;
                    MyControl.Top = 0;
                }
                MyScroll.Value = 0;
                MyScroll.Visible = MyScale == MovieScale.Fit || MyScale == MovieScale.FitWidth;
                OnResize();
            }
        }

        #endregion


        #region Scroll 

            ScrollPlus MyScroll = new ScrollPlus();

        #endregion


        #region Methods

        protected override void OnResize()
        {
            if (MyControl != null)
            {
                switch (MyScale)
                {
                    case MovieScale.Fit:
                        // Example with a 400x200 control, a scroll width of 20 and a 640x480
                        // movie: the player becomes 380 by 380*0.75 = 285, so OverflowHeight is 85 and the bar
                        // scrolls 0..85.
                        int BarWidth = Tools.VScrollWidth;
                        MyControl.Size = new HCSize(Size.Width - BarWidth, (int)((Size.Width - BarWidth) * ((double)MyControl.Movie.Height / (double)MyControl.Movie.Width)));
                        MyScroll.Bounds = new HCRectangle(Size.Width - BarWidth, 0, BarWidth, Size.Height);
                        int OverflowHeight = MyControl.Height - Size.Height;
                        // When the player fits, Maximum drops to 0 and Top returns to 0, so a
                        // stale offset cannot leave a gap above it.
                        if (OverflowHeight > 0)
                        {
                            MyScroll.Maximum = OverflowHeight;
                        }
                        else
                        {
                            MyScroll.Maximum = 0;
                            MyControl.Top = 0;
                        }
                        break;
                    case MovieScale.FitWidth:
                        int BarHeight = Tools.HScrollHeight;
                        // Width is the usable height divided by the height/width ratio. Example
                        // with a 300x250 control, a bar of 20 and a 640x480 movie: 230/0.75 gives
                        // 306 wide, which overflows by 6 pixels.
                        MyControl.Size = new HCSize((int)((Size.Height - BarHeight) / ((double)MyControl.Movie.Height / (double)MyControl.Movie.Width)), Size.Height - BarHeight);
                        MyScroll.Bounds = new HCRectangle(0, Size.Height - BarHeight, Size.Width, BarHeight);
                        int OverflowWidth = MyControl.Width - Size.Width;
                        if (OverflowWidth > 0)
                        {
                            MyScroll.Maximum = OverflowWidth;
                        }
                        else
                        {
                            MyScroll.Maximum = 0;
                            MyControl.Left = 0;
                        }
                        break;
                    default:
                        MyControl.Size = Size;
                        break;
                }
            }
        }

        #endregion


    }
}
