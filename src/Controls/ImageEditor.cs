/*
 * Shows one scene bitmap, scaled by a zoom percentage over a grid, and turns mouse gestures into
 * edits of that bitmap. A press records where the gesture starts and, for stroke tools, opens a
 * point list. Moves extend that list or paint straight onto a working copy. A release, right
 * click, double click or loss of focus commits the gesture through a routine that builds a
 * replacement bitmap. Every edit and filter hands the new and old bitmaps to AddHistory before
 * assigning MyImage.Bitmap, and that history is what Undo and Redo walk. Control points become
 * bitmap pixels by dividing by Zoom / 100, and SetMovie must run before rendering because it
 * supplies the image and the grid settings.
 */
using System;
using System.Collections.Generic;
using DalraNia.Forms;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Utilities;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace DalraNia.Controls {
  internal class ImageEditor : HCControl {
    public ImageEditor() {
      // Made selectable; OnMouseDown asks for focus, and losing it commits any open polyline or
      // line-shaped cut.
      base.IsSolid = true;
      base.Selectable = true;
      base.Cursor = HCCursor.Cross;
    }

    /// <summary>
    /// Raised on every mouse move with the pointer position in screen coordinates, and with (-1,
    /// -1) when the pointer leaves the control, so listeners can tell off-canvas from a real
    /// position.
    /// </summary>
    public event VIntInt OnMove;

    /// <summary>
    /// Carries the screen position of the control's top-left corner followed by the zoom
    /// percentage; raised only from UpdateRulers.
    /// </summary>
    public event VIntIntInt OnMoveScroll;

    /// <summary>
    /// Binds the editor to a scene holder and one bitmap item, and restarts the history with that
    /// item's bitmap as entry 0. Zoom is assigned before MyImage changes, so the setter's
    /// write-back goes to the item held until now (none on the first call). ClearHistory spares the
    /// bitmap that item is still showing.
    /// </summary>
    public void SetMovie(ISceneHolder NewMovie, BitmapItem NewImage) {
      MyMovie = NewMovie;
      this.Zoom = NewImage.Zoom;

      this.ClearHistory();

      MyImage = NewImage;
      MyHistoryImages.Add(NewImage.Bitmap);
      // The null type at entry 0 never equals a tool's type string, so the first edit always
      // pushes a new entry instead of replacing the starting bitmap.
      MyHistoryTypes.Add(null);

      // Refresh sizes the control to the new bitmap at the new zoom before the repaint is
      // requested.
      this.Refresh();
      this.Invalidate();

      // The snapshot taken for the previous bitmap is released. If Paint is the current tool, a
      // new snapshot is taken of this bitmap, leaving MyImage.Bitmap as a working copy.
      if (MyPaintImage != null) MyPaintImage.Dispose();
      if (MyToolProperties.CurrentTool == ImageTools.Paint) this.SavePaintImage();

      // From here on, switching tools keeps the paint snapshot in step with whether Paint is
      // selected.
      GlobalChange.OnValueChanged += new VObjectString(this.GlobalChange_OnValueChanged);
    }

    /// <summary>
    /// Reacts only when the changed object is this editor's tool settings and the changed name is
    /// "CurrentTool". Leaving Paint drops the snapshot (it stays in the undo history); entering Paint with no snapshot present
    /// takes one.
    /// </summary>
    private void GlobalChange_OnValueChanged(object Value1, string Value2) {
      if (Value1 == (object)MyToolProperties && Value2 == "CurrentTool") {
        if (MyPaintImage != null && MyToolProperties.CurrentTool != ImageTools.Paint) {
          MyPaintImage = null;
        } else if (MyPaintImage == null && MyToolProperties.CurrentTool == ImageTools.Paint) {
          this.SavePaintImage();
        }
      }
    }

    /// <summary>
    /// Undo stack of whole bitmaps. Entry 0 is the bitmap passed to SetMovie and MyHistoryPos marks
    /// the entry currently shown. Entries after it are redo steps until the next AddHistory trims
    /// them.
    /// </summary>
    private List<HCImage/*!*/>/*!*/ MyHistoryImages = new List<HCImage>();
    /// <summary>
    /// Parallel to MyHistoryImages and kept the same length. It holds the operation name of each
    /// entry, which AddHistory compares to decide whether to replace or push.
    /// </summary>
    private List<string/*!*/>/*!*/ MyHistoryTypes = new List<string>();
    private int MyHistoryPos;
    private BitmapItem MyImage;
    private int MyZoom = 100;
    /// <summary>
    /// True while a gesture is open. For Draw, and for Line-shaped crops and cutouts, it stays true
    /// across several clicks until a right click, double click or focus loss commits it.
    /// </summary>
    private bool Grabbed;
    /// <summary>
    /// Both grab points are in control (zoomed) coordinates; routines divide them by Zoom / 100 to
    /// reach bitmap pixels. While painting, StartGrab is moved to EndGrab after every segment.
    /// </summary>
    private HCPoint StartGrab = new HCPoint();
    private HCPoint EndGrab = new HCPoint();
    /// <summary>
    /// Set when a paint stroke begins; DrawPaintBrush measures the taper from it.
    /// </summary>
    private DateTime StartPaint = new DateTime();
    /// <summary>
    /// Vertices of the current stroke or freehand outline, in control coordinates.
    /// </summary>
    private List<HCPoint>/*!*/ MyDrawPoints = new List<HCPoint>();
    private ImageToolProperties MyToolProperties = new ImageToolProperties();
    private ISceneHolder MyMovie;
    /// <summary>
    /// Counts steps along all segments of one paint stroke, so dab spacing carries on across mouse
    /// moves; reset after the first dab of each stroke.
    /// </summary>
    private int DensityIndex;
    /// <summary>
    /// The bitmap as it stood before the current paint stroke. While Paint is active,
    /// MyImage.Bitmap is a copy that strokes are painted onto directly. On release the copy and
    /// this snapshot are handed to AddHistory as new and old.
    /// </summary>
    private HCImage MyPaintImage;

    public ImageToolProperties ToolProperties {
      get { return MyToolProperties; }
      set { MyToolProperties = value; }
    }

    public BitmapItem/*!*/ Image {
      get { return MyImage; }
    }

    /// <summary>
    /// Lets the host re-align its rulers on demand by raising OnMoveScroll.
    /// </summary>
    public void UpdateRulers() {
      this.DrawShapeViewer_LocationChanged(null);
    }

    /// <summary>
    /// Maps the control's origin to screen coordinates and reports it with the zoom; the argument
    /// is not used.
    /// </summary>
    private void DrawShapeViewer_LocationChanged(object Value) {
      if (this.OnMoveScroll != null) {
        HCPoint P = new HCPoint(0, 0);
        P = this.PointToScreen(P);
        this.OnMoveScroll(P.X, P.Y, this.Zoom);
      }
    }

    /// <summary>
    /// Converts the click to a bitmap pixel by dividing by the zoom factor and rounding. For
    /// example, zoom 250 and a click at (51, 26) give 20.4 and 10.4, so pixel (20, 10). Clicks
    /// beyond the bitmap do nothing and add no history entry.
    /// </summary>
    private void FloodFill(HCPoint P) {
      float Multiplier = Zoom / 100f;
      HCPoint NewP = new HCPoint((int)Tools.RoundDouble(P.X / Multiplier), (int)Tools.RoundDouble(P.Y / Multiplier));

      if (NewP.X >= 0 && NewP.Y >= 0 && NewP.X < MyImage.Bitmap.Width && NewP.Y < MyImage.Bitmap.Height) {
        HCImage A = ImageEffects.FloodFill(MyImage.Bitmap, NewP.X, NewP.Y, MyToolProperties.Color, (int)MyToolProperties.Tolerance);
        this.AddHistory(A, MyImage.Bitmap, "FloodFill");
        MyImage.Bitmap = A;
        this.Invalidate();
      }
    }

    /// <summary>
    /// Reads the pixel under the release point, mapped the same way as in FloodFill. The left
    /// button sets the fill colour and any other button sets the border colour. The colour's text
    /// form goes to the clipboard and is shown as a tip on the hosting form. Any exception is
    /// swallowed, so a failed pick changes nothing.
    /// </summary>
    private void Dropper(HCPoint P, MouseButtons Button) {
      try {
        float Multiplier = Zoom / 100f;
        HCPoint NewP = new HCPoint((int)Tools.RoundDouble(P.X / Multiplier), (int)Tools.RoundDouble(P.Y / Multiplier));
        HCColor C = MyImage.Bitmap.GetColor(NewP);

        if (Button == MouseButtons.Left) ToolProperties.Color = C;
        else ToolProperties.BorderColor = C;

        string Str = Tools.FromColor(C);
        HCClipboard.SetText(Str);

        HCForm Form = this.FindForm();
        if (Form != null) Form.ShowTip(new LangText(Str));
      } catch {
      }
    }

    /// <summary>
    /// Replaces the bitmap with the region under Box, given in control coordinates. Rectangular
    /// crops divide the box by the zoom factor, e.g. zoom 200 and box (40, 20, 100, 60) give (20,
    /// 10, 50, 30). Free and Line crops instead take the box from the bounds of the outline through
    /// MyDrawPoints, truncated rather than rounded. Rendering is switched off while the bitmap and
    /// the control size change.
    /// </summary>
    private void Crop(HCRectangle Box) {
      if ((Box.Width == 0 || Box.Height == 0) && ToolProperties.Shape != ImageCuts.Free && ToolProperties.Shape != ImageCuts.Line) return;
      try {
        this.Rendering = false;

        float Multiplier = Zoom / 100f;
        HCRectangle NewBox = new HCRectangle((int)Tools.RoundDouble(Box.X / Multiplier), (int)Tools.RoundDouble(Box.Y / Multiplier), (int)Tools.RoundDouble(Box.Width / Multiplier), (int)Tools.RoundDouble(Box.Height / Multiplier));

        if (ToolProperties.Shape == ImageCuts.Free || ToolProperties.Shape == ImageCuts.Line) {
          if (MyDrawPoints.Count >= 0) {
            HCPoint P1 = MyDrawPoints[0];
            HCPath MyPath = new HCPath();
            for (int I = 1; I < MyDrawPoints.Count; I++) {
              MyPath.AddLine(P1.X, P1.Y, MyDrawPoints[I].X, MyDrawPoints[I].Y);
              P1 = MyDrawPoints[I];
            }
            MyPath.CloseAllFigures();
            HCRectangleD RD = MyPath.GetBounds();
            NewBox = new HCRectangle((int)(RD.Left / Multiplier), (int)(RD.Top / Multiplier), (int)(RD.Width / Multiplier), (int)(RD.Height / Multiplier));
          }
        }

        if (NewBox.Width == 0 || NewBox.Height == 0) {
          this.Rendering = true;
          return;
        }

        // The result is exactly the size of the region. For every shape but Cut, a clip keeps the
        // copy inside the ellipse or outline, and the rest stays as the new blank image has it.
        HCImage NewImage = new HCImage(NewBox.Width, NewBox.Height);
        HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);
        if (ToolProperties.Shape != ImageCuts.Cut) {
          HCPath MyPath = new HCPath();
          switch (ToolProperties.Shape) {
            case ImageCuts.Ellipse:
              MyPath.AddEllipse(new HCRectangle(0, 0, NewBox.Width, NewBox.Height));
              break;
            case ImageCuts.Free:
            case ImageCuts.Line:
              HCPoint P1 = MyDrawPoints[0];
              for (int I = 1; I < MyDrawPoints.Count; I++) {
                // Outline vertices are scaled to bitmap pixels and shifted by the region's
                // top-left corner, so they are relative to the cropped image rather than the
                // source.
                MyPath.AddLine(P1.X / Multiplier - NewBox.Left, P1.Y / Multiplier - NewBox.Top, MyDrawPoints[I].X / Multiplier - NewBox.Left, MyDrawPoints[I].Y / Multiplier - NewBox.Top);
                P1 = MyDrawPoints[I];
              }
              MyPath.CloseAllFigures();
              break;
          }
          NewCanvas.ClipPath(MyPath, GraphicsClipTypes.Intersect);
        }
        // Copies the source pixels inside NewBox onto the whole new canvas at one-to-one scale,
        // since both rectangles have the same size.
        NewCanvas.DrawImageWithClip(MyImage.Bitmap, new HCRectangle(0, 0, NewBox.Width, NewBox.Height), NewBox);
        NewCanvas.Dispose();

        this.AddHistory(NewImage, MyImage.Bitmap, "Crop");
        MyImage.Bitmap = NewImage;
        this.Refresh();

        this.Rendering = true;
      } catch {
      }
    }

    /// <summary>
    /// The inverse of Crop: the bitmap keeps its full size and the chosen rectangle, ellipse or
    /// outline is left out of the copy. Box is converted to bitmap pixels as in Crop. Free and Line
    /// shapes instead build their path from MyDrawPoints divided by the zoom factor.
    /// </summary>
    private void Cutout(HCRectangle Box) {
      if ((Box.Width == 0 || Box.Height == 0) && ToolProperties.Shape != ImageCuts.Free && ToolProperties.Shape != ImageCuts.Line) return;
      try {
        float Multiplier = Zoom / 100f;
        HCRectangle NewBox = new HCRectangle((int)Tools.RoundDouble(Box.X / Multiplier), (int)Tools.RoundDouble(Box.Y / Multiplier), (int)Tools.RoundDouble(Box.Width / Multiplier), (int)Tools.RoundDouble(Box.Height / Multiplier));

        if ((NewBox.Width == 0 || NewBox.Height == 0) && ToolProperties.Shape != ImageCuts.Free && ToolProperties.Shape != ImageCuts.Line) return;

        HCImage NewImage = new HCImage(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);

        HCPath MyPath = new HCPath();
        switch (ToolProperties.Shape) {
          case ImageCuts.Cut:
            MyPath.AddRectangle(NewBox);
            break;
          case ImageCuts.Ellipse:
            MyPath.AddEllipse(NewBox);
            break;
          case ImageCuts.Free:
          case ImageCuts.Line:
            HCPoint P1 = MyDrawPoints[0];
            for (int I = 1; I < MyDrawPoints.Count; I++) {
              MyPath.AddLine(P1.X / Multiplier, P1.Y / Multiplier, MyDrawPoints[I].X / Multiplier, MyDrawPoints[I].Y / Multiplier);
              P1 = MyDrawPoints[I];
            }
            MyPath.CloseAllFigures();
            break;
        }
        // Exclude clipping stops the following draw inside the path, so the source is copied
        // everywhere except the cut region, which stays blank.
        NewCanvas.ClipPath(MyPath, GraphicsClipTypes.Exclude);
        NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        NewCanvas.Dispose();

        this.AddHistory(NewImage, MyImage.Bitmap, "Cutout");
        MyImage.Bitmap = NewImage;
        this.Refresh();
      } catch {
      }
    }

    /// <summary>
    /// Commits a Pencil stroke or a clicked Draw polyline. The current bitmap is copied onto a new
    /// one with smoothing, and the points are scaled to bitmap pixels and filled and stroked
    /// through PaintPath. The result is recorded under the tool's code; with fewer than two points
    /// the unchanged copy is still recorded.
    /// </summary>
    private void Draw() {
      try {
        float Multiplier = Zoom / 100f;
        HCImage NewImage = new HCImage(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);
        NewCanvas.VerySmooth();
        NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, MyImage.Bitmap.Width, MyImage.Bitmap.Height);

        if (MyDrawPoints.Count > 1) {
          HCPath MyPath = new HCPath();
          HCPoint P1 = MyDrawPoints[0];
          for (int I = 1; I < MyDrawPoints.Count; I++) {
            MyPath.AddLine(P1.X / Multiplier, P1.Y / Multiplier, MyDrawPoints[I].X / Multiplier, MyDrawPoints[I].Y / Multiplier);
            P1 = MyDrawPoints[I];
          }
          this.PaintPath(NewCanvas, MyPath);
        }
        NewCanvas.Dispose();

        this.AddHistory(NewImage, MyImage.Bitmap, MyToolProperties.ToolStringCode);
        MyImage.Bitmap = NewImage;
        this.Refresh();
      } catch {
      }
    }

    /// <summary>
    /// Commits an eraser stroke. A plain copy of the bitmap and a blank mask carrying the stroke
    /// drawn by PaintErase are passed to ImageEffects.Erase. Both temporaries are then disposed,
    /// and only the combined result is kept and recorded.
    /// </summary>
    private void Erase() {
      try {
        float Multiplier = Zoom / 100f;
        HCImage OrigImage = new HCImage(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        HCGraphics NewCanvas = HCGraphics.FromImage(OrigImage);
        NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        NewCanvas.Dispose();

        HCImage NewImage = new HCImage(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        NewCanvas = HCGraphics.FromImage(NewImage);
        NewCanvas.VerySmooth();

        if (MyDrawPoints.Count > 1) {
          HCPath MyPath = new HCPath();
          HCPoint P1 = MyDrawPoints[0];
          for (int I = 1; I < MyDrawPoints.Count; I++) {
            MyPath.AddLine(P1.X / Multiplier, P1.Y / Multiplier, MyDrawPoints[I].X / Multiplier, MyDrawPoints[I].Y / Multiplier);
            P1 = MyDrawPoints[I];
          }
          this.PaintErase(NewCanvas, MyPath);
        }
        NewCanvas.Dispose();

        HCImage ErasedImage = ImageEffects.Erase(OrigImage, NewImage);
        OrigImage.Dispose();
        NewImage.Dispose();

        this.AddHistory(ErasedImage, MyImage.Bitmap, MyToolProperties.ToolStringCode);
        MyImage.Bitmap = ErasedImage;
        this.Refresh();
      } catch {
      }
    }

    /// <summary>
    /// Draws the rectangle from StartGrab to EndGrab, which OnMouseUp has already ordered so that
    /// StartGrab is the top-left corner. The path's second line continues from the end of the
    /// first, which forms the right edge, and CloseFigure adds the left edge back to the start.
    /// </summary>
    private void DrawBox() {
      try {
        float Multiplier = Zoom / 100f;
        HCImage NewImage = new HCImage(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);
        NewCanvas.VerySmooth();
        NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, MyImage.Bitmap.Width, MyImage.Bitmap.Height);

        HCPath MyPath = new HCPath();
        MyPath.AddLine(StartGrab.X / Multiplier, StartGrab.Y / Multiplier, EndGrab.X / Multiplier, StartGrab.Y / Multiplier);
        MyPath.AddLine(EndGrab.X / Multiplier, EndGrab.Y / Multiplier, StartGrab.X / Multiplier, EndGrab.Y / Multiplier);
        MyPath.CloseFigure();
        this.PaintPath(NewCanvas, MyPath);
        NewCanvas.Dispose();

        this.AddHistory(NewImage, MyImage.Bitmap, MyToolProperties.ToolStringCode);
        MyImage.Bitmap = NewImage;
        this.Refresh();
      } catch {
      }
    }

    /// <summary>
    /// Draws the ellipse bounded by the grab rectangle. OnMouseUp orders the corners first, so
    /// width and height are positive.
    /// </summary>
    private void DrawCircle() {
      try {
        float Multiplier = Zoom / 100f;
        HCImage NewImage = new HCImage(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);
        NewCanvas.VerySmooth();
        NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, MyImage.Bitmap.Width, MyImage.Bitmap.Height);

        HCPath MyPath = new HCPath();
        MyPath.AddEllipse(StartGrab.X / Multiplier, StartGrab.Y / Multiplier, (EndGrab.X - StartGrab.X) / Multiplier, (EndGrab.Y - StartGrab.Y) / Multiplier);
        this.PaintPath(NewCanvas, MyPath);
        NewCanvas.Dispose();

        this.AddHistory(NewImage, MyImage.Bitmap, MyToolProperties.ToolStringCode);
        MyImage.Bitmap = NewImage;
        this.Refresh();
      } catch {
      }
    }

    /// <summary>
    /// Fills and then strokes Path on Canvas with the current tool settings, so the border lies
    /// over the fill. With Close set, the figures of the caller's path are closed before either
    /// step.
    /// </summary>
    private void PaintPath(HCGraphics Canvas, HCPath Path) {
      if (MyToolProperties.Close) Path.CloseAllFigures();

      if (MyToolProperties.FillType != FillTypes.NoFill) {
        HCRectangleD NewRect = Path.GetBounds();
        // The gradient area is the path bounds truncated to whole pixels and widened by one pixel,
        // so the brush covers the right and bottom edges.
        HCRectangle HCRect = new HCRectangle((int)NewRect.X, (int)NewRect.Y, (int)NewRect.Width + 1, (int)NewRect.Height + 1);
        HCBrush Br = null;
        // Solid fill uses the plain colour and radial fill uses the gradient centre settings. Any
        // other fill type becomes a linear gradient whose angle is the setting plus 90 degrees.
        if (MyToolProperties.FillType == FillTypes.SolidFill)
          Br = new HCBrush(MyToolProperties.Color);
        else if (MyToolProperties.FillType == FillTypes.RadialFill)
          Br = Drarevex.Core.Utilities.Art.CreateRadialGradient(HCRect, MyToolProperties.Color, MyToolProperties.GradientColor, MyToolProperties.GradientCenterX.Value, MyToolProperties.GradientCenterY.Value);
        else
          Br = new HCBrush(HCRect, MyToolProperties.Color, MyToolProperties.GradientColor, 90 + (float)(double)MyToolProperties.GradientAngle);
        Canvas.FillPath(Br, Path);
        Br.Dispose();
      }

      // The border is drawn only when it has width, a colour that is not fully transparent and a
      // border type other than NoBorder. The border type also serves as the pen's dash style.
      if (MyToolProperties.BorderWidth > 0 && MyToolProperties.BorderColor.A > 0 && MyToolProperties.BorderType != BorderTypes.NoBorder) {
        HCPen Pin = new HCPen(MyToolProperties.BorderColor, (float)MyToolProperties.BorderWidth);
        Pin.LineJoin = LineJoin.Bevel;
        Pin.MiterLimit = 1;
        Pin.DashStyle = MyToolProperties.BorderType;
        Canvas.DrawPath(Pin, Path);
        Pin.Dispose();
      }
    }

    /// <summary>
    /// Opens the resize dialog modally over the host form. Nothing changes unless the dialog
    /// returns a size that differs from the current one and is positive in both dimensions; the
    /// whole bitmap is then stretched into that size and recorded as Resize.
    /// </summary>
    public void ResizeImage() {
      ResizeImageForm MyDialog = ResizeImageForm.Create(MyMovie, this.MyImage.Bitmap);
      MyDialog.ShowDialog(this.Controls.HostForm);

      if (MyDialog.NewImageWidth != this.MyImage.Bitmap.Width || MyDialog.NewImageHeight != this.MyImage.Bitmap.Height) {
        if (MyDialog.NewImageWidth > 0 && MyDialog.NewImageHeight > 0) {
          this.Rendering = false;
          HCImage NewImage = new HCImage(MyDialog.NewImageWidth, MyDialog.NewImageHeight);
          HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);
          NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, MyDialog.NewImageWidth, MyDialog.NewImageHeight);
          NewCanvas.Dispose();

          this.AddHistory(NewImage, MyImage.Bitmap, "Resize");
          MyImage.Bitmap = NewImage;
          this.Refresh();

          this.Rendering = true;
        }
      }
    }

    /// <summary>
    /// Asks for a strength from 1 to 20, default 1, and applies that many blur passes. Each pass
    /// goes through AddHistory as "Blur", so from the second pass on the entry is replaced rather
    /// than pushed, and one Undo reverts every pass.
    /// </summary>
    public void BlurImage() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "Blur", 1, 1, 20);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = null;
        for (int I = 0; I < MyDialog.NewStrength; I++) {
          NewImage = ImageEffects.Blur(MyImage.Bitmap);
          this.AddHistory(NewImage, MyImage.Bitmap, "Blur");
          MyImage.Bitmap = NewImage;
        }
        this.Invalidate();
      }
    }

    /// <summary>
    /// Same scheme as BlurImage with a strength from 1 to 10: after the first pass each pass
    /// replaces the "Sharpen" entry, so the whole run is one undo step.
    /// </summary>
    public void Sharpen() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "Sharpen", 1, 1, 10);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = null;
        for (int I = 0; I < MyDialog.NewStrength; I++) {
          NewImage = ImageEffects.Sharpen(MyImage.Bitmap);
          this.AddHistory(NewImage, MyImage.Bitmap, "Sharpen");
          MyImage.Bitmap = NewImage;
        }
        this.Invalidate();
      }
    }

    /// <summary>
    /// Grayscale, sepia and shadow need no settings; the result is recorded and the control
    /// repainted without resizing.
    /// </summary>
    public void Grayscale() {
      HCImage NewImage = ImageEffects.Grayscale(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "Grayscale");
      MyImage.Bitmap = NewImage;
      this.Invalidate();
    }

    public void Sepia() {
      HCImage NewImage = ImageEffects.Sepia(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "Sepia");
      MyImage.Bitmap = NewImage;
      this.Invalidate();
    }

    public void Shadow() {
      HCImage NewImage = ImageEffects.Shadow(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "Shadow");
      MyImage.Bitmap = NewImage;
      this.Invalidate();
    }

    /// <summary>
    /// A strength from 1 to 255, default 10, is passed to ImageEffects.Brighten as a positive
    /// amount.
    /// </summary>
    public void Brighten() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "Brighten", 10, 1, 255);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.Brighten(MyImage.Bitmap, MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "Brighten");
        MyImage.Bitmap = NewImage;
        this.Invalidate();
      }
    }

    /// <summary>
    /// Reuses ImageEffects.Brighten with the negated strength.
    /// </summary>
    public void Darken() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "Darken", 10, 1, 255);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.Brighten(MyImage.Bitmap, -MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "Brighten");
        MyImage.Bitmap = NewImage;
        this.Invalidate();
      }
    }

    /// <summary>
    /// A tilt from -90 to 90, default 0, is chosen in the easing dialog. Refresh, rather than only
    /// Invalidate, re-sizes the control to whatever size the effect returns.
    /// </summary>
    public void TiltX() {
      FilterEasingForm MyDialog = FilterEasingForm.Create(MyMovie, "TiltX", 0, -90, 90);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.TiltX(MyImage.Bitmap, MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "TiltX");
        MyImage.Bitmap = NewImage;
        this.Refresh();
      }
    }

    public void TiltY() {
      FilterEasingForm MyDialog = FilterEasingForm.Create(MyMovie, "TiltY", 0, -90, 90);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.TiltY(MyImage.Bitmap, MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "TiltY");
        MyImage.Bitmap = NewImage;
        this.Refresh();
      }
    }

    /// <summary>
    /// ImageEffects.Contrast receives the negated strength here and the plain strength in
    /// DecreaseContrast. Both record "Contrast", so back-to-back contrast changes collapse into one
    /// undo step.
    /// </summary>
    public void IncreaseContrast() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "IncreaseContrast", 5, 1, 128);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.Contrast(MyImage.Bitmap, -MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "Contrast");
        MyImage.Bitmap = NewImage;
        this.Invalidate();
      }
    }

    public void DecreaseContrast() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "DecreaseContrast", 5, 1, 128);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.Contrast(MyImage.Bitmap, MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "Contrast");
        MyImage.Bitmap = NewImage;
        this.Invalidate();
      }
    }

    public void Negative() {
      HCImage NewImage = ImageEffects.Negative(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "Negative");
      MyImage.Bitmap = NewImage;
      this.Invalidate();
    }

    /// <summary>
    /// Strength ranges from 1 to 100, default 20.
    /// </summary>
    public void Noise() {
      FilterStrengthForm MyDialog = FilterStrengthForm.Create(MyMovie, "Noise", 20, 1, 100);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.Noise(MyImage.Bitmap, MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "Noise");
        MyImage.Bitmap = NewImage;
        this.Invalidate();
      }
    }

    /// <summary>
    /// The dialog starts at red with strength 20 and returns both the chosen colour and the
    /// strength.
    /// </summary>
    public void Tint() {
      FilterColorStrengthForm MyDialog = FilterColorStrengthForm.Create(MyMovie, "Tint", HCColors.Red, 20, 1, 100);
      if (MyDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
        HCImage NewImage = ImageEffects.Tint(MyImage.Bitmap, MyDialog.NewColor, MyDialog.NewStrength);
        this.AddHistory(NewImage, MyImage.Bitmap, "Tint");
        MyImage.Bitmap = NewImage;
        this.Invalidate();
      }
    }

    public void FlipHorizontal() {
      HCImage NewImage = ImageEffects.FlipHorizontal(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "FlipHorizontal");
      MyImage.Bitmap = NewImage;
      this.Invalidate();
    }

    public void FlipVertical() {
      HCImage NewImage = ImageEffects.FlipVertical(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "FlipVertical");
      MyImage.Bitmap = NewImage;
      this.Invalidate();
    }

    /// <summary>
    /// The rotated bitmap may have a different width and height, so Refresh re-sizes the control
    /// before the repaint.
    /// </summary>
    public void RotateClockwise() {
      HCImage NewImage = ImageEffects.RotateClockwise(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "RotateClockwise");
      MyImage.Bitmap = NewImage;
      this.Refresh();
      this.Invalidate();
    }

    public void RotateAnticlockwise() {
      HCImage NewImage = ImageEffects.RotateAnticlockwise(MyImage.Bitmap);
      this.AddHistory(NewImage, MyImage.Bitmap, "RotateAnticlockwise");
      MyImage.Bitmap = NewImage;
      this.Refresh();
      this.Invalidate();
    }

    /// <summary>
    /// Records NewImage as the step after the shown entry. When NewType equals the type of the
    /// shown entry, that entry (which is OldImage) is disposed and overwritten, so a run of the
    /// same operation keeps only its latest result; otherwise a new entry is pushed. For example,
    /// with history [start, Crop, Blur] at position 1 after one Undo, a Blur disposes the old Blur
    /// entry, pushes the new one and moves to position 2. OldImage must be the shown entry and the
    /// lists must be non-empty.
    /// </summary>
    private void AddHistory(HCImage/*!*/ NewImage, HCImage/*!*/ OldImage, string NewType) {
      if (NewType == MyHistoryTypes[MyHistoryPos]) {
        // OldImage is the bitmap stored at this position, so disposing it and then overwriting the
        // slot leaves no disposed image in the list.
        OldImage.Dispose();
        MyHistoryImages[MyHistoryPos] = NewImage;
        while (MyHistoryImages.Count - 1 > MyHistoryPos) {
          HCImage Img2 = MyHistoryImages[MyHistoryImages.Count - 1];
          Img2.Dispose();
          MyHistoryImages.RemoveAt(MyHistoryImages.Count - 1);
          MyHistoryTypes.RemoveAt(MyHistoryTypes.Count - 1);
        }
      } else {
        // Everything after the current position is a redo step that a new edit discards, so those
        // bitmaps are disposed and removed from both lists.
        while (MyHistoryImages.Count - 1 > MyHistoryPos) {
          HCImage Img2 = MyHistoryImages[MyHistoryImages.Count - 1];
          Img2.Dispose();
          MyHistoryImages.RemoveAt(MyHistoryImages.Count - 1);
          MyHistoryTypes.RemoveAt(MyHistoryTypes.Count - 1);
        }
        MyHistoryImages.Add(NewImage);
        MyHistoryTypes.Add(NewType);
        MyHistoryPos++;
      }
    }

    /// <summary>
    /// Disposes every kept bitmap except the one MyImage still shows, since the item keeps using
    /// it. The lists are left empty, so AddHistory may not run until SetMovie seeds entry 0 again.
    /// </summary>
    public void ClearHistory() {
      for (int I = 0; I < MyHistoryImages.Count; I++) {
        HCImage OImg = MyHistoryImages[I];
        if ((object)OImg != (object)MyImage.Bitmap) OImg.Dispose();
      }
      MyHistoryImages.Clear();
      MyHistoryTypes.Clear();
      MyHistoryPos = 0;
    }

    /// <summary>
    /// Steps back one entry and shows it. No bitmap is freed, so Redo can return to it. With Paint
    /// chosen, a new working copy is taken of the entry. Refresh is needed because entries can
    /// differ in size after crops, resizes and rotations.
    /// </summary>
    public void Undo() {
      if (MyHistoryPos > 0) {
        MyHistoryPos--;
        MyImage.Bitmap = MyHistoryImages[MyHistoryPos];
        if (MyPaintImage != null) this.SavePaintImage();
        this.Refresh();
        this.Invalidate();
      }
    }

    /// <summary>
    /// Moves forward only while a later entry exists, and takes a working copy as Undo does.
    /// </summary>
    public void Redo() {
      if (MyHistoryPos < MyHistoryImages.Count - 1) {
        MyHistoryPos++;
        MyImage.Bitmap = MyHistoryImages[MyHistoryPos];
        if (MyPaintImage != null) this.SavePaintImage();
        this.Refresh();
        this.Invalidate();
      }
    }

    /// <summary>
    /// Size in bitmap pixels, independent of zoom.
    /// </summary>
    public HCSize ImageSize {
      get { return new HCSize(MyImage.Bitmap.Width, MyImage.Bitmap.Height); }
    }

    /// <summary>
    /// Losing focus commits an open multi-click gesture: the Draw polyline, or a Line-shaped cutout
    /// or crop, which take their region from MyDrawPoints.
    /// </summary>
    protected override void OnLostFocus() {
      if (Grabbed) {
        if (MyToolProperties.CurrentTool == ImageTools.Draw) this.Draw();
        else if (MyToolProperties.CurrentTool == ImageTools.Cutout && MyToolProperties.Shape == ImageCuts.Line) this.Cutout(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
        else if (MyToolProperties.CurrentTool == ImageTools.Crop && MyToolProperties.Shape == ImageCuts.Line) this.Crop(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
        Grabbed = false;
      }
    }

    /// <summary>
    /// A double click ends an open gesture in the same way as losing focus.
    /// </summary>
    public override bool OnDoubleClick() {
      if (Grabbed) {
        if (MyToolProperties.CurrentTool == ImageTools.Draw) this.Draw();
        else if (MyToolProperties.CurrentTool == ImageTools.Cutout && MyToolProperties.Shape == ImageCuts.Line) this.Cutout(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
        else if (MyToolProperties.CurrentTool == ImageTools.Crop && MyToolProperties.Shape == ImageCuts.Line) this.Crop(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
        Grabbed = false;
      }
      return true;
    }

    /// <summary>
    /// Reports (-1, -1) so listeners can clear a pointer readout.
    /// </summary>
    public override void OnMouseLeave() {
      if (this.OnMove != null) this.OnMove(-1, -1);
    }

    /// <summary>
    /// Swaps in a working copy for painting. The copy is drawn at the same size with rough
    /// rendering, the original moves to MyPaintImage and stays owned by the history, and
    /// DrawPaintBrush paints onto the copy. Sizes below one pixel are raised to one. The lock keeps
    /// the two fields from being seen mid-swap by other code that also locks on this control.
    /// </summary>
    private void SavePaintImage() {
      lock (this) {
        HCSize NewSize = new HCSize(MyImage.Bitmap.Width, MyImage.Bitmap.Height);
        if (NewSize.Width < 1) NewSize.Width = 1;
        if (NewSize.Height < 1) NewSize.Height = 1;
        HCImage NewImage = new HCImage(NewSize.Width, NewSize.Height);

        HCGraphics NewCanvas = HCGraphics.FromImage(NewImage);
        NewCanvas.Rough();
        NewCanvas.DrawImage(MyImage.Bitmap, 0, 0, NewSize.Width, NewSize.Height);
        NewCanvas.Dispose();

        MyPaintImage = MyImage.Bitmap;
        MyImage.Bitmap = NewImage;
      }
    }

    private void CreatePaintBrush() {
    }

    /// <summary>
    /// Starts a gesture. A right click while one is open commits it instead, which is how a Draw
    /// polyline or a Line-shaped cut is finished.
    /// </summary>
    public override void OnMouseDown(HCMouseEvent e) {
      this.Focus();

      if (e.Button == MouseButtons.Right && Grabbed) {
        if (MyToolProperties.CurrentTool == ImageTools.Draw) this.Draw();
        else if (MyToolProperties.CurrentTool == ImageTools.Cutout && MyToolProperties.Shape == ImageCuts.Line) this.Cutout(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
        else if (MyToolProperties.CurrentTool == ImageTools.Crop && MyToolProperties.Shape == ImageCuts.Line) this.Crop(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
        Grabbed = false;
        return;
      }

      float Multiplier = Zoom / 100f;

      // The press point is clamped to the control area and becomes both grab points.
      EndGrab = new HCPoint(e.X, e.Y);
      if (EndGrab.X < 0) EndGrab.X = 0;
      if (EndGrab.Y < 0) EndGrab.Y = 0;
      if (EndGrab.X > Width) EndGrab.X = Width;
      if (EndGrab.Y > Height) EndGrab.Y = Height;
      StartGrab = new HCPoint(EndGrab.X, EndGrab.Y);

      // Freehand tools restart their point list on every press.
      if (ToolProperties.CurrentTool == ImageTools.Pencil || ToolProperties.CurrentTool == ImageTools.Erase ||
          (ToolProperties.CurrentTool == ImageTools.Crop && ToolProperties.Shape == ImageCuts.Free) ||
          (ToolProperties.CurrentTool == ImageTools.Cutout && ToolProperties.Shape == ImageCuts.Free)) {
        MyDrawPoints.Clear();
        MyDrawPoints.Add(StartGrab);
      } else if (ToolProperties.CurrentTool == ImageTools.Draw ||
          (ToolProperties.CurrentTool == ImageTools.Crop && ToolProperties.Shape == ImageCuts.Line) ||
          (ToolProperties.CurrentTool == ImageTools.Cutout && ToolProperties.Shape == ImageCuts.Line)) {
        // Click-by-click tools start the list only on the first press. Later presses keep it, and
        // each release appends a vertex.
        if (!Grabbed) {
          MyDrawPoints.Clear();
          MyDrawPoints.Add(StartGrab);
        }
      }

      // The dropper and flood fill act on release and never open a gesture.
      if (ToolProperties.CurrentTool != ImageTools.DropperColor && ToolProperties.CurrentTool != ImageTools.FloodFill) Grabbed = true;

      // A paint stroke needs a density above zero. The press stamps one dab at the pointer (both
      // grab points are equal) and records the start time for the taper. It then resets the dab
      // counter for the moves that follow.
      if (ToolProperties.CurrentTool == ImageTools.Paint) {
        if ((int)ToolProperties.Density > 0) {
          // If no snapshot exists yet, one is taken now so the stroke lands on a working copy.
          if (MyPaintImage == null) {
            Console.WriteLine("Fail!!!");
            this.SavePaintImage();
          }
          this.CreatePaintBrush();
          Grabbed = true;
          EndGrab = StartGrab;
          this.StartPaint = DateTime.Now;
          this.DrawPaintBrush(StartGrab);
          DensityIndex = 0;
        }
      } else this.Invalidate();
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Paints onto the working copy of the bitmap. With both grab points equal it stamps a single
    /// dab at Point. Otherwise it walks the segment from StartGrab to EndGrab one control pixel at
    /// a time and stamps a dab every DensityChunk steps. Only the touched areas are invalidated,
    /// and Rendering is restored even if painting throws.
    /// </summary>
    private void DrawPaintBrush(HCPoint Point) {
      this.Rendering = false;

      int Density = MyToolProperties.Density.Value;
      // Higher density gives closer dabs: density 100 gives a dab every 2 steps, and density 40
      // every 62.
      int DensityChunk = 2 + (int)Math.Ceiling(100d - Density);

      try {
        double Angle = 0;
        // The stroke angle is taken only when the pointer has moved and rotation with the brush is
        // on; otherwise it stays zero.
        if (StartGrab != EndGrab && MyToolProperties.RotateWithBrush)
          Angle = Tools.GetAngle(StartGrab.X, StartGrab.Y, EndGrab.X, EndGrab.Y);

        float Multiplier = Zoom / 100f;
        HCGraphics NewCanvas = HCGraphics.FromImage(MyImage.Bitmap);
        HCRectangle NewRect = new HCRectangle();
        double RealWidth = MyToolProperties.Width;

        // Brushes of width one or less are stamped as square pixels at the scaled point, without
        // smoothing.
        if (MyToolProperties.Width <= 1) {
          NewCanvas.Rough();
          NewRect = new HCRectangle((int)Math.Floor(Point.X / Multiplier - MyToolProperties.Width / 2), (int)Math.Round(Point.Y / Multiplier - MyToolProperties.Width / 2), MyToolProperties.Width, MyToolProperties.Width);
        } else {
          NewCanvas.VerySmooth();
          Easing myTaper = MyToolProperties.Taper;
          // Taper scales the width by elapsed time, counted in tenths of a second. With a taper
          // value of 50, Taper is 5. A positive taper grows the width from zero to full over half
          // a second, so at 0.2 s the width is 2/5 of full. A negative taper of the same size
          // shrinks it instead, giving 3/5 at 0.2 s and zero from 0.5 s.
          if (myTaper.Value != 0 && MyToolProperties.Width > 1) {
            double Seconds = (DateTime.Now - StartPaint).TotalSeconds * 10;
            double Taper = MyToolProperties.Taper.Value / 10;
            if (Taper > 0) {
              if (Seconds > Taper) Seconds = Taper;
              RealWidth = RealWidth * Seconds / Taper;
            } else {
              if (Seconds > -Taper) Seconds = -Taper;
              RealWidth = RealWidth * (-Taper - Seconds) / -Taper;
            }
          }
          // The dab is centred on the point in bitmap pixels and is one pixel narrower than the
          // width. For example, zoom 200, width 9 and point (100, 60) give centre (50, 30) and the
          // box (46, 26, 8, 8).
          NewRect = new HCRectangle((int)Math.Round(Point.X / Multiplier - RealWidth * 0.5), (int)Math.Round(Point.Y / Multiplier - RealWidth * 0.5), (int)Math.Round(RealWidth - 1), (int)Math.Round(RealWidth - 1));
        }

        HCBrush MyBrush = new HCBrush(MyToolProperties.Color);
        // Equal points mean a press, or a move with no motion. Dabs narrower than half a pixel are
        // skipped.
        if (StartGrab == EndGrab) {
          if (RealWidth > 0.5) {
            if (MyToolProperties.Width <= 1) {
              NewCanvas.FillRectangle(MyBrush, NewRect);
            } else {
              this.FillPaintBrush(NewCanvas, MyBrush, NewRect, Angle);
            }
          }
        } else if (RealWidth > 0.5 && (int)MyToolProperties.Density > 0) {
          // Steps run from 0 up to the length, excluding the end point, which the next segment
          // starts from. For example, from (0, 0) to (3, 4) the length is 5, and steps 0 to 4 are
          // visited at fifths of the way.
          double Distance = Math.Sqrt((EndGrab.X - StartGrab.X) * (EndGrab.X - StartGrab.X) + (EndGrab.Y - StartGrab.Y) * (EndGrab.Y - StartGrab.Y));
          for (int I = 0; I < Distance; I++) {
            this.DensityIndex++;
            // Thin brushes stamp at every step, regardless of density, so the line has no gaps.
            if (DensityIndex % DensityChunk == 0 || MyToolProperties.Width <= 1) {
              double X = StartGrab.X + (EndGrab.X - StartGrab.X) * (I / Distance);
              double Y = StartGrab.Y + (EndGrab.Y - StartGrab.Y) * (I / Distance);
              HCRectangle NewRect2;
              if (MyToolProperties.Width <= 1) {
                NewRect2 = new HCRectangle((int)Math.Round(X / Multiplier - MyToolProperties.Width / 2), (int)Math.Round(Y / Multiplier - MyToolProperties.Width / 2), MyToolProperties.Width, MyToolProperties.Width);
              } else {
                NewRect2 = new HCRectangle((int)Math.Round(X / Multiplier - RealWidth * 0.5), (int)Math.Round(Y / Multiplier - RealWidth * 0.5), (int)Math.Round(RealWidth - 1), (int)Math.Round(RealWidth - 1));
              }
              if (MyToolProperties.Width <= 1) {
                NewCanvas.FillRectangle(MyBrush, NewRect2);
              } else {
                this.FillPaintBrush(NewCanvas, MyBrush, NewRect2, Angle);
              }
              // Each dab's box is scaled back to control coordinates and grown by one pixel on
              // every side, so only that area repaints.
              this.Invalidate(new HCRectangle((int)Math.Round(NewRect2.Left * Multiplier) - 1, (int)Math.Round(NewRect2.Top * Multiplier) - 1, (int)Math.Round(NewRect2.Width * Multiplier) + 2, (int)Math.Round(NewRect2.Height * Multiplier) + 2));
            }
          }
        }
        MyBrush.Dispose();

        NewCanvas.Dispose();

        // The box at Point itself is invalidated too, which covers the single-dab case.
        this.Invalidate(new HCRectangle((int)Math.Round(NewRect.Left * Multiplier) - 1, (int)Math.Round(NewRect.Top * Multiplier) - 1, (int)Math.Round(NewRect.Width * Multiplier) + 2, (int)Math.Round(NewRect.Height * Multiplier) + 2));
      } catch {
      }

      this.Rendering = true;
    }

    /// <summary>
    /// A dab is an ellipse filling Box in the brush colour.
    /// </summary>
    private void FillPaintBrush(HCGraphics Canvas, HCBrush BoxBrush, HCRectangle/*!*/ Box, double Angle) {
      Canvas.FillEllipse(BoxBrush, Box);
    }

    /// <summary>
    /// Finishes or continues a gesture. The dropper and flood fill act at the release point. For
    /// Draw and Line-shaped cuts, each release appends a vertex and keeps the gesture open. For
    /// Paint, the release records the working copy against the snapshot and takes a fresh snapshot
    /// for the next stroke.
    /// </summary>
    public override void OnMouseUp(HCMouseEvent e) {
      if (ToolProperties.CurrentTool == ImageTools.DropperColor) {
        this.Dropper(new HCPoint(e.X, e.Y), e.Button);
      } else if (ToolProperties.CurrentTool == ImageTools.FloodFill) {
        this.FloodFill(new HCPoint(e.X, e.Y));
      } else {
        if (Grabbed) {
          if (ToolProperties.CurrentTool == ImageTools.Draw ||
              (ToolProperties.CurrentTool == ImageTools.Crop && ToolProperties.Shape == ImageCuts.Line) ||
              (ToolProperties.CurrentTool == ImageTools.Cutout && ToolProperties.Shape == ImageCuts.Line)) {
            MyDrawPoints.Add(EndGrab);
            this.Invalidate();
            return;
          }
        }
        if (Grabbed && ToolProperties.CurrentTool == ImageTools.Paint) {
          Grabbed = false;
          // The painted copy becomes the new history entry, and MyPaintImage, the shown entry, is
          // passed as the old image. Consecutive strokes with the same tool code therefore merge
          // into one undo step.
          this.AddHistory(MyImage.Bitmap, MyPaintImage, MyToolProperties.ToolStringCode);
          this.SavePaintImage();
          return;
        }
      }

      if (Grabbed) {
        Grabbed = false;

        // Corners are ordered so that StartGrab is top-left, which DrawBox and DrawCircle rely on.
        // For example, a drag from (80, 10) to (20, 50) becomes (20, 10) to (80, 50).
        int A;
        if (StartGrab.X > EndGrab.X) {
          A = StartGrab.X;
          StartGrab.X = EndGrab.X;
          EndGrab.X = A;
        }
        if (StartGrab.Y > EndGrab.Y) {
          A = StartGrab.Y;
          StartGrab.Y = EndGrab.Y;
          EndGrab.Y = A;
        }

        // Shape tools need an area, so a click without a drag draws nothing.
        if (StartGrab.X != EndGrab.X && StartGrab.Y != EndGrab.Y) {
          switch (ToolProperties.CurrentTool) {
            case ImageTools.Crop:
              this.Crop(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
              break;
            case ImageTools.Cutout:
              this.Cutout(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
              break;
            case ImageTools.Rectangle:
              this.DrawBox();
              break;
            case ImageTools.Ellipse:
              this.DrawCircle();
              break;
          }
        } else {
          // A freehand cut can have a degenerate press-to-release box while its outline still
          // encloses an area, so it is committed anyway, with its region taken from MyDrawPoints.
          switch (ToolProperties.CurrentTool) {
            case ImageTools.Crop:
              if (ToolProperties.Shape == ImageCuts.Free)
                this.Crop(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
              break;
            case ImageTools.Cutout:
              if (ToolProperties.Shape == ImageCuts.Free)
                this.Cutout(new HCRectangle(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y));
              break;
          }
        }
        // Pencil and eraser strokes are committed whatever the area.
        switch (ToolProperties.CurrentTool) {
          case ImageTools.Pencil:
            this.Draw();
            break;
          case ImageTools.Erase:
            this.Erase();
            break;
        }
        this.Invalidate();
      }
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Tracks the pointer. While a gesture is open, EndGrab follows it. Only crop and the dropper
    /// clamp it to the control, so other tools may extend past the edges.
    /// </summary>
    public override void OnMouseMove(HCMouseEvent e) {
      this.Rendering = false;

      if (Grabbed) {
        float Multiplier = Zoom / 100f;
        EndGrab = new HCPoint(e.X, e.Y);

        if (ToolProperties.CurrentTool == ImageTools.Crop || ToolProperties.CurrentTool == ImageTools.DropperColor) {
          if (EndGrab.X < 0) EndGrab.X = 0;
          if (EndGrab.Y < 0) EndGrab.Y = 0;
          if (EndGrab.X > Width) EndGrab.X = Width;
          if (EndGrab.Y > Height) EndGrab.Y = Height;
        }

        // Pencil, eraser and freehand cuts collect every position. Painting draws the segment from
        // the previous position and then advances StartGrab, so the next move continues from here.
        switch (ToolProperties.CurrentTool) {
          case ImageTools.Pencil:
          case ImageTools.Erase:
            MyDrawPoints.Add(EndGrab);
            break;
          case ImageTools.Crop:
          case ImageTools.Cutout:
            if (ToolProperties.Shape == ImageCuts.Free) MyDrawPoints.Add(EndGrab);
            break;
          case ImageTools.Paint:
            this.DrawPaintBrush(EndGrab);
            this.StartGrab = EndGrab;
            break;
        }
        // Painting invalidates only its dabs; other tools repaint the whole control to update the
        // overlay.
        if (ToolProperties.CurrentTool != ImageTools.Paint) this.Invalidate();
      }

      // The position is reported whether or not a gesture is open.
      if (this.OnMove != null) {
        HCPoint P = this.PointToScreen(new HCPoint(e.X, e.Y));
        this.OnMove(P.X, P.Y);
      }


      this.Rendering = true;
    }

    /// <summary>
    /// Zoom in percent, clamped to 10–2000, so 5 becomes 10. A change is written back to the bitmap
    /// item so it is kept with the image, and Refresh re-sizes the control.
    /// </summary>
    public int Zoom {
      get { return MyZoom; }
      set {
        if (value < 10) value = 10;
        else if (value > 2000) value = 2000;
        if (MyZoom != value) {
          MyZoom = value;
          if (this.MyImage != null) this.MyImage.Zoom = MyZoom;
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// Sizes the control to the bitmap times the zoom factor, rounded: 120 × 80 at 150 gives 180 ×
    /// 120. With no image, the control shrinks to 1 × 1. While a host form exists, rendering is
    /// suspended and the host invalidated during the change.
    /// </summary>
    public override void Refresh() {
      if (this.Controls.HostForm != null) {
        this.Rendering = false;
        this.Controls.HostForm.AddInvalidate();
      }

      if (MyImage == null) {
        Size = new HCSize(1, 1);
      } else {
        float Multiplier = Zoom / 100f;
        Size = new HCSize((int)Tools.RoundDouble(Multiplier * (MyImage.Bitmap.Width)), (int)Tools.RoundDouble(Multiplier * (MyImage.Bitmap.Height)));
      }

      if (this.Controls.HostForm != null) {
        this.Rendering = true;
      }
    }

    /// <summary>
    /// Paints white, then the grid, then the bitmap, then the overlay of any open gesture.
    /// </summary>
    public override void OnRender(HCEvent/*!*/ e) {
      e.Graphics.FillFlatRectangle(HCBrush.White, new HCRectangle(0, 0, Width, Height));

      float Multiplier = Zoom / 100f;
      bool ShowGrid = MyMovie.ShowGrid;
      // The grid spacing is the scene's grid size in bitmap pixels times the zoom factor,
      // truncated and at least 1. For example, 8 at zoom 250 gives 20, and every tenth line (at 0,
      // 200, 400) uses a pen darkened by 80.
      int GridSize = Math.Max(1, (int)(MyMovie.GridSize * Multiplier));
      HCPen GridPen = new HCPen(MyMovie.GridColor);
      HCPen GridPen2 = new HCPen(Art.Adjust(MyMovie.GridColor, -80));

      {
        int Horizontal = 0;
        // Horizontal steps along the x axis, so this loop draws the vertical lines; the next loop
        // draws the horizontal ones.
        while (Horizontal <= this.Width) {
          if ((Horizontal / GridSize) % 10 == 0)
            e.Graphics.DrawLine(GridPen2, Horizontal, 0, Horizontal, Height);
          else
            e.Graphics.DrawLine(GridPen, Horizontal, 0, Horizontal, Height);
          Horizontal += GridSize;
        }
      }

      {
        int Vertical = 0;
        while (Vertical <= this.Height) {
          if ((Vertical / GridSize) % 10 == 0)
            e.Graphics.DrawLine(GridPen2, 0, Vertical, Width, Vertical);
          else
            e.Graphics.DrawLine(GridPen, 0, Vertical, Width, Vertical);
          Vertical += GridSize;
        }
      }
      GridPen.Dispose();
      GridPen2.Dispose();

      if (MyImage != null) {
        e.Graphics.Rough();
        // Below 200 % the bitmap is stretched in one call. From 200 % on, every pixel is filled as
        // its own block so enlarged pixels stay sharp-edged.
        if (Zoom < 200) e.Graphics.DrawImage(MyImage.Bitmap, 0, 0, Width, Height);
        else {
          // Each pixel covers HorSize by VerSize control pixels, and only pixels overlapping the
          // clip are filled. For example, a bitmap 100 px wide at 400 % gives HorSize 4, so with a
          // clip starting at x 50 the first column drawn is 12, the first where 4 × 13 exceeds 50.
          double HorSize = Width / (double)MyImage.Bitmap.Width;
          double VerSize = Height / (double)MyImage.Bitmap.Height;
          HCBrush MyBrush = new HCBrush(MyImage.Bitmap.GetColor(0, 0));
          HCColor MyColor = new HCColor();
          for (int X = 0; X < MyImage.Bitmap.Width; X++) {
            if ((HorSize * (X + 1)) > e.Clip.Left) {
              if ((HorSize * X) < e.Clip.Right) {
                for (int Y = 0; Y < MyImage.Bitmap.Height; Y++) {
                  if ((VerSize * (Y + 1)) > e.Clip.Top) {
                    if ((VerSize * Y) < e.Clip.Bottom) {
                      HCColor NewColor = MyImage.Bitmap.GetColor(X, Y);
                      // The brush is rebuilt only when the colour changes, so runs of equal pixels
                      // reuse it.
                      if (NewColor != MyColor) {
                        MyBrush.Dispose();
                        MyColor = NewColor;
                        MyBrush = new HCBrush(NewColor);
                      }
                      e.Graphics.FillRectangleD(MyBrush, HorSize * X, VerSize * Y, HorSize, VerSize);
                    }
                  }
                }
              }
            }
          }
          MyBrush.Dispose();
        }
        e.Graphics.Smooth();
      }

      if (this.Grabbed) {
        switch (ToolProperties.CurrentTool) {
          case ImageTools.DropperColor:
          case ImageTools.Paint: break;

          // Crop and cutout previews use the ordered corners for a rectangle or ellipse. Free and
          // Line shapes show the outline through MyDrawPoints plus a rubber band from the last
          // vertex to the pointer. Each is drawn with the back pen and then the grab pen over it.
          case ImageTools.Crop:
          case ImageTools.Cutout:
            HCPath PathLine = new HCPath();
            HCPoint P1 = StartGrab;
            HCPoint P2 = EndGrab;
            if (StartGrab.X > EndGrab.X) {
              P1.X = EndGrab.X;
              P2.X = StartGrab.X;
            }
            if (StartGrab.Y > EndGrab.Y) {
              P1.Y = EndGrab.Y;
              P2.Y = StartGrab.Y;
            }

            switch (ToolProperties.Shape) {
              case ImageCuts.Cut: PathLine.AddRectangle(P1.X, P1.Y, P2.X - P1.X, P2.Y - P1.Y); break;
              case ImageCuts.Ellipse: PathLine.AddEllipse(P1.X, P1.Y, P2.X - P1.X, P2.Y - P1.Y); break;
              case ImageCuts.Free:
              case ImageCuts.Line:
                if (MyDrawPoints.Count > 1) {
                  P1 = MyDrawPoints[0];
                  for (int I = 1; I < MyDrawPoints.Count; I++) {
                    PathLine.AddLine(P1.X, P1.Y, MyDrawPoints[I].X, MyDrawPoints[I].Y);
                    P1 = MyDrawPoints[I];
                  }
                }
                if (MyDrawPoints.Count > 0) {
                  e.Graphics.DrawLine(ArtColors.GrabBackPen, MyDrawPoints[MyDrawPoints.Count - 1], EndGrab);
                  e.Graphics.DrawLine(ArtColors.GrabPen, MyDrawPoints[MyDrawPoints.Count - 1], EndGrab);
                }
                break;
            }

            e.Graphics.DrawPath(ArtColors.GrabBackPen, PathLine);
            e.Graphics.DrawPath(ArtColors.GrabPen, PathLine);
            break;
          // The preview uses the unordered grab points in control coordinates and is built the
          // same way as in DrawBox.
          case ImageTools.Rectangle:
            HCPath PathBox = new HCPath();
            PathBox.AddLine(StartGrab.X, StartGrab.Y, EndGrab.X, StartGrab.Y);
            PathBox.AddLine(EndGrab.X, EndGrab.Y, StartGrab.X, EndGrab.Y);
            PathBox.CloseAllFigures();
            this.PaintEdit(e.Graphics, PathBox);
            break;
          case ImageTools.Ellipse:
            HCPath PathCircle = new HCPath();
            PathCircle.AddEllipse(StartGrab.X, StartGrab.Y, EndGrab.X - StartGrab.X, EndGrab.Y - StartGrab.Y);
            this.PaintEdit(e.Graphics, PathCircle);
            break;
          // Shows the stroke so far, plus a rubber band from the last vertex to the pointer, which
          // for Draw marks where the next click would add a vertex.
          case ImageTools.Pencil:
          case ImageTools.Draw:
            if (MyDrawPoints.Count > 1) {
              HCPath NPath = new HCPath();
              HCPoint P = MyDrawPoints[0];
              for (int I = 1; I < MyDrawPoints.Count; I++) {
                NPath.AddLine(P.X, P.Y, MyDrawPoints[I].X, MyDrawPoints[I].Y);
                P = MyDrawPoints[I];
              }
              this.PaintEdit(e.Graphics, NPath);
            }
            if (MyDrawPoints.Count > 0) {
              e.Graphics.DrawLine(ArtColors.GrabBackPen, MyDrawPoints[MyDrawPoints.Count - 1], EndGrab);
              e.Graphics.DrawLine(ArtColors.GrabPen, MyDrawPoints[MyDrawPoints.Count - 1], EndGrab);
            }
            break;
          // Shows the eraser with the same pen that is used to build its mask.
          case ImageTools.Erase:
            if (MyDrawPoints.Count > 1) {
              HCPath NPath = new HCPath();
              HCPoint P = MyDrawPoints[0];
              for (int I = 1; I < MyDrawPoints.Count; I++) {
                NPath.AddLine(P.X, P.Y, MyDrawPoints[I].X, MyDrawPoints[I].Y);
                P = MyDrawPoints[I];
              }
              this.PaintErase(e.Graphics, NPath);
            }
            break;
        }
      }
    }

    /// <summary>
    /// Draws a preview outline only, with no fill. The border pen width is multiplied by the zoom
    /// factor so it matches the committed border at this scale. With no visible border, the grab
    /// pens are used so the shape still shows.
    /// </summary>
    private void PaintEdit(HCGraphics Canvas, HCPath/*!*/ Path) {
      if (MyToolProperties.BorderWidth > 0 && MyToolProperties.BorderColor.A > 0 && MyToolProperties.BorderType != BorderTypes.NoBorder) {
        float Multiplier = Zoom / 100f;
        HCPen Pin = new HCPen(MyToolProperties.BorderColor, MyToolProperties.BorderWidth * Multiplier);
        Pin.LineJoin = LineJoin.Bevel;
        Pin.MiterLimit = 1;
        Pin.DashStyle = MyToolProperties.BorderType;
        Canvas.DrawPath(Pin, Path);
        Pin.Dispose();
      } else {
        Canvas.DrawPath(ArtColors.GrabBackPen, Path);
        Canvas.DrawPath(ArtColors.GrabPen, Path);
      }
    }

    /// <summary>
    /// The pen is white, with its alpha taken from the opacity percentage: 40 % gives round(102.0)
    /// = 102 and 100 % gives 255. Its width is the tool width times the zoom factor. The same pen
    /// draws both the on-screen preview and the mask that Erase hands to ImageEffects.Erase.
    /// </summary>
    private void PaintErase(HCGraphics Canvas, HCPath/*!*/ Path) {
      float Multiplier = Zoom / 100f;
      int Alpha = (int)Math.Round((int)MyToolProperties.Opacity * 2.55f);
      HCPen Pin = new HCPen(new HCColor(Alpha, HCColors.White), MyToolProperties.Width * Multiplier);
      Pin.LineJoin = LineJoin.Bevel;
      Pin.MiterLimit = 1;
      Pin.Round = true;
      Canvas.DrawPath(Pin, Path);
      Pin.Dispose();
    }


  }
}
