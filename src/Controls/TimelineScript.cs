/*
 * Draws the script row's header and runs its popup menu for copying and pasting frames and for
 * shifting script frame times in the current scene. Selection, current time and undo all come from
 * LocalChange.Get on the scene holder, fetched again at each use. Mouse, Return, Apps and the menu
 * button all lead to ShowSpriteMenu, which sets menu items visible or hidden by index before
 * showing the popup. Menu choices and Ctrl+Alt shortcuts go to InsertTime and RemoveTime or to
 * single-frame shifts, which save old Time values to undo before changing them. Paste and frame
 * changes are only announced through events for the owner to handle.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Core.Menus;
using Drarevex.Common;
using Core = Drarevex.Core;


namespace DalraNia.Controls
{
    class TimelineScript : HCControl
    {
        #region Events

        public event VEmpty OnFramesChanged;
        public event VEmpty OnPasteFrames;

        #endregion


        #region Constructor

        /// <summary>
        /// Menu items are added in a fixed order because ShowSpriteMenu toggles them by index: 0
        /// copy, 1 paste, 2 increase and 3 decrease. Every item reports its id string to
        /// OnSpriteMenuPress.
        /// </summary>
        public TimelineScript(ISceneHolder NewMovie)
        {           
            MyMovie = NewMovie;
            
            // Properties
            Selectable = true;
            IsSolid = true;

            // Buttons
            MyMenuButton.Symbol = Drarevex.Core.Utilities.Symbols.BlockArrow;
            MyMenuButton.Click += MyMenuButton_Click; ;
            Controls.Add(MyMenuButton);

            // Sprite Menu
            MySpriteMenu.AddItem(new HCMenuItem("~CopyFrames", "CopyFrames", "Copy", OnSpriteMenuPress));
            MySpriteMenu.AddItem(new HCMenuItem("~PasteFrames", "PasteFrames", "Paste", OnSpriteMenuPress));
            MySpriteMenu.AddItem(new HCMenuItem("~IncreaseTime", "IncreaseTime", "AddTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Right)));
            MySpriteMenu.AddItem(new HCMenuItem("~DecreaseTime", "DecreaseTime", "RemoveTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Left)));
            MySpriteMenu.AddItem(new HCMenuItem("~InsertTime", "InsertTime", "AddTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Alt, Keys.Right)));
            MySpriteMenu.AddItem(new HCMenuItem("~RemoveTime", "RemoveTime", "RemoveTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Alt, Keys.Left)));
        }

        #endregion


        #region Bindings

        /// <summary>
        /// Ctrl+Alt+Right and Ctrl+Alt+Left run InsertTime and RemoveTime directly and report the
        /// key as handled; all other keys go to the base.
        /// </summary>
        public override bool ProcessCmdKey(ShortcutKey keyData)
        {
            if (keyData == ShortcutKey.ControlAltRight)
            {
                InsertTime();
                return true;
            }
            else if (keyData == ShortcutKey.ControlAltLeft)
            {
                RemoveTime();
                return true;
            }
            return base.ProcessCmdKey(keyData);
        }


        public override void Dispose()
        {
            MyMenuButton.Click -= MyMenuButton_Click;
            base.Dispose();
        }

        #endregion


        #region Methods

        /// <summary>
        /// If nothing is selected or the selection is not a script frame, the scene's first script
        /// is selected when one exists, so the time items can apply. The menu then opens at the
        /// button's centre.
        /// </summary>
        void MyMenuButton_Click(object Value)
        {
            // Possibility that frame has been nulled.
            if (LocalChange.Get(MyMovie).SelectedFrame == null || (!LocalChange.Get(MyMovie).SelectedFrame.IsScript))
            {
                if (MyMovie.CurrentScene.Scripts.Count > 0)
                {
                    LocalChange.Get(MyMovie).SelectedFrame = MyMovie.CurrentScene.Scripts.GetFirstScript();
                }
            }
            ShowSpriteMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
        }


        void ShowSpriteMenu(int X, int Y)
        {
            if (!Visible)
                return;

            // Copy is shown only when a layer and a frame are both selected.
            if (LocalChange.Get(MyMovie).SelectedLayer == null)
                MySpriteMenu[0].Visible = false;
            else
                MySpriteMenu[0].Visible = !(LocalChange.Get(MyMovie).SelectedFrame == null);
            // Any clipboard exception is treated as nothing to paste, so the menu still opens.
            try
            {
                MySpriteMenu[1].Visible = HCClipboard.ContainsData("Drarevex.Frames");
            }
            catch
            {
                MySpriteMenu[1].Visible = false;
            }

            // Time Shifting
            if (LocalChange.Get(MyMovie).SelectedFrame != null && LocalChange.Get(MyMovie).SelectedFrame.IsScript)
            {
                // The loop scans scripts in list order: Previous ends as the last earlier frame seen,
                // and Next is the first later one, where the loop stops. Frames with the same Time
                // as Current count as neither.
                ITimelineFrame Previous = null;
                ITimelineFrame Next = null;

                ITimelineFrame Current = LocalChange.Get(MyMovie).SelectedFrame;
                FrameScripts Scripts = MyMovie.CurrentScene.Scripts;
                for (int i = 0; i < Scripts.Count; i++)
                {
                    if (Current != Scripts[i] && Scripts[i].Time < Current.Time)
                        Previous = Scripts[i];
                    else if (Current != Scripts[i] && Scripts[i].Time > Current.Time)
                    {
                        Next = Scripts[i];
                        break;
                    }
                }

                // Increase needs Current.Time below TimeLineMaxFrame / 12 and no next script within
                // 12/144 (about 0.083) after it; for example, Current at 2.0 with Next at 2.05 hides
                // the item. Decrease mirrors this, needing Current.Time above 0.001 and a previous
                // script more than 12/144 earlier.
                MySpriteMenu[2].Visible = (Current.Time < CommonSettings.TimeLineMaxFrame / 12) && (Next == null || (Next.Time > Current.Time + (12.0 / 144.0)));
                MySpriteMenu[3].Visible = (Current.Time > 0.001) && (Previous == null || (Previous.Time < Current.Time - (12.0 / 144.0)));
            }
            else
            {
                MySpriteMenu[2].Visible = false;
                MySpriteMenu[3].Visible = false;
            }

            Controls.HostForm.ShowPopup(MySpriteMenu, this, new HCPoint(X, Y));
        }


        /// <summary>
        /// All scripts at or after the current time move one unit later. Their old Time values are
        /// recorded first, so the whole shift is one undo step. Nothing happens when the array is
        /// empty or its last element already has a Time at or past TimeLineMaxFrame.
        /// </summary>
        void InsertTime()
        {
            ScriptFrame[] Frames = GetFramesAfterTime();
            if (Frames.Length > 0 && Frames[Frames.Length - 1].Time < CommonSettings.TimeLineMaxFrame)
            {
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Frames, "Time");
                for (int i = 0; i < Frames.Length; i++)
                    Frames[i].Time += 1;
            }
        }


        /// <summary>
        /// Example: with the current time at 3, a first collected frame at 3 blocks the shift,
        /// while one at 4 moves to 3 together with all the later frames.
        /// </summary>
        void RemoveTime()
        {
            ScriptFrame[] Frames = GetFramesAfterTime();
            if (Frames.Length > 0 && Frames[0].Time > LocalChange.Get(MyMovie).Time)
            {
                LocalChange.Get(MyMovie).Undo.ChangeProperty(Frames, "Time");
                for (int i = 0; i < Frames.Length; i++)
                    Frames[i].Time -= 1;
            }
        }


        /// <summary>
        /// Collects scripts whose Time is at or after the current time, in list order, cast to
        /// ScriptFrame; returns an empty array when none match.
        /// </summary>
        ScriptFrame[] GetFramesAfterTime()
        {
            List<ScriptFrame> Collected = new List<ScriptFrame>();
            for (int i = 0; i < MyMovie.CurrentScene.Scripts.Count; i++)
            {
                if (MyMovie.CurrentScene.Scripts[i].Time >= LocalChange.Get(MyMovie).Time)
                {
                    Collected.Add((ScriptFrame)MyMovie.CurrentScene.Scripts[i]);
                }
            }
            ScriptFrame[] Frames = new ScriptFrame[Collected.Count];
            for (int i = 0; i < Collected.Count; i++)
                Frames[i] = Collected[i];
            return Frames;
        }

        #endregion



        #region Menu Press

        /// <summary>
        /// The ids come from the constructor; an unknown id does nothing.
        /// </summary>
        private void OnSpriteMenuPress(object Sender, string NewId)
        {
            HCForm MyHost = Controls.HostForm;

            switch (NewId)
            {
                case "InsertTime":
                    InsertTime();
                    break;
                case "RemoveTime":
                    RemoveTime();
                    break;
                case "CopyFrames":
                    try
                    {
                        // The selection's XML is stored under the Drarevex.Frames clipboard format;
                        // any failure is shown in an error message box rather than thrown.
                        HCClipboard.SetData("Drarevex.Frames", LocalChange.Get(MyMovie).GetSelectedXml());
                    }
                    catch (Exception ex)
                    {
                        MessageForm.Show(this, ex.Message, Core.Languages.Lang.Get("Error"), "Error", MessageBoxButtons.OK);
                    }

                    break;
                case "PasteFrames":
                    // The clipboard is checked again because its contents may have changed since
                    // the menu opened; the OnPasteFrames subscriber does the actual paste.
                    if (HCClipboard.ContainsData("Drarevex.Frames"))
                    {
                        if (OnPasteFrames != null)
                            OnPasteFrames();
                    }
                    break;
                case "IncreaseTime":
                    if (LocalChange.Get(MyMovie).SelectedFrame != null)
                    {
                        // Rendering is paused while the selected frame's Time is saved for undo,
                        // raised by one and OnFramesChanged fires, then it is turned back on.
                        MyHost.Rendering = false;
                        LocalChange.Get(MyMovie).Undo.ChangeProperty(LocalChange.Get(MyMovie).SelectedFrame, "Time");
                        LocalChange.Get(MyMovie).SelectedFrame.Time += 1;
                        if (OnFramesChanged != null)
                            OnFramesChanged();
                        MyHost.Rendering = true;
                    }
                    break;
                case "DecreaseTime":
                    if (LocalChange.Get(MyMovie).SelectedFrame != null)
                    {
                        // Mirrors IncreaseTime with one unit earlier; ShowSpriteMenu controls
                        // whether this item is visible.
                        MyHost.Rendering = false;
                        LocalChange.Get(MyMovie).Undo.ChangeProperty(LocalChange.Get(MyMovie).SelectedFrame, "Time");
                        LocalChange.Get(MyMovie).SelectedFrame.Time -= 1;
                        if (OnFramesChanged != null)
                            OnFramesChanged();
                        MyHost.Rendering = true;
                    }
                    break;
                default:
                    break;
            }

        }


        #endregion


        #region Gets and Sets

        bool MyPressed;
        bool Pressed
        {
            get
            {
                return MyPressed;
            }
            set
            {
                MyPressed = value;
            }
        }

        /// <summary>
        /// True while the pointer is over the row; OnRender uses it to choose the hover background
        /// and text brush.
        /// </summary>
        bool MyOver;
        
        string MyIcon;
        public string Icon
        {
            get { return MyIcon; }
            set { MyIcon = value; }
        }

        ISceneHolder MyMovie;

        #endregion


        #region Controls

        Drarevex.Common.Controls.FlatButton MyMenuButton = new Drarevex.Common.Controls.FlatButton();

        #endregion


        #region Menus

            PopupMenu MySpriteMenu = new PopupMenu();


        #endregion


        #region Events        

        protected override void OnGotFocus()
        {
            Invalidate();
        }


        protected override void OnLostFocus()
        {
            Invalidate();
        }


        /// <summary>
        /// Hover state only changes appearance, so entering and leaving just set MyOver and
        /// repaint.
        /// </summary>
        public override void OnMouseEnter()
        {
            MyOver = true;
            Invalidate();
        }


        public override void OnMouseLeave()
        {
            MyOver = false;
            Invalidate();
        }
        

        /// <summary>
        /// Like the button click, a missing selection is replaced by the first script, though the
        /// test here is whether the selection has a Parent rather than whether it is a script. A
        /// button value of 2097152 opens the menu at the pointer; any other value, or a null event,
        /// marks the row pressed.
        /// </summary>
        public override void OnMouseDown(HCMouseEvent e)
        {
            // Possibility that frame has been nulled.
            if (LocalChange.Get(MyMovie).SelectedFrame == null || LocalChange.Get(MyMovie).SelectedFrame.Parent != null)
            {
                if (MyMovie.CurrentScene.Scripts.Count > 0)
                {
                    LocalChange.Get(MyMovie).SelectedFrame = MyMovie.CurrentScene.Scripts.GetFirstScript();
                }
            }
            Focus();
            Invalidate();
            if (e == null || e.Button != 2097152)
            {
                Pressed = true;
            }
            if (e != null && e.Button == 2097152)
            {
                ShowSpriteMenu(e.X, e.Y);
            }
        }


        /// <summary>
        /// A null event, which OnKeyUp sends on Return, opens the menu at the button centre, and a
        /// button value of 2097152 opens it at the pointer. Rendering is paused around this only
        /// when a host form exists.
        /// </summary>
        public override void OnMouseUp(HCMouseEvent e)
        {
            Pressed = false;
            HCForm MyHost = null;
            if (Controls.HostForm != null)
            {
                MyHost = Controls.HostForm;
            }

            if (MyHost != null)
                MyHost.Rendering = false;
            Invalidate();
            if (e == null)
            {
                ShowSpriteMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
            }
            else if (e.Button == 2097152)
            {
                ShowSpriteMenu(e.X, e.Y);
            }
            if (MyHost != null)
                MyHost.Rendering = true;

        }

        /// <summary>
        /// Return shows the row as pressed; its key up calls OnMouseUp(null), which clears the
        /// pressed state and opens the menu.
        /// </summary>
        public override void OnKeyDown(HCKeyEvent e)
        {
            if (e.Key.IsReturn)
            {
                Pressed = true;
                Invalidate();
            }
            base.OnKeyDown(e);
        }


        public override void OnKeyUp(HCKeyEvent e)
        {
            if (e.Key.IsReturn)
                OnMouseUp(null);
            else if (e.Key.IsApps)
            {
                ShowSpriteMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
            }
            base.OnKeyUp(e);
        }


        #endregion


        #region Rendering

        /// <summary>
        /// The button is a square with sides of Height-5 at the right end; for example, a 200x24
        /// row gives a 19x19 button at x=178, y=2.
        /// </summary>
        protected override void OnResize()
        {
            MyMenuButton.Bounds = new HCRectangle(Width - Height + 2, 2, Height - 5, Height - 5);
        }


        /// <summary>
        /// The background is picked in priority order of pressed, focused, hovered, then plain.
        /// Right and bottom border lines, the script icon in the left square and the translated
        /// label starting at x=Height are drawn before child controls.
        /// </summary>
        public override void OnRender(HCEvent e)
        {
            int OffsetX = 0;
            if (Pressed)
                Drarevex.Core.Utilities.Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width - 1, Height - 1), PushButtonState.Pressed);
            else if (Focused)
                Drarevex.Core.Utilities.Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width - 1, Height - 1), PushButtonState.Focus);
            else if (MyOver)
                Drarevex.Core.Utilities.Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width - 1, Height - 1), PushButtonState.Normal);
            else
                e.Graphics.FillFlatRectangle(Drarevex.Core.Utilities.ArtColors.WindowBrush, new HCRectangle(0, 0, Width - 1, Height - 1));
            e.Graphics.DrawLine(Drarevex.Core.Utilities.ArtColors.BorderPen, 0, Height - 1, Width, Height - 1);
            e.Graphics.DrawLine(Drarevex.Core.Utilities.ArtColors.BorderPen, Width - 1, 0, Width - 1, Height);
            Drarevex.Core.Utilities.Art.DrawImageInCentre(e.Graphics, Drarevex.Core.Utilities.ImageManager.Get("Script", Drarevex.Core.Utilities.ArtColors.Interface == Drarevex.Core.Utilities.Interfaces.Color), new HCRectangle(OffsetX, 2, Height - 6, Height - 6), 2);
            OffsetX += Height - 4;
            Drarevex.Core.Utilities.Art.DrawTextInCenterLeft(e.Graphics, Core.Languages.Lang.Get("Script"), Drarevex.Core.Utilities.Art.TextHeight, Drarevex.Core.Utilities.ArtColors.GetTextBrush(MyOver || Focused, Pressed, false), new HCRectangle(Height, 0, Width - Height, Height));
            OffsetX += Height - 2;
            base.OnRender(e);
        }

        #endregion

    }
}
