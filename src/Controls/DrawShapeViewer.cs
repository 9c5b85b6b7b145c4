/*
 * Turns mouse input on a zoomed page into edits of one drawing, and paints the result. Each event
 * converts the pointer to drawing units, optionally snaps it to the grid, and lets the current
 * tool create shapes, move, scale or rotate them, erase lines, reshape lines, or open a context
 * menu. OnMouseMove does hit testing while the pointer hovers and fills in OverS, OverL, Over and
 * GrabIndex; OnMouseDown, OnMouseUp and OnRender then read them, so a press can only grab what the
 * last move found. Every edit is recorded in UndoHistory before the data changes. SetDrawing and
 * UndoHistory must be set before any input or painting, because nearly every path reads them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Common.VectorDrawing;
using DalraNia.Forms;
using Drarevex.Common.CustomValues;
using Drarevex.Common;

namespace DalraNia.Controls
{
    /// <summary>
    /// This is the main interface for drawing or tracing objects on a Shape
    /// </summary>
    internal class DrawShapeViewer : HCControl
    {
        /// <summary>
        /// Raised with the screen position of the pointer so rulers can track it, and with (-1, -1)
        /// when the pointer leaves the control.
        /// </summary>
        public event VIntInt OnMove;
        /// <summary>
        /// Raised with the screen position of the page origin (the top-left of the white area) and
        /// the current zoom, so rulers can line up with the page.
        /// </summary>
        public event VIntIntInt OnMoveScroll;
        /// <summary>
        /// Raised with a layer after the layer list changes, either when a layer is created on
        /// demand or when a layer is reordered from the context menu.
        /// </summary>
        public event VObject OnRefreshLayers;
        /// <summary>
        /// Raised when a double-click makes a different layer current.
        /// </summary>
        public event VObject OnSelectLayer;

        /// <summary>
        /// The drawing being edited. Its DrawingData holds the layers, and the undo steps work by
        /// replacing that property as a whole.
        /// </summary>
        private Drawing MyDrawing = null;
        /// <summary>
        /// Supplies the page width and height, which set the control's size and how far the grid
        /// extends.
        /// </summary>
        private ISceneHolder MyMovie = null;

        /// <summary>
        /// The layer that receives new shapes and that hit tests search. It stays null until a
        /// layer is chosen, opened, or created on demand by GetLayer.
        /// </summary>
        private DrawingLayer MyCurrentLayer = null;
        /// <summary>
        /// The single line under the pointer, or the line being edited. Line-level tools (erasing,
        /// adding points, line properties) use it.
        /// </summary>
        private DrawingLine OverL = null;
        /// <summary>
        /// The shape that was hit last, or the shape being built by a drawing tool while
        /// DrawingLine is true. Its meaning depends on the active tool.
        /// </summary>
        private IDrawingShape OverS = null;
        /// <summary>
        /// The part that was pressed on (a whole line or one of its ends), held until the mouse is
        /// released. While it is not Nothing, mouse moves drag that part instead of hit testing.
        /// </summary>
        private LineGrabs Grab = LineGrabs.Nothing;
        /// <summary>
        /// The part under the pointer as found by the last hover test. OnMouseDown copies it into
        /// Grab, and OnRender uses it to highlight a line or an end.
        /// </summary>
        private LineGrabs Over = LineGrabs.Nothing;

        /// <summary>
        /// Distance from the pointer to OverL when the last curve adjustment was applied. Only the
        /// change from this distance bends the line.
        /// </summary>
        private double LastDist = 0;
        private HCPen SelectPen = new HCPen(ArtColors.Highlight, 3);
        private HCPen DrawPen = new HCPen(ArtColors.Highlight, 3);
        private HCPoint GrabPoint = new HCPoint();
        private HCPoint CurrentPoint = new HCPoint();
        private DrawTools MyTool = new DrawTools();
        private int MyZoom = 100;
        /// <summary>
        /// Empty margin, in pixels, around the page. Half of it (400) is the offset of drawing
        /// point (0,0) inside the control, and every conversion between screen and drawing adds or
        /// subtracts it.
        /// </summary>
        private int MyBorder = 800;
        /// <summary>
        /// Index of the hit line inside OverS, or -1. It is reset after cleaning, because line
        /// indices may have shifted.
        /// </summary>
        private int GrabIndex = -1;
        /// <summary>
        /// True while a freehand stroke or a polyline is in progress. In that state OverS is the
        /// shape being built, and GrabPoint and CurrentPoint are the ends of the dashed rubber-band
        /// segment.
        /// </summary>
        private bool DrawingLine = false;
        private bool Erasing = false;
        private bool MyShowTrace = true;
        
        private HCImage MyTrace = null;
        /// <summary>
        /// True while a rectangle or ellipse is being dragged out from StartGrab to EndGrab.
        /// </summary>
        private bool Grabbed = false;
        private HCPoint StartGrab = new HCPoint();
        private HCPoint EndGrab = new HCPoint();

        /// <summary>
        /// The shape and layer the context menu was opened for. They are kept so that OnMenuPress
        /// acts on them after the popup closes.
        /// </summary>
        private IDrawingShape MyMenuShape = null;
        private DrawingLayer MyMenuLayer = null;
        private PopupMenu MyMenu = new PopupMenu();
        /// <summary>
        /// Last pointer position in drawing units, without snapping. A double-click uses it to look
        /// for a layer under the pointer.
        /// </summary>
        private HCPoint LastPoint = new HCPoint();
        private UndoHistory MyUndoHistory = null;
        /// <summary>
        /// Set when a right click finishes a polyline, so the matching mouse-up does not also open
        /// the context menu.
        /// </summary>
        private bool SkipRightClick = false;

        /// <summary>
        /// Initializes a new instance of the DrawShapeViewer class.
        /// </summary>
        public DrawShapeViewer()
        {
            // Registers the context-menu items in a fixed order. ShowMenu shows or hides the first
            // four by position (0 to 3), so reordering these lines would change which items get
            // hidden.
            this.IsSolid = true;
            this.MyMenu.AddItem(new HCMenuItem("~MoveToFront", "MoveToFront", "Top", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~MoveForward", "MoveForward", "Up", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~MoveBackward", "MoveBackward", "Down", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~MoveToBack", "MoveToBack", "Bottom", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~Duplicate", "Duplicate", "Copy", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~Optimize", "Optimize", "AddPoint", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~FlipHorizontal", "FlipHorizontal", "FlipH", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~FlipVertical", "FlipVertical", "FlipV", new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~RotateClockwise", "RotateClockwise", null, new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~RotateAnticlockwise", "RotateAnticlockwise", null, new VObjectString(OnMenuPress)));
            this.MyMenu.AddItem(new HCMenuItem("~Delete", "Delete", "Delete", new VObjectString(OnMenuPress)));
            
            // The dashed pen draws the rubber band and the preview outline. The solid SelectPen
            // draws highlights.
            this.DrawPen.DashStyle = BorderTypes.DashDot;
            // Restores the last tool from settings, defaulting to Draw. Enum.Parse throws
            // ArgumentException if the stored text is not the name of a DrawTools member.
            DrawTools NewTool = (DrawTools)Enum.Parse(typeof(DrawTools), SoftwareSettings.GetString("DrawTool", DrawTools.Draw.ToString()));
            this.SetTool(NewTool);

            // Any move of the control, such as scrolling, sends the page origin to the rulers
            // again.
            this.LocationChanged += new VObject(DrawShapeViewer_LocationChanged);

            // Subscribes to a global change notifier so edits made elsewhere, such as in a
            // property grid, trigger a repaint.
            GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);
        }

        /// <summary>
        /// Repaints when the changed object is the current layer, or when the grid setting of any
        /// DrawingData changes. Changes to other objects are ignored.
        /// </summary>
        private void GlobalChange_OnValueChanged(object Value1, string Value2)
        {
            if (Value1 == this.MyCurrentLayer)
            {
                this.Invalidate();
            }
            else if (Value1 is DrawingData && Value2 == "Grid")
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the current layer to work on.
        /// </summary>
        public DrawingLayer CurrentLayer
        {
            get { return this.MyCurrentLayer; }
            // Assigning a layer also sets Chosen on every layer of the drawing, so exactly the new
            // layer is marked. Assigning null clears Chosen on every layer.
            set
            {
                this.MyCurrentLayer = value;
                this.ChooseLayer(this.MyCurrentLayer);
            }
        }

        /// <summary>
        /// Gets or sets if the tracing layer is displayed.
        /// </summary>
        public bool ShowTracing
        {
            get { return this.MyShowTrace; }
            set
            {
                // Repaints only when the value actually changes.
                if (this.MyShowTrace != value)
                {
                    this.MyShowTrace = value;
                    this.Invalidate();
                }
            }
        }

        public override void OnMouseLeave()
        {
            if (this.OnMove != null)
            {
                // (-1, -1) tells the rulers the pointer is no longer over the canvas.
                this.OnMove(-1, -1);
            }
        }

        /// <summary>
        /// Refresh the positons of the rulers associated with this view.
        /// </summary>
        public void UpdateRulers()
        {
            // Reuses the location handler, which ignores its argument.
            this.DrawShapeViewer_LocationChanged(null);
        }

        /// <summary>
        /// This will send a position request for refreshing the rulers.
        /// </summary>
        /// <param name="Value"></param>
        private void DrawShapeViewer_LocationChanged(object Value)
        {
            if (this.OnMoveScroll != null)
            {
                // The page origin sits half a border inside the control, so that point is
                // converted to screen coordinates for the rulers.
                HCPoint Origin = new HCPoint(this.MyBorder / 2, this.MyBorder / 2);
                Origin = this.PointToScreen(Origin);
                this.OnMoveScroll(Origin.X, Origin.Y, this.Zoom);
            }
        }

        /// <summary>
        /// Gets or sets the current Draw Tool.
        /// </summary>
        public DrawTools Tool
        {
            get { return this.MyTool; }
            // Same effect as SetTool. Drawing tools get the SizeAll cursor; every other tool gets
            // the default cursor until hover testing replaces it.
            set
            {
                this.MyTool = value;
                if (this.MyTool == DrawTools.DrawLine || this.MyTool == DrawTools.Draw || this.MyTool == DrawTools.DrawRectangleSelect || this.MyTool == DrawTools.DrawEllipseSelect)
                {
                    this.Cursor = HCCursor.SizeAll;
                }
                else
                {
                    this.Cursor = HCCursor.Default;
                }
            }
        }

        /// <summary>
        /// Used by the constructor. It applies the same cursor rule as the Tool setter.
        /// </summary>
        private void SetTool(DrawTools NewTool)
        {
            this.MyTool = NewTool;
            if (this.MyTool == DrawTools.DrawLine || this.MyTool == DrawTools.Draw || this.MyTool == DrawTools.DrawRectangleSelect || this.MyTool == DrawTools.DrawEllipseSelect)
            {
                this.Cursor = HCCursor.SizeAll;
            }
            else
            {
                this.Cursor = HCCursor.Default;
            }
        }

        /// <summary>
        /// Gets or sets the current zoom in this control.
        /// </summary>
        public int Zoom
        {
            get { return this.MyZoom; }
            // Clamped to 20..400 percent, so for example 500 becomes 400. Setting the same value
            // again does nothing. A real change resizes the control through Refresh and then
            // repaints.
            set
            {
                if (value < 20)
                {
                    value = 20;
                }
                else if (value > 400)
                {
                    value = 400;
                }
                if (this.MyZoom != value)
                {
                    this.MyZoom = value;
                    this.Refresh();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Runs DrawingData.Clean on the whole drawing. When AddToHistory is true, it snapshots the
        /// data first and adds one undo step, but only if the total line count changed, so a clean
        /// that removes nothing leaves the history alone.
        /// </summary>
        private void Clean(bool AddToHistory)
        {
            DrawingData Snapshot = null;
            int PrevCount = 0;

            if (AddToHistory)
            {
                Snapshot = this.MyDrawing.DrawingData.Duplicate();
                PrevCount = Snapshot.CountLines;
            }
            this.MyDrawing.DrawingData.Clean();
            if (AddToHistory && PrevCount != this.MyDrawing.DrawingData.CountLines)
            {
                //Add a single event!
                DrawingData LiveData = this.MyDrawing.DrawingData;
                // ChangeProperty is called while the pre-clean snapshot is in place, so the value
                // it sees for DrawingData is the old state. The live, cleaned data is put back
                // right after.
                this.MyDrawing.DrawingData = Snapshot;
                this.UndoHistory.ChangeProperty(this.MyDrawing, "DrawingData");
                this.MyDrawing.DrawingData = LiveData;
            }
            // Cleaning can remove lines, so any stored line index may no longer be valid.
            this.GrabIndex = -1;
        }

        /// <summary>
        /// Simplifies a single shape with LightClean at the given quality. It uses the same
        /// snapshot swap as Clean, so the undo step is added only when the number of lines in that
        /// shape changed. For example, a shape that goes from 40 lines to 12 adds one step; one
        /// that stays at 40 adds none.
        /// </summary>
        private void Optimize(IDrawingShape NewShape, int Quality)
        {
            DrawingData Snapshot = null;
            int PrevCount = 0;

            Snapshot = this.MyDrawing.DrawingData.Duplicate();
            PrevCount = NewShape.Count;

            NewShape.LightClean(Quality);
            this.MyDrawing.DrawingData.Refresh();

            if (PrevCount != NewShape.Count)
            {
                //Add a single event!
                DrawingData LiveData = this.MyDrawing.DrawingData;
                this.MyDrawing.DrawingData = Snapshot;
                this.UndoHistory.ChangeProperty(this.MyDrawing, "DrawingData");
                this.MyDrawing.DrawingData = LiveData;
            }
            this.GrabIndex = -1;
        }

        /// <summary>
        /// Marks exactly the layer ChosenLayer as chosen, by reference. If ChosenLayer is not in the list, every layer
        /// ends up not chosen.
        /// </summary>
        private void ChooseLayer(DrawingLayer ChosenLayer)
        {
            for (int i = 0; i < this.MyDrawing.DrawingData.Count; i++)
            {
                this.MyDrawing.DrawingData[i].Chosen = (this.MyDrawing.DrawingData[i] == ChosenLayer);
            }
        }

        /// <summary>
        /// Returns the current layer, creating one first if there is none. The new layer is added
        /// to the drawing, named from the localized "Shape" text plus "1", recorded as an undo
        /// item, made current, and announced through OnRefreshLayers. Every drawing tool reaches
        /// the layer through here, so the first stroke on an empty drawing also creates its layer.
        /// </summary>
        private DrawingLayer GetLayer
        {
            get
            {
                if (this.MyCurrentLayer == null)
                {
                    DrawingLayer NewLayer = new DrawingLayer();
                    // Runs after the Add, so it clears Chosen on the existing layers and marks
                    // the new layer.
                    NewLayer.Refresh();
                    this.MyDrawing.DrawingData.Add(NewLayer);
                    this.ChooseLayer(NewLayer);
                    this.MyCurrentLayer = NewLayer;
                    NewLayer.Name = Lang.Get("Shape") + "1";
                    // Recorded at the position Add gave the layer, the end of the list.
                    this.UndoHistory.AddItem(this.MyDrawing.DrawingData, this.MyDrawing.DrawingData.Count - 1, NewLayer);
                    if (this.OnRefreshLayers != null)
                    {
                        this.OnRefreshLayers(NewLayer);
                    }
                    return NewLayer;
                }
                else
                {
                    return this.MyCurrentLayer;
                }
            }
        }

        /// <summary>
        /// Scale all items in this view.
        /// </summary>
        /// <param name="ScaleX">Horizontal scale.</param>
        /// <param name="ScaleY">Vertical scale.</param>
        public void Scale(double ScaleX, double ScaleY)
        {
            DrawingData Snapshot = this.MyDrawing.DrawingData.Duplicate();
            DrawingData LiveData = this.MyDrawing.DrawingData;
            this.MyDrawing.DrawingData = Snapshot;
            this.UndoHistory.ChangeProperty(this.MyDrawing, "DrawingData");
            this.MyDrawing.DrawingData = LiveData;
            LiveData.Scale(ScaleX, ScaleY);
            this.Invalidate();
        }

        public override void OnMouseDown(HCMouseEvent e)
        {
            this.Focus();
            // A new press clears the flag, so only the press that finished a polyline suppresses
            // the menu on its own release.
            this.SkipRightClick = false;

            // Converts to drawing units and snaps if enabled. The rectangle, freehand and polyline
            // tools all start from the snapped point.
            HCPoint MousePoint = this.FromZoom(new HCPoint(e.X, e.Y));
            if (this.MyDrawing.DrawingData.SnapToGrid)
            {
                this.ToSnap(ref MousePoint);
            }

            switch (this.MyTool)
            {
                // The first corner is stored in both StartGrab and EndGrab, so the preview starts
                // with zero size and grows as OnMouseMove updates EndGrab.
                case DrawTools.DrawRectangleSelect:
                case DrawTools.DrawEllipseSelect:
                    this.EndGrab = MousePoint;
                    this.StartGrab = MousePoint;
                    this.Grabbed = true;
                    break;
                case DrawTools.Draw:
                    // A left press starts a freehand stroke. No shape is created until the pointer
                    // has moved far enough in OnMouseMove, so a click without dragging adds
                    // nothing.
                    if (e.Button != HCMouseButtons.Right)
                    {
                        this.DrawingLine = true;
                        this.CurrentPoint = MousePoint;
                        this.GrabPoint = MousePoint;
                    }
                    break;
                case DrawTools.DrawLine:
                    // A right press ends the polyline. The shape is closed and the drawing cleaned
                    // without an undo entry; the shape itself was recorded when it was created.
                    // SkipRightClick stops the release from opening the menu.
                    if (e.Button == HCMouseButtons.Right)
                    {
                        this.SkipRightClick = true;
                        this.DrawingLine = false;
                        if (this.OverS != null)
                        {
                            this.OverS.Close();
                            this.OverS = null;
                            this.Clean(false);
                            this.Invalidate();
                        }
                    }
                    else
                    {
                        // While a polyline is active, each left click adds a segment from the
                        // previous point. The shape is created and recorded on the first segment,
                        // so the first click of a polyline only sets the anchor.
                        if (this.DrawingLine)
                        {
                            if (this.OverS == null)
                            {
                                this.OverS = this.GetNewShape();
                                DrawingLayer ActiveLayer = this.GetLayer;
                                ActiveLayer.Add(this.OverS);
                                this.UndoHistory.AddItem(ActiveLayer, ActiveLayer.Count - 1, this.OverS);
                            }
                            // With the Add key held, the segment is forced to horizontal, vertical
                            // or 45 degrees, and the forced point becomes the next anchor.
                            MousePoint = this.EqualLine(this.GrabPoint, MousePoint);
                            this.OverS.Add(this.GrabPoint, MousePoint);
                            this.GrabPoint = MousePoint;
                        }
                        else
                        {
                            this.DrawingLine = true;
                            this.GrabPoint = MousePoint;
                            this.CurrentPoint = MousePoint;
                        }
                        this.Invalidate();
                    }
                    break;
                case DrawTools.SelectShape:
                case DrawTools.StretchShape:
                case DrawTools.ScaleShape:
                    // Grabbing depends on the last hover test. If the pointer is over nothing, the
                    // press does nothing, and a later drag does not move anything.
                    if (e.Button != HCMouseButtons.Right)
                    {
                        if (this.Over != LineGrabs.Nothing)
                        {
                            this.Grab = this.Over;
                            this.GrabPoint = MousePoint;
                            this.Invalidate();
                        }
                    }
                    break;
                case DrawTools.Erase2:
                    if (e.Button != HCMouseButtons.Right)
                    {
                        // Erases under the press point immediately by running the move handler
                        // once, so a single click removes a line without dragging.
                        this.Erasing = true;
                        this.OnMouseMove(e);
                    }
                    break;

                case DrawTools.AddPointLine:
                    // Needs a line found by the last hover test. The whole drawing is snapshotted
                    // into the history before AddPointToLine splits the line at GrabIndex, so the
                    // split can be undone.
                    if (this.OverL != null && this.OverS != null && this.GrabIndex > -1)
                    {
                        //We have to save chagnes!!
                        DrawingData Snapshot = this.MyDrawing.DrawingData.Duplicate();
                        DrawingData LiveData = this.MyDrawing.DrawingData;
                        this.MyDrawing.DrawingData = Snapshot;
                        this.UndoHistory.ChangeProperty(this.MyDrawing, "DrawingData");
                        this.MyDrawing.DrawingData = LiveData;

                        this.OverS.AddPointToLine(this.GrabIndex);
                        this.Invalidate();
                    }
                    break;
                case DrawTools.LineProperties:
                    if (this.OverL != null)
                    {
                        this.GrabPoint = MousePoint;
                        // Records the starting distance from the line. Later drags bend the line
                        // only by how much this distance changes, so pressing does not make the
                        // curve jump.
                        this.LastDist = Tools.GetDistToLine(MousePoint.X, MousePoint.Y, this.OverL.A, this.OverL.B);

                        // Over may be Line, A or B. That choice decides whether dragging bends the
                        // curve or moves an end.
                        this.Grab = this.Over;
                        this.Invalidate();
                    }
                    break;
            }
        }

        public override void OnMouseUp(HCMouseEvent e)
        {
            // The right-click hit test below uses the unsnapped point, so the menu opens for the
            // shape actually under the cursor.
            HCPoint MousePoint = this.FromZoom(new HCPoint(e.X, e.Y));

            // A right release over any shape of the current layer opens the context menu for the
            // first shape hit in list order. Whatever the tool, it then returns without doing the
            // tool's release step. Any rectangle or ellipse drag in progress is cancelled.
            if (!this.SkipRightClick && e.Button == HCMouseButtons.Right)
            {
                DrawingLayer ActiveLayer = this.GetLayer;
                LineGrabs HitPart = new LineGrabs();

                for (int i = 0; i < ActiveLayer.Count; i++)
                {
                    if (ActiveLayer[i].Contains(MousePoint.X, MousePoint.Y, true, ref HitPart) > -1)
                    {
                        this.Grabbed = false;
                        this.ShowMenu(ActiveLayer[i], new HCPoint(e.X, e.Y));
                        return;
                    }
                }
            }
            if (this.MyDrawing.DrawingData.SnapToGrid)
            {
                this.ToSnap(ref MousePoint);
            }

            switch (this.MyTool)
            {
                case DrawTools.DrawEllipseSelect:
                    // Finishes an ellipse. The corners are sorted so StartGrab is the top-left,
                    // then four curved lines are built around the box. A zero-width or
                    // zero-height box adds nothing.
                    if (this.Grabbed)
                    {
                        // The Add key forces a circle, using the same square correction as the
                        // preview.
                        MousePoint = this.EqualPoint(this.StartGrab, MousePoint);
                        this.EndGrab = MousePoint;
                        this.Grabbed = false;
                        if (this.StartGrab.X != this.EndGrab.X && this.StartGrab.Y != this.EndGrab.Y)
                        {
                            int Swap;
                            if (EndGrab.X < StartGrab.X)
                            {
                                Swap = this.StartGrab.X;
                                this.StartGrab.X = this.EndGrab.X;
                                this.EndGrab.X = Swap;
                            }
                            if (EndGrab.Y < StartGrab.Y)
                            {
                                Swap = this.StartGrab.Y;
                                this.StartGrab.Y = this.EndGrab.Y;
                                this.EndGrab.Y = Swap;
                            }

                            IDrawingShape NewShape = this.GetNewShape();

                            int W = Math.Abs(this.EndGrab.X - this.StartGrab.X);
                            int H = Math.Abs(this.EndGrab.Y - this.StartGrab.Y);
                            double CenterX = (StartGrab.X + EndGrab.X) / 2.0;
                            double CenterY = (StartGrab.Y + EndGrab.Y) / 2.0;

                            // The ellipse is four arcs of circles that meet without a corner (the
                            // four-centre oval): over each long side an arc about a centre on the
                            // short axis, at each end one about a centre on the long axis. A and B
                            // are the half axes; E lies on the line from the end of the long axis to
                            // the end of the short one, A - B from the latter, and the middle
                            // perpendicular of that end and E gives the two centres, at C1 on the
                            // long axis and C2 on the short one. The arcs join at J, R2 from C2
                            // towards C1. A square box gives four quarter circles.
                            double A = Math.Max(W, H) / 2.0, B = Math.Min(W, H) / 2.0, Diagonal = Math.Sqrt(A * A + B * B);
                            double MX = (A + (A - B) * A / Diagonal) / 2, MY = (B - (A - B) * B / Diagonal) / 2;
                            double C1 = MX - MY * B / A, C2 = MY - MX * A / B, D = Math.Sqrt(C1 * C1 + C2 * C2), R2 = B - C2;
                            double JX = A / Math.Sqrt(2), JY = JX, EndSweep = Math.PI / 2;
                            if (D > 0)
                            {
                                JX = R2 * C1 / D;
                                JY = C2 * (1 - R2 / D);
                                EndSweep = 2 * Math.Atan2(JY, JX - C1);
                            }
                            // A bend of 50 is a quarter circle; a sweep S needs 50 tan(S / 4) / tan(22.5).
                            int EndCurve = (int)Math.Round(50 * Math.Tan(EndSweep / 4) / Math.Tan(Math.PI / 8));
                            int SideCurve = (int)Math.Round(50 * Math.Tan((Math.PI - EndSweep) / 4) / Math.Tan(Math.PI / 8));
                            int OX = (int)Math.Round(W >= H ? JX : JY), OY = (int)Math.Round(W >= H ? JY : JX);
                            int Left = (int)Math.Round(CenterX - OX), Right = (int)Math.Round(CenterX + OX);
                            int Top = (int)Math.Round(CenterY - OY), Bottom = (int)Math.Round(CenterY + OY);

                            // Clockwise from the top left joint: top, right, bottom and left arc.
                            NewShape.Add(new DrawingLine(new HCPoint(Left, Top), new HCPoint(Right, Top), W >= H ? SideCurve : EndCurve));
                            NewShape.Add(new DrawingLine(new HCPoint(Right, Top), new HCPoint(Right, Bottom), W >= H ? EndCurve : SideCurve));
                            NewShape.Add(new DrawingLine(new HCPoint(Right, Bottom), new HCPoint(Left, Bottom), W >= H ? SideCurve : EndCurve));
                            NewShape.Add(new DrawingLine(new HCPoint(Left, Bottom), new HCPoint(Left, Top), W >= H ? EndCurve : SideCurve));

                            DrawingLayer ActiveLayer = this.GetLayer;
                            ActiveLayer.Add(NewShape);
                            ActiveLayer.Refresh();

                            // Adds one undo item for the whole shape, at its position at the end
                            // of the layer.
                            this.UndoHistory.AddItem(ActiveLayer, ActiveLayer.Count - 1, NewShape);
                        }
                        this.Invalidate();
                    }
                    break;
                case DrawTools.DrawRectangleSelect:
                    if (this.Grabbed)
                    {
                        // Finishes a rectangle as four straight lines (curve 0), starting at the
                        // first corner and returning to it. Unlike the ellipse, the corners are
                        // not sorted, so the order of the lines follows the direction of the drag.
                        MousePoint = this.EqualPoint(this.StartGrab, MousePoint);
                        this.EndGrab = MousePoint;
                        this.Grabbed = false;
                        
                        if (this.StartGrab.X != this.EndGrab.X && this.StartGrab.Y != this.EndGrab.Y)
                        {
                            IDrawingShape NewShape = this.GetNewShape();

                            NewShape.Add(new DrawingLine(new HCPoint(StartGrab.X, StartGrab.Y), new HCPoint(EndGrab.X, StartGrab.Y), 0));
                            NewShape.Add(new DrawingLine(new HCPoint(EndGrab.X, StartGrab.Y), new HCPoint(EndGrab.X, EndGrab.Y), 0));
                            NewShape.Add(new DrawingLine(new HCPoint(EndGrab.X, EndGrab.Y), new HCPoint(StartGrab.X, EndGrab.Y), 0));
                            NewShape.Add(new DrawingLine(new HCPoint(StartGrab.X, EndGrab.Y), new HCPoint(StartGrab.X, StartGrab.Y), 0));

                            DrawingLayer ActiveLayer = this.GetLayer;
                            ActiveLayer.Add(NewShape);
                            ActiveLayer.Refresh();

                            this.UndoHistory.AddItem(ActiveLayer, ActiveLayer.Count - 1, NewShape);
                        }
                        this.Invalidate();
                    }
                    break;
                case DrawTools.Draw:
                    // Ends a freehand stroke. The shape is closed, the drawing cleaned without a
                    // separate undo step, and the layer refreshed. If the pointer never moved far
                    // enough, OverS is null and nothing is added.
                    if (this.DrawingLine)
                    {
                        this.DrawingLine = false;
                        if (this.OverS != null)
                        {
                            this.OverS.Close();
                            this.Clean(false);
                            this.OverS = null;
                            this.GetLayer.Refresh();
                            this.Invalidate();
                        }
                    }
                    break;
                case DrawTools.DrawLine:
                    // A polyline stays open across clicks. Releasing only refreshes the layer;
                    // OnMouseDown or a double-click finishes the polyline.
                    this.GetLayer.Refresh();
                    break;
                case DrawTools.SelectShape:
                case DrawTools.ScaleShape:
                case DrawTools.StretchShape:
                    // Ends a move, scale or rotate drag. OverS is cleared so the next mouse move
                    // hit-tests again.
                    if (this.Grab != LineGrabs.Nothing)
                    {
                        this.Grab = LineGrabs.Nothing;
                        this.OverS = null;
                        this.Invalidate();
                    }
                    break;
                case DrawTools.Erase2:
                    // Stops erasing. Each line removed during the drag already has its own undo
                    // step.
                    this.Erasing = false;
                    this.GrabIndex = -1;
                    this.GetLayer.Refresh();
                    this.Invalidate();
                    break;
                case DrawTools.LineProperties:
                    if (this.Grab != LineGrabs.Nothing)
                    {
                        this.Grab = LineGrabs.Nothing;
                        this.GetLayer.Refresh();
                        this.Invalidate();
                    }
                    break;
            }
            // Runs on every path except the right-click menu, which returns earlier.
            base.OnMouseUp(e);
        }

        /// <summary>
        /// A new shape is a DrawingLines when the current layer is open. Otherwise, including when
        /// no layer is current yet, it is a DrawingShape.
        /// </summary>
        private IDrawingShape GetNewShape()
        {
            if (this.MyCurrentLayer != null && !this.MyCurrentLayer.IsClosed)
            {
                return new DrawingLines();
            }
            
            return new DrawingShape();
        }

        /// <summary>
        /// While the Add key is held, moves To so the drag covers a square, using the larger of the
        /// two distances for both axes and keeping the direction of each. For example, From (0,0)
        /// and To (30,-10) give X 30 and Y 30, and since the pointer is above the start Y becomes
        /// -30, giving (30,-30). Without the key, To is returned as it is.
        /// </summary>
        private HCPoint EqualPoint(HCPoint From, HCPoint To)
        {
            if (KeyboardInfo.IsAddPressed)
            {
                int X = To.X - From.X;
                int Y = To.Y - From.Y;

                if (Math.Abs(X) > Math.Abs(Y))
                {
                    Y = X;
                    // Y was copied from X, so its sign follows X. It is flipped when it points
                    // away from the side of From that To is on.
                    if (To.Y < From.Y && Y > 0 || To.Y > From.Y && Y < 0)
                    {
                        Y = -Y;
                    }
                }
                else
                {
                    X = Y;
                    if (To.X < From.X && X > 0 || To.X > From.X && X < 0)
                    {
                        X = -X;
                    }
                }
                return new HCPoint(From.X + X, From.Y + Y);
            }
            else
            {
                return To;
            }
        }

        /// <summary>
        /// While the Add key is held, forces the segment to be horizontal, vertical or diagonal. If
        /// one axis is more than twice the other, the smaller one is set to 0; otherwise both get
        /// the same length, as in EqualPoint. For example, from (0,0): (50,10) becomes (50,0) and
        /// (30,20) becomes (30,30).
        /// </summary>
        private HCPoint EqualLine(HCPoint From, HCPoint To)
        {
            if (KeyboardInfo.IsAddPressed)
            {
                int X = To.X - From.X;
                int Y = To.Y - From.Y;

                if (Math.Abs(X) > Math.Abs(Y))
                {
                    if (Math.Abs(X) > Math.Abs(Y) * 2)
                    {
                        Y = 0;
                    }
                    else
                    {
                        Y = X;
                        if (To.Y < From.Y && Y > 0 || To.Y > From.Y && Y < 0)
                        {
                            Y = -Y;
                        }
                    }
                }
                else
                {
                    if (Math.Abs(Y) > Math.Abs(X) * 2)
                    {
                        X = 0;
                    }
                    else
                    {
                        X = Y;
                        if (To.X < From.X && X > 0 || To.X > From.X && X < 0)
                        {
                            X = -X;
                        }
                    }
                }
                return new HCPoint(From.X + X, From.Y + Y);
            }
            else
            {
                return To;
            }
        }

        public override void OnMouseMove(HCMouseEvent e)
        {
            // Rendering is switched off while the handler changes state, and switched back on
            // after it. Errors are logged instead of thrown, so the flag is always restored.
            base.Rendering = false;
            try
            {
                HCPoint MousePoint = this.FromZoom(new HCPoint(e.X, e.Y));
                this.LastPoint = MousePoint;
                // SnapPoint is the snapped copy used for adding or moving points. MousePoint stays unsnapped
                // for hit tests and freehand distance checks, so hovering responds at full
                // precision.
                HCPoint SnapPoint = new HCPoint(MousePoint.X, MousePoint.Y);
                if (this.MyDrawing.DrawingData.SnapToGrid)
                {
                    this.ToSnap(ref SnapPoint);
                }
                switch (this.MyTool)
                {
                    case DrawTools.DrawRectangleSelect:
                    case DrawTools.DrawEllipseSelect:
                        if (this.Grabbed)
                        {
                            SnapPoint = this.EqualPoint(this.StartGrab, SnapPoint);
                            this.EndGrab = SnapPoint;
                            this.Invalidate();
                        }
                        break;
                    case DrawTools.Draw:
                        if (this.DrawingLine)
                        {
                            // Straight-line distance from the last recorded point. A new segment
                            // is added only past a threshold, which keeps strokes from collecting
                            // tiny segments.
                            double Distance = Math.Sqrt((MousePoint.X - this.CurrentPoint.X) * (MousePoint.X - this.CurrentPoint.X) + (MousePoint.Y - this.CurrentPoint.Y) * (MousePoint.Y - this.CurrentPoint.Y));
                            if (this.MyDrawing.DrawingData.SnapToGrid)
                            {
                                // With snapping on, the pointer must travel three quarters of a
                                // grid cell: for a GridSize of 10, 7.5 units. Without snapping the
                                // threshold is 3 units.
                                if (Distance >= this.MyDrawing.DrawingData.GridSize * 0.75)
                                {
                                    // The stroke's shape is created and recorded in the undo
                                    // history on its first segment, and later segments extend it.
                                    if (this.OverS == null)
                                    {
                                        this.OverS = this.GetNewShape();
                                        DrawingLayer ActiveLayer = this.GetLayer;
                                        ActiveLayer.Add(this.OverS);
                                        this.UndoHistory.AddItem(ActiveLayer, ActiveLayer.Count - 1, this.OverS);
                                    }
                                    this.OverS.Add(this.GrabPoint, SnapPoint);
                                    this.CurrentPoint = SnapPoint;
                                    this.GrabPoint = this.CurrentPoint;
                                    this.Invalidate();
                                }
                            }
                            else if (Distance >= 3)
                            {
                                if (this.OverS == null)
                                {
                                    this.OverS = this.GetNewShape();
                                    DrawingLayer ActiveLayer = this.GetLayer;
                                    ActiveLayer.Add(this.OverS);
                                    this.UndoHistory.AddItem(ActiveLayer, ActiveLayer.Count - 1, this.OverS);
                                }
                                this.OverS.Add(this.GrabPoint, SnapPoint);
                                this.CurrentPoint = SnapPoint;
                                this.GrabPoint = this.CurrentPoint;
                                this.Invalidate();
                            }
                        }
                        break;
                    case DrawTools.DrawLine:
                        if (this.DrawingLine)
                        {
                            // Only the rubber-band end follows the pointer. The segment is
                            // committed on the next click.
                            SnapPoint = this.EqualLine(this.GrabPoint, SnapPoint);
                            this.CurrentPoint = SnapPoint;
                            this.Invalidate();
                        }
                        break;
                    case DrawTools.Erase2:
                        // While the erase button is held, the first line hit in the current layer
                        // is removed. A snapshot is recorded before each removal, so every line
                        // erased in one drag is a separate undo step, and at most one line goes
                        // per mouse move.
                        if (this.Erasing)
                        {
                            LineGrabs HitPart = LineGrabs.Nothing;
                            IDrawingShape LayerShape;
                            bool Found = false;
                            this.GrabIndex = -1;
                            for (int i = 0; i < this.GetLayer.Count; i++)
                            {
                                LayerShape = this.GetLayer[i];
                                this.GrabIndex = LayerShape.Contains(MousePoint.X, MousePoint.Y, false, ref HitPart);
                                if (this.GrabIndex != -1)
                                {
                                    Found = true;

                                    //We have to save chagnes!!
                                    DrawingData Snapshot = this.MyDrawing.DrawingData.Duplicate();
                                    DrawingData LiveData = this.MyDrawing.DrawingData;
                                    this.MyDrawing.DrawingData = Snapshot;
                                    this.UndoHistory.ChangeProperty(this.MyDrawing, "DrawingData");
                                    this.MyDrawing.DrawingData = LiveData;

                                    // In an open layer the lines after the erased one become a
                                    // stroke of their own, so a gap is left where it was.
                                    if (!this.GetLayer.IsClosed)
                                    {
                                        IDrawingShape After = LayerShape.Duplicate();
                                        for (int j = 0; j <= this.GrabIndex; j++)
                                            After.Remove(0);
                                        while (LayerShape.Count > this.GrabIndex + 1)
                                            LayerShape.Remove(this.GrabIndex + 1);
                                        if (After.Count > 0)
                                            this.GetLayer.Add(After);
                                    }
                                    LayerShape.Remove(this.GrabIndex);
                                    break;
                                }
                            }
                            if (Found)
                            {
                                this.Invalidate();
                            }
                        }
                        else
                        {
                            // While hovering with the eraser, the line under the pointer is stored
                            // for highlighting and the cursor becomes a hand. The repaint happens
                            // only when the highlighted line changes.
                            LineGrabs HitPart = LineGrabs.Nothing;
                            DrawingLine OldLine = this.OverL;
                            this.OverS = null;
                            IDrawingShape LayerShape;
                            bool Found = false;
                            for (int i = 0; i < this.GetLayer.Count; i++)
                            {
                                LayerShape = this.GetLayer[i];
                                this.GrabIndex = LayerShape.Contains(MousePoint.X, MousePoint.Y, false, ref HitPart);
                                if (this.GrabIndex != -1)
                                {
                                    this.OverS = LayerShape;
                                    this.OverL = LayerShape[this.GrabIndex];
                                    this.Over = LineGrabs.Line;
                                    Found = true;
                                    break;
                                }
                            }
                            if (!Found)
                            {
                                this.OverL = null;
                                this.Over = LineGrabs.Nothing;
                                this.Cursor = HCCursor.Default;
                            }
                            else
                            {
                                this.Cursor = HCCursor.Hand;
                            }
                            if (OldLine != this.OverL)
                            {
                                this.Invalidate();
                            }
                        }
                        break;
                    case DrawTools.SelectShape:
                        // Dragging a shape adds the pointer movement since the last event to its
                        // Move offset, then advances GrabPoint so each step adds only the new
                        // movement. For example, Move (0,0), GrabPoint (10,10) and a pointer at
                        // (15,12) give Move (5,2).
                        if (this.Grab != LineGrabs.Nothing && this.OverS != null)
                        {
                            // Recorded before the change on every move event. Whether these steps
                            // are combined into one is up to UndoHistory.
                            this.UndoHistory.ChangeProperty(this.OverS, "Move");

                            this.OverS.Move = new HCPoint(this.OverS.Move.X + (SnapPoint.X - this.GrabPoint.X), this.OverS.Move.Y + (SnapPoint.Y - this.GrabPoint.Y));
                            this.MyDrawing.DrawingData.Refresh();
                            this.GrabPoint = SnapPoint;
                            this.Invalidate();
                        }
                        else
                        {
                            LineGrabs HitPart = LineGrabs.Nothing;
                            LineGrabs OldOver = this.Over;
                            IDrawingShape OldShape = this.OverS;
                            IDrawingShape LayerShape;
                            bool Found = false;

                            // Hover hit test with ends included. The first shape in the layer's
                            // list order wins, and the part hit becomes Over so a press can grab
                            // it.
                            for (int i = 0; i < this.GetLayer.Count; i++)
                            {
                                LayerShape = this.GetLayer[i];
                                this.GrabIndex = LayerShape.Contains(MousePoint.X, MousePoint.Y, true, ref HitPart);
                                if (this.GrabIndex != -1)
                                {
                                    this.Cursor = HCCursor.Move;
                                    this.Over = HitPart;
                                    Found = true;
                                    this.OverS = LayerShape;
                                    break;
                                }
                            }
                            if (!Found)
                            {
                                this.Cursor = HCCursor.Default;
                                this.OverL = null;
                                this.Over = LineGrabs.Nothing;
                                this.OverS = null;
                            }
                            // Repaints only when the hovered shape or part changed, which avoids a
                            // redraw on every pointer move.
                            if (OldOver != this.Over || OldShape != this.OverS)
                            {
                                this.Invalidate();
                            }
                        }
                        break;
                    case DrawTools.ScaleShape:
                        // Dragging adds the pointer movement to the shape's ScalePoints, with the
                        // same per-event movement as moving. For example, ScalePoints 100×50
                        // dragged by (+4,-2) becomes 104×48.
                        if (this.Grab != LineGrabs.Nothing && this.OverS != null)
                        {
                            this.UndoHistory.ChangeProperty(this.OverS, "ScalePoints");

                            this.OverS.ScalePoints = new HCSize(this.OverS.ScalePoints.Width + (SnapPoint.X - this.GrabPoint.X), this.OverS.ScalePoints.Height + (SnapPoint.Y - this.GrabPoint.Y));
                            this.MyDrawing.DrawingData.Refresh();
                            this.GrabPoint = SnapPoint;
                            this.Invalidate();
                        }
                        else
                        {
                            LineGrabs HitPart = LineGrabs.Nothing;
                            LineGrabs OldOver = this.Over;
                            IDrawingShape OldShape = this.OverS;
                            IDrawingShape LayerShape;
                            bool Found = false;

                            for (int i = 0; i < this.GetLayer.Count; i++)
                            {
                                LayerShape = this.GetLayer[i];
                                this.GrabIndex = LayerShape.Contains(MousePoint.X, MousePoint.Y, true, ref HitPart);
                                if (this.GrabIndex != -1)
                                {
                                    this.Cursor = HCCursor.SizeNWSE;
                                    this.Over = HitPart;
                                    Found = true;
                                    this.OverS = LayerShape;
                                    break;
                                }
                            }
                            if (!Found)
                            {
                                this.Cursor = HCCursor.Default;
                                this.OverL = null;
                                this.Over = LineGrabs.Nothing;
                                this.OverS = null;
                            }
                            if (OldOver != this.Over || OldShape != this.OverS)
                            {
                                this.Invalidate();
                            }
                        }
                        break;
                    case DrawTools.StretchShape:
                        // This tool rotates the grabbed shape about the centre of its bounds.
                        // Rotate grows by the change in angle between the previous and the current
                        // pointer positions, as seen from that centre.
                        if (this.Grab != LineGrabs.Nothing)
                        {
                            if (this.OverS != null)
                            {
                                this.UndoHistory.ChangeProperty(this.OverS, "Rotate");
                                HCRectangleD ShapeBounds = this.OverS.GetBounds();
                                HCPointD Center = new HCPointD(ShapeBounds.Left + ShapeBounds.Width / 2, ShapeBounds.Top + ShapeBounds.Height / 2);
                                double OldAngle = Tools.GetAngle(Center.X, Center.Y, this.GrabPoint.X, this.GrabPoint.Y);
                                double NewAngle = Tools.GetAngle(Center.X, Center.Y, MousePoint.X, MousePoint.Y);
                                // The cursor follows the angle, offset by 90, so its arrows point
                                // along the direction of rotation.
                                this.Cursor = Tools.GetAngleCursor(NewAngle + 90);
                                this.OverS.Rotate += (float)(NewAngle - OldAngle);
                                this.MyDrawing.DrawingData.Refresh();

                                // Uses the unsnapped point, so snapping does not make the rotation
                                // jump.
                                this.GrabPoint = MousePoint;
                                this.Invalidate();
                            }
                        }
                        else
                        {
                            LineGrabs HitPart = LineGrabs.Nothing;
                            LineGrabs OldOver = this.Over;
                            IDrawingShape OldShape = this.OverS;
                            IDrawingShape LayerShape;
                            bool Found = false;

                            for (int i = 0; i < this.GetLayer.Count; i++)
                            {
                                LayerShape = this.GetLayer[i];
                                this.GrabIndex = LayerShape.Contains(MousePoint.X, MousePoint.Y, true, ref HitPart);
                                if (this.GrabIndex != -1)
                                {
                                    // While hovering, the rotation cursor is set from the
                                    // pointer's angle about the shape's centre before any press
                                    // happens.
                                    HCRectangleD ShapeBounds = LayerShape.GetBounds();
                                    HCPointD Center = new HCPointD(ShapeBounds.Left + ShapeBounds.Width / 2, ShapeBounds.Top + ShapeBounds.Height / 2);
                                    double NewAngle = Tools.GetAngle(Center.X, Center.Y, MousePoint.X, MousePoint.Y);
                                    this.Cursor = Tools.GetAngleCursor(NewAngle + 90);
                                    this.Over = HitPart;
                                    Found = true;
                                    this.OverS = LayerShape;
                                    break;
                                }
                            }
                            if (!Found)
                            {
                                this.Cursor = HCCursor.Default;
                                this.OverL = null;
                                this.Over = LineGrabs.Nothing;
                                this.OverS = null;
                            }
                            if (OldOver != this.Over || OldShape != this.OverS)
                            {
                                this.Invalidate();
                            }
                        }
                        break;
                    case DrawTools.LineProperties:
                        // Dragging a line's body bends it. The change in distance from the line
                        // since the last step is rounded and added to Adjust. For example,
                        // LastDist 10 and a new distance of 13.4 add 3 and set LastDist to 13.4,
                        // so the 0.4 is not carried over. A change that rounds to 0 leaves
                        // LastDist as it is, so small movements add up.
                        if (this.Grab == LineGrabs.Line)
                        {
                            if (this.GrabIndex != -1)
                            {
                                double Dist = Tools.GetDistToLine(MousePoint.X, MousePoint.Y, this.OverL.A, this.OverL.B);
                                int Adjust = Tools.RoundDouble(Dist - this.LastDist);

                                if (Adjust != 0)
                                {
                                    this.UndoHistory.ChangeIndexProperty(this.OverS, this.GrabIndex, "Adjust");
                                    this.OverL.Adjust += Adjust;
                                    this.OverL.Refresh();

                                    this.LastDist = Dist;
                                }
                                this.Invalidate();
                            }
                        }
                        else if (this.Grab == LineGrabs.A)
                        {
                            if (this.GrabIndex != -1)
                            {
                                this.UndoHistory.ChangeIndexProperty(this.OverS, this.GrabIndex, "A");

                                int MoveX = SnapPoint.X - this.GrabPoint.X;
                                int MoveY = SnapPoint.Y - this.GrabPoint.Y;

                                this.OverS.SetA(this.GrabIndex, new HCPointD(this.OverL.A.X + MoveX, this.OverL.A.Y + MoveY));
                                this.GrabPoint = SnapPoint;
                                this.Invalidate();
                            }
                        }
                        else if (this.Grab == LineGrabs.B)
                        {
                            if (this.GrabIndex != -1)
                            {
                                this.UndoHistory.ChangeIndexProperty(this.OverS, this.GrabIndex, "B");

                                int MoveX = SnapPoint.X - this.GrabPoint.X;
                                int MoveY = SnapPoint.Y - this.GrabPoint.Y;

                                this.OverS.SetB(this.GrabIndex, new HCPointD(this.OverL.B.X + MoveX, this.OverL.B.Y + MoveY));
                                this.GrabPoint = SnapPoint;
                                this.Invalidate();
                            }
                        }
                        else
                        {
                            // Hover test over lines only, not ends (false flag). It stores the
                            // line, the part and the shape, and repaints when any of the three
                            // changed.
                            LineGrabs HitPart = LineGrabs.Nothing;
                            LineGrabs OldOver = this.Over;
                            DrawingLine OldLine = this.OverL;
                            IDrawingShape OldShape = this.OverS;
                            IDrawingShape LayerShape;
                            bool Found = false;

                            for (int i = 0; i < this.GetLayer.Count; i++)
                            {
                                LayerShape = this.GetLayer[i];
                                this.GrabIndex = LayerShape.Contains(MousePoint.X, MousePoint.Y, false, ref HitPart);
                                if (this.GrabIndex != -1)
                                {
                                    this.Cursor = HCCursor.Hand;
                                    this.OverL = LayerShape[this.GrabIndex];
                                    this.Over = HitPart;
                                    Found = true;
                                    this.OverS = LayerShape;
                                    break;
                                }
                            }
                            if (!Found)
                            {
                                this.Cursor = HCCursor.Default;
                                this.OverL = null;
                                this.Over = LineGrabs.Nothing;
                                this.OverS = null;
                            }

                            if (OldOver != this.Over || OldLine != this.OverL || OldShape != this.OverS)
                            {
                                this.Invalidate();
                            }
                        }
                        break;
                    // The add-point tool only reacts to a line's body. Hitting an end stops the
                    // search without selecting anything, so no point can be added there.
                    case DrawTools.AddPointLine:
                        LineGrabs OldOver2 = this.Over;
                        LineGrabs HitPart2 = LineGrabs.Nothing;
                        DrawingLine OldLine2 = this.OverL;
                        IDrawingShape OldShape2 = this.OverS;
                        IDrawingShape LayerShape2;
                        bool Found2 = false;

                        for (int i = 0; i < this.GetLayer.Count; i++)
                        {
                            LayerShape2 = this.GetLayer[i];
                            this.GrabIndex = LayerShape2.Contains(MousePoint.X, MousePoint.Y, false, ref HitPart2);
                            if (this.GrabIndex != -1)
                            {
                                if (HitPart2 == LineGrabs.Line)
                                {
                                    this.Cursor = HCCursor.Hand;
                                    this.OverL = LayerShape2[this.GrabIndex];
                                    this.Over = HitPart2;
                                    Found2 = true;
                                    this.OverS = LayerShape2;
                                }
                                break;
                            }
                        }
                        if (!Found2)
                        {
                            this.Cursor = HCCursor.Default;
                            this.OverL = null;
                            this.Over = LineGrabs.Nothing;
                            this.OverS = null;
                        }
                        if (OldOver2 != this.Over || OldLine2 != this.OverL || OldShape2 != this.OverS)
                        {
                            this.Invalidate();
                        }
                        break;
                }
                // Sends the pointer position to the rulers. With snapping on, the position is
                // snapped in screen pixels: the cell size in pixels is GridSize × zoom / 100,
                // measured from the page origin. For example, GridSize 10 at zoom 150 gives 15 px,
                // and e.X 433 is 33 past the origin, rounds to 2 cells, and reports 430.
                if (this.OnMove != null)
                {
                    int MoveX = e.X;
                    int MoveY = e.Y;

                    if (this.MyDrawing.DrawingData.SnapToGrid)
                    {
                        int Adjust = (this.MyBorder / 2);
                        MoveX -= Adjust;
                        MoveY -= Adjust;
                        int RealSize = Tools.RoundDouble(this.MyDrawing.DrawingData.GridSize * this.MyZoom * 0.01);
                        MoveX = Adjust + (RealSize * Tools.RoundDouble((double)MoveX / RealSize));
                        MoveY = Adjust + (RealSize * Tools.RoundDouble((double)MoveY / RealSize));
                    }
                    HCPoint ScreenPoint = this.PointToScreen(new HCPoint(MoveX, MoveY));
                    this.OnMove(ScreenPoint.X, ScreenPoint.Y);
                }
            }
            catch (Exception ex)
            {
                // Logs the tool, grab state and shape along with the exception, because the
                // failure can come from any branch.
                Tools.TrackError("DrawShapeViewer " + this.MyTool + " " + this.Grab + " " + this.OverS + " " + ex.ToString());
            }
            base.Rendering = true;
        }

        /// <summary>
        /// Sets a new drawing tied to this view.
        /// </summary>
        /// <param name="NewDrawing">Drawing to edit.</param>
        /// <param name="NewTrace">Tracing image to use.</param>
        public void SetDrawing(Drawing NewDrawing, ISceneHolder NewMovie, HCImage NewTrace)
        {
            this.MyMovie = NewMovie;
            this.MyDrawing = NewDrawing;
            this.MyTrace = NewTrace;
            this.DrawingLine = false;
            this.Erasing = false;
            this.MyCurrentLayer = null;
            this.Grabbed = false;
            this.OverL = null;
            this.OverS = null;
            this.LastDist = 0;
            this.Grab = LineGrabs.Nothing;
            this.Over = LineGrabs.Nothing;
            this.Refresh();
        }

        /// <summary>
        /// Replaces the whole DrawingData as one undoable step. The old data is recorded before the
        /// assignment, and the last layer becomes current, or none if the new data is empty.
        /// </summary>
        public void OpenData(DrawingData NewData)
        {
            this.UndoHistory.ChangeProperty(this.MyDrawing, "DrawingData");
            this.MyDrawing.DrawingData = NewData;
            if (this.MyDrawing.DrawingData.Count == 0)
            {
                this.MyCurrentLayer = null;
            }
            else
            {
                this.MyCurrentLayer = this.MyDrawing.DrawingData[this.MyDrawing.DrawingData.Count - 1];
                this.ChooseLayer(this.MyCurrentLayer);
            }
            this.Invalidate();
        }

        /// <summary>
        /// Converts control pixels to drawing units: subtract the half-border origin, then divide
        /// by the zoom fraction, truncating toward zero. For example, with zoom 200, (600,500)
        /// becomes (100,50); with zoom 50, (450,400) becomes (100,0).
        /// </summary>
        private HCPoint FromZoom(HCPoint ControlPoint)
        {
            int Middle = this.MyBorder / 2;
            double TempZoom = (this.Zoom / 100.0);
            return new HCPoint((int)((ControlPoint.X - Middle) / TempZoom), (int)((ControlPoint.Y - Middle) / TempZoom));
        }

        /// <summary>
        /// Finishes a polyline by closing its shape. Otherwise it cancels any rubber band and makes
        /// current the layer that FindNewLayer returns for the last pointer position, given the
        /// current layer. Returns true in every case.
        /// </summary>
        public override bool OnDoubleClick()
        {
            if (this.DrawingLine && this.OverS != null)
            {
                if (this.OverS != null)
                {
                    this.OverS.Close();
                }
                this.DrawingLine = false;
                this.OverS = null;
                this.GetLayer.Refresh();
                this.Invalidate();
            }
            else
            {
                // A polyline with only an anchor and no committed segment is dropped without
                // closing anything.
                if (this.DrawingLine)
                {
                    this.DrawingLine = false;
                    this.OverS = null;
                    this.GetLayer.Refresh();
                    this.Invalidate();
                }

                //Find layer and make it current?
                DrawingLayer FoundLayer = this.MyDrawing.DrawingData.FindNewLayer(this.LastPoint.X, this.LastPoint.Y, this.CurrentLayer);
                if (FoundLayer != null && this.CurrentLayer != FoundLayer)
                {
                    this.CurrentLayer = FoundLayer;
                    if (this.OnSelectLayer != null)
                    {
                        this.OnSelectLayer(this.CurrentLayer);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Create a new closed shape layer and return it.
        /// </summary>
        /// <returns></returns>
        public DrawingLayer AddShapeLayer()
        {
            DrawingLayer NewLayer = new DrawingLayer();
            NewLayer.IsClosed = true;
            NewLayer.Name = this.MyDrawing.DrawingData.FindName(true);
            this.MyDrawing.DrawingData.Add(NewLayer);
            NewLayer.Refresh();

            this.UndoHistory.AddItem(this.MyDrawing.DrawingData, this.MyDrawing.DrawingData.Count - 1, NewLayer);
            return NewLayer;
        }

        /// <summary>
        /// Create a new line shape and return it.
        /// </summary>
        /// <returns></returns>
        public DrawingLayer AddLinesLayer()
        {
            DrawingLayer NewLayer = new DrawingLayer();
            NewLayer.IsClosed = false;
            NewLayer.Name = this.MyDrawing.DrawingData.FindName(false);
            NewLayer.BorderType = BorderTypes.Solid;

            this.MyDrawing.DrawingData.Add(NewLayer);
            NewLayer.Refresh();

            this.UndoHistory.AddItem(this.MyDrawing.DrawingData, this.MyDrawing.DrawingData.Count - 1, NewLayer);
            return NewLayer;
        }

        /// <summary>
        /// Refresh all sizing and locations of items on this view.
        /// </summary>
        public override void Refresh()
        {
            if (this.MyMovie != null)
            {
                this.Size = new HCSize(this.MyMovie.Width * this.Zoom / 100 + this.MyBorder, this.MyMovie.Height * this.Zoom / 100 + this.MyBorder);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Rounds each coordinate to the nearest multiple of GridSize. For example, with size 10,
        /// 14 becomes 10 and 16 becomes 20.
        /// </summary>
        private void ToSnap(ref int NewX, ref int NewY)
        {
            int Size = this.MyDrawing.DrawingData.GridSize;
            NewX = Size * Tools.RoundDouble((double)NewX / Size);
            NewY = Size * Tools.RoundDouble((double)NewY / Size);
        }

        private void ToSnap(ref HCPoint NewP)
        {
            int X = NewP.X;
            int Y = NewP.Y;
            this.ToSnap(ref X, ref Y);
            NewP = new HCPoint(X, Y);
        }

        public override void OnRender(HCEvent e)
        {
            // Paint order matters: workspace, white page, tracing image, grid, page shadow, all
            // layers, then the overlays for the current layer and the in-progress previews. Each
            // later step draws on top of the earlier ones.
            e.Graphics.FillRectangle(ArtColors.AppWorkspaceBrush, new HCRectangle(0, 0, this.Width, this.Height));
            int Middle = this.MyBorder / 2;
            HCRectangle PageBounds = new HCRectangle(Middle, Middle, this.Width - this.MyBorder, this.Height - this.MyBorder);
            e.Graphics.FillRectangle(HCBrush.White, PageBounds);

            //Paint tracing layer...
            if (this.MyTrace != null && this.ShowTracing)
            {
                // The tracing image is stretched over the whole page and drawn with the factor
                // 0.25.
                Art.DrawImageDisabled(e.Graphics, this.MyTrace, PageBounds, 0.25f);
            }
            
            // Paint background grid, the size of one frame.
            double ScaleZ = this.Zoom / 100.0;

            if (this.MyDrawing.DrawingData.ShowGrid)
            {
                // Grid spacing is at least 10 drawing units, so very small grid sizes still leave
                // the lines apart. Every tenth line, counted from 0, uses a colour 80 darker. For
                // example, with a grid of 10 the lines at 0, 100 and 200 are dark.
                int Grid = Math.Max(10, this.MyDrawing.DrawingData.GridSize);
                HCPen GridPen = new HCPen(this.MyDrawing.DrawingData.GridColor);
                HCPen DarkGridPen = new HCPen(Art.Adjust(this.MyDrawing.DrawingData.GridColor, -80));
                for (int i = 0; i <= this.MyMovie.Width; i += Grid)
                {
                    if ((i / Grid) % 10 == 0)
                    {
                        e.Graphics.DrawLine(DarkGridPen, Middle + (int)(i * ScaleZ), Middle, Middle + (int)(i * ScaleZ), PageBounds.Bottom);
                    }
                    else
                    {
                        e.Graphics.DrawLine(GridPen, Middle + (int)(i * ScaleZ), Middle, Middle + (int)(i * ScaleZ), PageBounds.Bottom);
                    }
                }
                for (int i = 0; i <= this.MyMovie.Height; i += Grid)
                {
                    if ((i / Grid) % 10 == 0)
                    {
                        e.Graphics.DrawLine(DarkGridPen, Middle, Middle + (int)(i * ScaleZ), PageBounds.Right, Middle + (int)(i * ScaleZ));
                    }
                    else
                    {
                        e.Graphics.DrawLine(GridPen, Middle, Middle + (int)(i * ScaleZ), PageBounds.Right, Middle + (int)(i * ScaleZ));
                    }
                }

                GridPen.Dispose();
                DarkGridPen.Dispose();
            }

            HCPath Shadow = new HCPath();
            // A 2-pixel shadow along the bottom and right edges of the page.
            Shadow.AddRectangle(new HCRectangle(PageBounds.Left + 2, PageBounds.Bottom, PageBounds.Width - 2, 2));
            Shadow.AddRectangle(new HCRectangle(PageBounds.Right, PageBounds.Top + 2, 2, PageBounds.Height));
            e.Graphics.FillPath(ArtColors.ShadowBrush, Shadow);

            HCPen HighlightPen = null;
            DrawingLine ShapeLine;
            IDrawingShape LayerShape;
            DrawingLayer DrawLayer;
            HCPen BorderPen;
            HCPointD PointA;
            HCPointD PointB;
            HCPath LayerPath = null;
            // Layers are painted in list order, so a later layer covers an earlier one. This is
            // why the "move to front" menu action puts a layer at the end of the list. Each
            // layer's shapes go into a single path, which is filled and outlined once.
            for (int t = 0; t < this.MyDrawing.DrawingData.Count; t++)
            {
                DrawLayer = this.MyDrawing.DrawingData[t];
                LayerPath = new HCPath();
                for (int i = 0; i < DrawLayer.Count; i++)
                {
                    LayerShape = DrawLayer[i];
                    // The shape being drawn is left out here and drawn only in the highlight pass.
                    // This keeps a half-built shape from being filled or joined into its layer's
                    // path.
                    if (!this.DrawingLine || LayerShape != this.OverS)
                    {
                        if (!DrawLayer.IsClosed)
                        {
                            // In open layers, each shape after the first starts a new figure, so
                            // separate strokes are not joined by a connecting line.
                            if (i > 0)
                            {
                                LayerPath.StartFigure();
                            }
                        }
                        for (int j = 0; j < LayerShape.Count; j++)
                        {
                            ShapeLine = LayerShape[j];
                            // Adjust 0 means a straight line; any other value is drawn as an arc
                            // using the line's arc bounds and angles. An arc whose bounds have no
                            // width and no height is skipped.
                            if (ShapeLine.Adjust == 0)
                            {
                                PointA = new HCPointD(Middle + (float)(ScaleZ * ShapeLine.A.X), Middle + (float)(ScaleZ * ShapeLine.A.Y));
                                PointB = new HCPointD(Middle + (float)(ScaleZ * ShapeLine.B.X), Middle + (float)(ScaleZ * ShapeLine.B.Y));
                                LayerPath.AddLine(PointA.X, PointA.Y, PointB.X, PointB.Y);
                            }
                            else
                            {
                                HCRectangleD ArcBounds = ShapeLine.GetArcBounds();
                                if (ArcBounds.Width > 0 || ArcBounds.Height > 0)
                                {
                                    HCRectangleD ScaledArc = new HCRectangleD(Middle + (float)(ScaleZ * ArcBounds.X), Middle + (float)(ScaleZ * ArcBounds.Y), (float)((ScaleZ) * ArcBounds.Width), (float)((ScaleZ) * ArcBounds.Height));
                                    LayerPath.AddArc(ScaledArc, ShapeLine.GetStartAngle(), ShapeLine.GetSweepAngle());
                                }
                            }
                        }
                        // In closed layers every shape is closed as its own figure, so the fill
                        // covers each shape separately.
                        if (DrawLayer.IsClosed)
                        {
                            LayerPath.CloseFigure();
                        }
                    }
                }
                // Only closed layers are filled. A radial or linear gradient is sized to the
                // bounds of the layer's whole path, plus one pixel, so all shapes share one
                // gradient.
                if (DrawLayer.IsClosed && DrawLayer.FillType != FillTypes.None)
                {
                    HCBrush FillBrush = null;
                    if (DrawLayer.FillType == FillTypes.SingleColor)
                    {
                        FillBrush = new HCBrush(DrawLayer.Color);
                    }
                    else if (DrawLayer.FillType == FillTypes.RadialGradient)
                    {
                        HCRectangleD PathBounds = LayerPath.GetBounds();
                        FillBrush = Art.CreateRadialGradient(new HCRectangle((int)PathBounds.Left, (int)PathBounds.Top, (int)PathBounds.Width + 1, (int)PathBounds.Height + 1), DrawLayer.Color, DrawLayer.GradientColor, DrawLayer.GradientCenterX.Value, DrawLayer.GradientCenterY.Value);
                    }
                    else
                    {
                        HCRectangleD PathBounds = LayerPath.GetBounds();
                        // For the linear gradient, the stored angle is offset by 90 before it is
                        // passed to the brush.
                        FillBrush = new HCBrush(new HCRectangle((int)PathBounds.Left, (int)PathBounds.Top, (int)PathBounds.Width + 1, (int)PathBounds.Height + 1), DrawLayer.Color, DrawLayer.GradientColor, 90 + (float)(double)DrawLayer.GradientAngle);
                    }

                    if (FillBrush != null)
                    {
                        e.Graphics.FillPath(FillBrush, LayerPath);
                        FillBrush.Dispose();
                    }
                }

                if (DrawLayer.BorderType != BorderTypes.None && DrawLayer.BorderWidth > 0)
                {
                    // Border width scales with zoom. For example, a width of 3 at zoom 200 draws a
                    // 6-pixel pen.
                    BorderPen = new HCPen(DrawLayer.BorderColor, (float)(this.Zoom * 0.01f * DrawLayer.BorderWidth));
                    BorderPen.LineJoin = LineJoin.Round;
                    BorderPen.MiterLimit = 1;
                    BorderPen.DashStyle = DrawLayer.BorderType;
                    e.Graphics.DrawPath(BorderPen, LayerPath);
                    BorderPen.Dispose();
                }
            }

            // Overlay for the current layer only. It draws highlights and the small end handles,
            // so the user sees which layer is being edited.
            if (this.CurrentLayer != null)
            {
                DrawLayer = this.CurrentLayer;
                for (int i = 0; i < DrawLayer.Count; i++)
                {
                    LayerShape = DrawLayer[i];
                    for (int j = 0; j < LayerShape.Count; j++)
                    {
                        ShapeLine = LayerShape[j];
                        HighlightPen = null;
                        PointA = new HCPointD(Middle + ScaleZ * ShapeLine.A.X, Middle + ScaleZ * ShapeLine.A.Y);
                        PointB = new HCPointD(Middle + ScaleZ * ShapeLine.B.X, Middle + ScaleZ * ShapeLine.B.Y);

                        // The whole hovered or grabbed shape is highlighted under the select and
                        // rotate tools and while it is being drawn. Under the other tools only the
                        // hovered line, or a dot on its hovered end, is highlighted.
                        if ((this.MyTool == DrawTools.SelectShape || this.MyTool == DrawTools.StretchShape) && LayerShape == this.OverS)
                        {
                            HighlightPen = this.SelectPen;
                        }
                        else if (this.DrawingLine && LayerShape == this.OverS)
                        {
                            HighlightPen = this.SelectPen;
                        }
                        else
                        {
                            if (ShapeLine == this.OverL)
                            {
                                if (this.Over == LineGrabs.Line)
                                {
                                    HighlightPen = this.SelectPen;
                                }
                                else if (this.Over == LineGrabs.A)
                                {
                                    e.Graphics.FillEllipseD(ArtColors.HighlightBrush, new HCRectangleD(PointA.X - 4, PointA.Y - 4, 8, 8));
                                }
                                else if (this.Over == LineGrabs.B)
                                {
                                    e.Graphics.FillEllipseD(ArtColors.HighlightBrush, new HCRectangleD(PointB.X - 4, PointB.Y - 4, 8, 8));
                                }
                            }
                        }

                        // A handle dot is drawn at the start of every line. Only open layers also
                        // get one at the end of each shape's last line. The shape being drawn has
                        // no handles.
                        if (!this.DrawingLine || this.OverS != LayerShape)
                        {
                            e.Graphics.FillEllipseD(HCBrush.Black, new HCRectangleD(PointA.X - 2, PointA.Y - 2, 4, 4));
                            e.Graphics.FillEllipseD(HCBrush.White, new HCRectangleD(PointA.X - 1, PointA.Y - 1, 2, 2));
                
                            if (j == LayerShape.Count - 1 && !DrawLayer.IsClosed)
                            {
                                e.Graphics.FillEllipseD(HCBrush.Black, new HCRectangleD(PointB.X - 2, PointB.Y - 2, 4, 4));
                                e.Graphics.FillEllipseD(HCBrush.White, new HCRectangleD(PointB.X - 1, PointB.Y - 1, 2, 2));
                            }
                        }
                        if (HighlightPen != null)
                        {
                            if (ShapeLine.Adjust == 0)
                            {
                                e.Graphics.DrawLineD(HighlightPen, PointA, PointB);
                            }
                            else
                            {
                                HCRectangleD ArcBounds = ShapeLine.GetArcBounds();
                                if (ArcBounds.Width > 0 || ArcBounds.Height > 0)
                                {
                                    HCRectangle ScaledArc = new HCRectangle(Middle + (int)(ScaleZ * ArcBounds.X), Middle + (int)(ScaleZ * ArcBounds.Y), (int)((ScaleZ) * ArcBounds.Width), (int)((ScaleZ) * ArcBounds.Height));
                                    e.Graphics.DrawArc(HighlightPen, ScaledArc, ShapeLine.GetStartAngle(), ShapeLine.GetSweepAngle());
                                }
                            }
                        }
                    }
                }
            }
            // The dashed rubber-band segment from the last committed point to the pointer.
            if (this.DrawingLine)
            {
                PointA = new HCPointD(Middle + ScaleZ * this.GrabPoint.X, Middle + ScaleZ * this.GrabPoint.Y);
                PointB = new HCPointD(Middle + ScaleZ * this.CurrentPoint.X, Middle + ScaleZ * this.CurrentPoint.Y);
                e.Graphics.DrawLineD(this.DrawPen, PointA, PointB);
            }

            // Preview of the rectangle or ellipse being dragged. The ellipse preview uses the
            // unsorted corners, so its width or height can be negative while dragging up or left.
            if (this.Grabbed)
            {
                PointA = new HCPointD(Middle + ScaleZ * this.StartGrab.X, Middle + ScaleZ * this.StartGrab.Y);
                PointB = new HCPointD(Middle + ScaleZ * this.EndGrab.X, Middle + ScaleZ * this.EndGrab.Y);
                switch (this.MyTool)
                {
                    case DrawTools.DrawRectangleSelect:
                        e.Graphics.DrawLineD(this.DrawPen, PointA.X, PointA.Y, PointB.X, PointA.Y);
                        e.Graphics.DrawLineD(this.DrawPen, PointA.X, PointA.Y, PointA.X, PointB.Y);
                        e.Graphics.DrawLineD(this.DrawPen, PointB.X, PointA.Y, PointB.X, PointB.Y);
                        e.Graphics.DrawLineD(this.DrawPen, PointA.X, PointB.Y, PointB.X, PointB.Y);
                        break;
                    case DrawTools.DrawEllipseSelect:
                        e.Graphics.DrawEllipse(this.DrawPen, PointA.X, PointA.Y, PointB.X - PointA.X, PointB.Y - PointA.Y);
                        break;
                }
            }
        }

        /// <summary>
        /// Remembers the shape and the current layer, then shows the menu at the click position.
        /// The reorder items act on the layer, not the shape: backward items are hidden at index 0,
        /// and forward items are hidden at the last index. If the layer is not found in the list,
        /// Index stays 0.
        /// </summary>
        private void ShowMenu(IDrawingShape Shape, HCPoint MenuPoint)
        {
            this.MyMenuShape = Shape;
            DrawingLayer ActiveLayer = this.GetLayer;
            this.MyMenuLayer = ActiveLayer;
            int Index = 0;
            for (int i = 0; i < this.MyDrawing.DrawingData.Count; i++)
            {
                if (this.MyDrawing.DrawingData[i] == ActiveLayer)
                {
                    Index = i;
                    break;
                }
            }
            
            this.MyMenu[2].Visible = Index > 0;
            this.MyMenu[3].Visible = Index > 0;
            this.MyMenu[0].Visible = Index < this.MyDrawing.DrawingData.Count - 1;
            this.MyMenu[1].Visible = Index < this.MyDrawing.DrawingData.Count - 1;
            this.Controls.HostForm.ShowPopup(this.MyMenu, this, MenuPoint);
        }

        /// <summary>
        /// Gets or sets the current undo history in this view.
        /// </summary>
        public UndoHistory UndoHistory
        {
            get { return this.MyUndoHistory; }
            set { this.MyUndoHistory = value; }
        }

        /// <summary>
        /// Looks up the menu layer's current position again, because the list may have changed
        /// since the menu opened. Each reorder records the move before doing it as a remove and an
        /// insert, then raises OnRefreshLayers.
        /// </summary>
        private void OnMenuPress(object Sender, string NewId)
        {
            int Index = 0;
            for (int i = 0; i < this.MyDrawing.DrawingData.Count; i++)
            {
                if (this.MyDrawing.DrawingData[i] == this.MyMenuLayer)
                {
                    Index = i;
                    break;
                }
            }
            switch (NewId)
            {
                case "MoveBackward":
                    if (Index > 0)
                    {
                        this.UndoHistory.MoveItem(this.MyDrawing.DrawingData, Index, Index - 1, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Remove(Index);
                        this.MyDrawing.DrawingData.Add(Index - 1, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Refresh();
                        if (this.OnRefreshLayers != null)
                        {
                            this.OnRefreshLayers(this.MyMenuLayer);
                        }
                    }
                    break;
                case "MoveForward":
                    if (Index < this.MyDrawing.DrawingData.Count - 1)
                    {
                        this.UndoHistory.MoveItem(this.MyDrawing.DrawingData, Index, Index + 1, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Remove(Index);
                        this.MyDrawing.DrawingData.Add(Index + 1, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Refresh();
                        if (this.OnRefreshLayers != null)
                        {
                            this.OnRefreshLayers(this.MyMenuLayer);
                        }
                    }
                    break;
                case "MoveToBack":
                    if (Index > 0)
                    {
                        this.UndoHistory.MoveItem(this.MyDrawing.DrawingData, Index, 0, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Remove(Index);
                        this.MyDrawing.DrawingData.Add(0, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Refresh();
                        if (this.OnRefreshLayers != null)
                        {
                            this.OnRefreshLayers(this.MyMenuLayer);
                        }
                    }
                    break;
                case "MoveToFront":
                    if (Index < this.MyDrawing.DrawingData.Count - 1)
                    {
                        // After the Remove, Count is one less, so adding at Count puts the layer
                        // last. For example, with 4 layers at index 1, removing leaves 3 and
                        // inserting at 3 places it at index 3, which matches the recorded target
                        // Count - 1.
                        this.UndoHistory.MoveItem(this.MyDrawing.DrawingData, Index, this.MyDrawing.DrawingData.Count - 1, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Remove(Index);
                        this.MyDrawing.DrawingData.Add(this.MyDrawing.DrawingData.Count, this.MyMenuLayer);
                        this.MyDrawing.DrawingData.Refresh();
                        if (this.OnRefreshLayers != null)
                        {
                            this.OnRefreshLayers(this.MyMenuLayer);
                        }
                    }
                    break;
                case "Optimize":
                    // Asks for a quality level and simplifies only the shape the menu was opened
                    // on.
                    ImportQualityForm QualityForm = ImportQualityForm.Create(this.MyMovie);
                    if (QualityForm.ShowDialog(this.FindForm()) == DialogResult.OK)
                    {
                        this.Optimize(this.MyMenuShape, QualityForm.NewQuality);
                        this.MyDrawing.DrawingData.Refresh();
                        this.Invalidate();
                    }
                    break;
                case "FlipVertical":
                    this.UndoHistory.ChangeProperty(this.MyMenuShape, "FlipV");

                    this.MyMenuShape.FlipV = !this.MyMenuShape.FlipV;
                    this.MyDrawing.DrawingData.Refresh();
                    this.Invalidate();
                    break;
                case "FlipHorizontal":
                    this.UndoHistory.ChangeProperty(this.MyMenuShape, "FlipH");

                    this.MyMenuShape.FlipH = !this.MyMenuShape.FlipH;
                    this.MyDrawing.DrawingData.Refresh();
                    this.Invalidate();
                    break;
                case "Duplicate":
                    IDrawingShape NewShape = this.MyMenuShape.Duplicate();
                    // The copy's Move is set to (10,10), replacing the value copied from the
                    // original, and the copy is added at the end of the menu layer.
                    NewShape.Move = new HCPoint(10, 10);
                    this.MyMenuLayer.Add(NewShape);
                    this.UndoHistory.AddItem(this.MyMenuLayer, this.MyMenuLayer.Count - 1, NewShape);

                    this.MyDrawing.DrawingData.Refresh();
                    this.Invalidate();
                    break;
                case "Delete":
                    // Finds the shape by reference. If it is no longer in the layer, nothing is
                    // removed. The removal is recorded with its index before it happens so it can
                    // be undone.
                    int ShapeIndex = -1;
                    for (int i = 0; i < this.MyMenuLayer.Count; i++)
                    {
                        if (this.MyMenuLayer[i] == this.MyMenuShape)
                        {
                            ShapeIndex = i;
                            break;
                        }
                    }
                    if (ShapeIndex > -1)
                    {
                        this.UndoHistory.RemoveItem(this.MyMenuLayer, ShapeIndex, this.MyMenuShape);
                        this.MyMenuLayer.Remove(ShapeIndex);

                        this.MyDrawing.DrawingData.Refresh();
                        this.Invalidate();
                    }
                    break;
                case "RotateClockwise":
                    this.UndoHistory.ChangeProperty(this.MyMenuShape, "Rotate");
                    
                    // Adds 90 to Rotate, using the same property the rotate drag changes. The
                    // anticlockwise item subtracts 90.
                    this.MyMenuShape.Rotate += 90;
                    this.MyDrawing.DrawingData.Refresh();
                    this.Invalidate();
                    break;
                case "RotateAnticlockwise":
                    this.UndoHistory.ChangeProperty(this.MyMenuShape, "Rotate");
                    this.MyMenuShape.Rotate -= 90;
                    this.MyDrawing.DrawingData.Refresh();
                    this.Invalidate();
                    break;
            }
        }
    }
}
