/*
 * Hosts the drawing editor: a canvas inside a scrolling ruler, a layer list and a property editor,
 * all arranged by a panel manager. Toolbar and panel buttons are routed by string id into
 * OnToolBarSelect, which adds layers, zooms, switches tools, toggles tracing, opens the grid and
 * resize dialogs, and runs undo and redo. SetDrawing must run before those commands, because they
 * read the current drawing and scene holder. It picks or creates the drawing's undo history,
 * renders a trace image of the scene and restores the zoom and scroll position saved in the
 * drawing data.
 */
using System;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using DalraNia.Controls;
using DalraNia.Forms;
using System.Collections.Generic;

namespace DalraNia.Forms
{
  internal class DrawingTab : MultiTabControl
  {
    private DrawShapeViewer MyDrawViewer;
    private PanelManager MyPanelManager = new PanelManager("Draw");
    private EditPanel MyPanelDrawViewer = new EditPanel();
    private EditPanel MyPanelLayers = new EditPanel();
    private RulerControl MyScrollImage = new RulerControl();
    private EditPanel MyPanelProperties = new EditPanel();
    private ScrollControl MyScrollProperties = new ScrollControl();
    private ScrollControl MyScrollLayers = new ScrollControl();
    private PanelZoom ZoomLabel;
    private PropertyTitle MyPropertyTitle = new PropertyTitle();
    private PropertyEditor MyProperties = new PropertyEditor();
    private DrawingLayers MyLayers = new DrawingLayers();
    /// <summary>
    /// One undo history per drawing, kept for the tab's lifetime so that switching back to a
    /// drawing brings back its undo stack; Clear empties it.
    /// </summary>
    private Dictionary<Drawing, UndoHistory> MyHistorys = new Dictionary<Drawing,UndoHistory>();

    public DrawingTab()
    {
      Drarevex.Core.Tools.Track(Drarevex.Core.Tools.PlatformCode + "Drawing");
      MyDrawViewer = new DrawShapeViewer();

      MyPanelDrawViewer.AddRepeatButton("ZoomPlus", "~ZoomPlusHelp", "ZoomPlus");
      ZoomLabel = MyPanelDrawViewer.AddZoom(true, false);
      MyPanelDrawViewer.AddRepeatButton("ZoomMinus", "~ZoomMinusHelp", "ZoomMinus");
      MyPanelDrawViewer.OnSelect += new VString(MyPanelDrawViewer_OnSelect);

      Controls.Add(MyPanelManager);
      MyPanelManager.SetControls(MyPanelDrawViewer, MyPanelLayers, null, MyPanelProperties);

      MyPanelProperties.Control = MyScrollProperties;
      MyPanelProperties.TitleControl = MyPropertyTitle;
      MyPanelProperties.Text = new LangText("~Properties");
      MyScrollProperties.Bars = ScrollControlBars.Vertical | ScrollControlBars.Horizontal;
      MyScrollProperties.Control = MyProperties;

      MyPanelDrawViewer.Control = MyScrollImage;
      MyScrollImage.Control = MyDrawViewer;
      MyScrollImage.AutoCenter = true;
      MyScrollImage.OnUserChanged += new VObject(MyScrollImage_OnUserChanged);

      MyPanelLayers.Control = MyScrollLayers;
      MyPanelLayers.Text = new LangText("~DrawingLayers");
      MyPanelLayers.AddButton("DrawShape", "~DrawShapeHelp", "ShapeLayer");
      MyPanelLayers.AddButton("DrawLines", "~DrawLinesHelp", "LineLayer");
      MyPanelLayers.OnSelect += new VString(MyPanelSelect);
      MyScrollLayers.Bars = ScrollControlBars.Vertical;
      MyScrollLayers.Control = MyLayers;
      MyLayers.OnStyle += new VObjectString(SetPropertyObject);
      MyLayers.OnShow += new VNestItem(MyLayers_OnShow);
      MyProperties.OnSetScroll += new VEmpty(MyProperties_OnSetScroll);
      MyProperties.OnGetScroll += new VEmpty(MyProperties_OnGetScroll);
      MyLayers.SelectFirst();
      MyDrawViewer.OnMove += new VIntInt(MyDrawViewer_OnMove);
      MyDrawViewer.OnMoveScroll += new VIntIntInt(MyDrawViewer_OnMoveScroll);
      MyDrawViewer.OnRefreshLayers += new VObject(MyDrawViewer_OnRefreshLayers);
      MyDrawViewer.OnSelectLayer += new VObject(MyDrawViewer_OnSelectLayer);
    }

    /// <summary>
    /// Scroll position is kept as a percentage of the scroll maximum, for example a value of 150
    /// with a maximum of 600 gives 25; SetDrawing converts it back.
    /// </summary>
    private void MyScrollImage_OnUserChanged(object Value)
    {
      MyDrawing.DrawingData.ZoomX = 100.0 * ((double)MyScrollImage.HorizontalValue / (double)MyScrollImage.HorizontalMax);
      MyDrawing.DrawingData.ZoomY = 100.0 * ((double)MyScrollImage.VerticalValue / (double)MyScrollImage.VerticalMax);
    }


    public override int Search(string Query)
    {
      System.Console.WriteLine("Search Movie " + Query);
      // Passes the query to the Search tab before the base search runs.
      Controls.HostForm.ShowTab("Search", Query);
      return base.Search(Query);
    }

    private void MyLayers_OnShow(NestItem Item)
    {
      MyScrollLayers.ShowBox(Item.Bounds);
    }

    private void MyDrawViewer_OnSelectLayer(Object NewLayer)
    {
      MyLayers.SelectObject((DrawingLayer)NewLayer);
    }

    private void MyDrawViewer_OnRefreshLayers(Object NewLayer)
    {
      // The list is rebuilt first so that the layer the viewer reports is present when it is
      // selected.
      MyLayers.Refresh();
      MyLayers.SelectObject((DrawingLayer)NewLayer);
    }

    private void MyPanelSelect(string Value1)
    {
      OnToolBarSelect(null, Value1);
    }

    /// <summary>
    /// Saved scroll offsets of the property editor, keyed by the edited object's ToString, so
    /// objects whose strings are equal share one position.
    /// </summary>
    private Dictionary<string, HCPoint> MyPropertyScrollPositions = new Dictionary<string, HCPoint>();

    private void MyProperties_OnGetScroll()
    {
      // With no edited object the properties scroll back to the origin; otherwise the offset saved
      // under the object's key is restored, or the origin is used when nothing was saved.
      if (MyProperties.GetObject() == null)
      {
        MyScrollProperties.HorizontalValue = 0;
        MyScrollProperties.VerticalValue = 0;
      }
      else
      {
        String Key = MyProperties.GetObject().ToString();
        if (MyPropertyScrollPositions.ContainsKey(Key))
        {
          HCPoint P = MyPropertyScrollPositions[Key];
          MyScrollProperties.HorizontalValue = P.X;
          MyScrollProperties.VerticalValue = P.Y;
        }
        else
        {
          MyScrollProperties.HorizontalValue = 0;
          MyScrollProperties.VerticalValue = 0;
        }
      }
    }

    private void MyProperties_OnSetScroll()
    {
      // Saves the current offset under the edited object's key and overwrites any earlier one;
      // nothing is saved while no object is being edited.
      if (MyProperties.GetObject() != null)
      {
        String Key = MyProperties.GetObject().ToString();
        HCPoint P = new HCPoint(MyScrollProperties.HorizontalValue, MyScrollProperties.VerticalValue);
        if (!MyPropertyScrollPositions.ContainsKey(Key))
        {
          MyPropertyScrollPositions.Add(Key, P);
        }
        else
        {
          MyPropertyScrollPositions[Key] = P;
        }
      }
    }

    private void SetPropertyObject(Object Value1, String NewId)
    {
      // The editor is reset only when a different object arrives, so reselecting the same object
      // leaves the editor as it is.
      if (MyProperties.GetObject() != Value1)
      {
        MyProperties.SetObject(Value1, NewId, MyMovie.Library);
      }

      if (Value1 is DrawingLayer)
      {
        MyDrawViewer.CurrentLayer = (DrawingLayer)Value1;
        // For a layer the title id becomes the layer's name, replacing any id that was passed in.
        NewId = ((DrawingLayer)Value1).Name;
      }

      if (Value1 == null)
      {
        MyDrawViewer.CurrentLayer = null;
        MyPropertyTitle.Name = new LangText();
        MyPropertyTitle.Id = null;
        MyPropertyTitle.Image = null;
      }
      else
      {
        MyPropertyTitle.Id = NewId;
        if (Value1 is IEditableObject)
        {
          IEditableObject e = (IEditableObject)Value1;
          if (e.GetEditorImage() != null)
          {
            // The second argument is true only on the white interface and selects the image for
            // that theme.
            MyPropertyTitle.Image = ImageManager.Get((((IEditableObject)Value1).GetEditorImage()), (ArtColors.Interface == Interfaces.White));
          }
          MyPropertyTitle.Name = ((IEditableObject)Value1).GetEditorName();
        }
        else
        {
          MyPropertyTitle.Image = null;
          // Objects without an editor name get a language key built from their type name, for
          // example "~DrawingLayer".
          MyPropertyTitle.Name = new LangText("~" + Value1.GetType().Name);
        }
        MyPropertyTitle.Invalidate();
      }
      MyDrawViewer.Invalidate();
    }

    private void MyDrawViewer_OnMoveScroll(int Value1, int Value2, int Value3)
    {
      MyScrollImage.MoveScroll(Value1, Value2, Value3);
    }

    private void MyDrawViewer_OnMove(int Value1, int Value2)
    {
      MyScrollImage.MovePointer(Value1, Value2);
    }

    private void MyPanelDrawViewer_OnSelect(string Value1)
    {
      OnToolBarSelect(null, Value1);
    }

    public override void Dispose()
    {
      MyDrawViewer.Dispose();
      if (MyTrace != null)
      {
        MyTrace.Dispose();
        MyTrace = null;
      }
    }

    public override bool RunShortcut(ShortcutKey keyData)
    {
      // Arrow keys move the canvas scroll by 5 units and report the key as handled; every other
      // key returns false.
      if (keyData.IsDown)
      {
        MyScrollImage.VerticalValue += 5;
        return true;
      }
      else if (keyData.IsUp)
      {
        MyScrollImage.VerticalValue -= 5;
        return true;
      }
      else if (keyData.IsLeft)
      {
        MyScrollImage.HorizontalValue -= 5;
        return true;
      }
      else if (keyData.IsRight)
      {
        MyScrollImage.HorizontalValue += 5;
        return true;
      }
      return false;
    }

    public override void OnToolBarSelect(Object Value1, String NewId)
    {
      // Rendering is paused for every command and switched back on at the end, so commands with
      // several steps redraw once.
      Rendering = false;

      switch (NewId)
      {
        // After a layer is added the list is rebuilt, so the new layer is present in it before it
        // is selected.
        case "DrawShape": DrawingLayer NewShapeLayer = MyDrawViewer.AddShapeLayer(); MyLayers.Refresh(); MyLayers.SelectObject(NewShapeLayer); break;
        case "DrawLines": DrawingLayer NewLinesLayer = MyDrawViewer.AddLinesLayer(); MyLayers.Refresh(); MyLayers.SelectObject(NewLinesLayer); break;
        case "Zoom20":
        case "Zoom50":
        case "Zoom100":
        case "Zoom200":
        case "Zoom400":
          Rendering = false;
          // The zoom percentage is the id's text after "Zoom", so "Zoom200" gives 200. It is also
          // stored in the drawing data so SetDrawing can restore it.
          MyDrawViewer.Zoom = Drarevex.Core.Tools.ToInt(NewId.Substring(4));
          MyDrawing.DrawingData.Zoom = MyDrawViewer.Zoom;
          MyScrollImage.Invalidate();
          ZoomLabel.Text = new LangText(MyDrawViewer.Zoom + "%");
          Rendering = true;
          break;
        case "ZoomFitWidth":
          Rendering = false;
          MyScrollImage.HorizontalValue = MyScrollImage.HorizontalMax / 2;
          // The scroll bar width plus 4 pixels is subtracted from the visible width before
          // dividing by the scene width. For example, with a width of 821, a bar of 17 and a scene
          // 400 wide: 800 / 400 gives 200%.
          int NewWidthZoom = MyMovie.Width > 0 ? (int)Math.Floor((100) * (double)((MyScrollImage.Width - (SystemInformation.VerticalScrollBarWidth + 4)) / (double)MyMovie.Width)) : MyDrawViewer.Zoom;
          MyDrawViewer.Zoom = NewWidthZoom;
          MyDrawing.DrawingData.Zoom = MyDrawViewer.Zoom;
          MyScrollImage.Invalidate();
          ZoomLabel.Text = new LangText(MyDrawViewer.Zoom + "%");
          Rendering = true;
          break;
        case "ZoomFitHeight":
          Rendering = false;
          MyScrollImage.VerticalValue = MyScrollImage.VerticalMax / 2;
          int NewHeightZoom = (int)Math.Floor((100) * (double)((MyScrollImage.Height - (SystemInformation.HorizontalScrollBarHeight + 4)) / (double)MyMovie.Height));
          MyDrawViewer.Zoom = NewHeightZoom;
          MyDrawing.DrawingData.Zoom = MyDrawViewer.Zoom;
          MyScrollImage.Invalidate();
          ZoomLabel.Text = new LangText(MyDrawViewer.Zoom + "%");
          Rendering = true;
          break;
        case "ZoomFitAll":
          Rendering = false;
          MyScrollImage.HorizontalValue = MyScrollImage.HorizontalMax / 2;
          MyScrollImage.VerticalValue = MyScrollImage.VerticalMax / 2;
          // Takes the smaller of the width and height fits, so the whole scene fits in both
          // directions; both scroll bars are first centred at half their maximum.
          int NewAllZoom = (int)Math.Floor(Math.Min(((100.0) * (double)((MyScrollImage.Width - (SystemInformation.VerticalScrollBarWidth + 4)) / (double)MyMovie.Width)),
            ((100.0) * (double)((MyScrollImage.Height - (SystemInformation.HorizontalScrollBarHeight + 4)) / (double)MyMovie.Height))));
          MyDrawViewer.Zoom = NewAllZoom;
          MyDrawing.DrawingData.Zoom = MyDrawViewer.Zoom;
          MyScrollImage.Invalidate();
          ZoomLabel.Text = new LangText(MyDrawViewer.Zoom + "%");
          Rendering = true;
          break;
        case "ZoomPlus":
          // Steps to the next multiple of ten: a zoom of 73 becomes 83, and rounding 8.3 gives 80.
          // ZoomMinus does the same downward, so 73 becomes 60.
          MyDrawViewer.Zoom = 10 * (int)Math.Round((MyDrawViewer.Zoom + 10) / 10.0);
          MyDrawing.DrawingData.Zoom = MyDrawViewer.Zoom;
          ZoomLabel.Text = new LangText(MyDrawViewer.Zoom + "%");
          break;
        case "ZoomMinus":
          MyDrawViewer.Zoom = 10 * (int)Math.Round((MyDrawViewer.Zoom - 10) / 10.0);
          MyDrawing.DrawingData.Zoom = MyDrawViewer.Zoom;
          ZoomLabel.Text = new LangText(MyDrawViewer.Zoom + "%");
          break;
        case "ResizeDrawing":
          ResizeDrawing();
          break;
        case "Undo":
          {
            // The current layer's name is kept before undo, so a layer with the same name can be
            // picked again after the data is refreshed.
            String Name = null;
            if (MyDrawViewer.CurrentLayer != null)
            {
              Name = MyDrawViewer.CurrentLayer.Name;
            }
            MyUndoHistory.RunUndo();
            MyDrawing.DrawingData.Refresh();
            // Refresh runs first so that the search for the current layer sees the restored
            // layers; the property editor then follows the chosen layer.
            MyDrawViewer.CurrentLayer = FindCurrentLayer(MyDrawing.DrawingData, Name);
            SetPropertyObject(MyDrawViewer.CurrentLayer, null);
            MyLayers.Refresh();
            Invalidate();
            break;
          }
        case "Redo":
          {
            String Name = null;
            if (MyDrawViewer.CurrentLayer != null)
            {
              Name = MyDrawViewer.CurrentLayer.Name;
            }
            MyUndoHistory.RunRedo();
            MyDrawing.DrawingData.Refresh();
            MyDrawViewer.CurrentLayer = FindCurrentLayer(MyDrawing.DrawingData, Name);
            SetPropertyObject(MyDrawViewer.CurrentLayer, null);
            MyLayers.Refresh();
            Invalidate();
            break;
          }
        case "MoveShape":
        case "RotateShape":
        case "ScaleShape":
        case "Adjust":
        case "Draw":
        case "DrawLine":
        case "DrawBox":
        case "DrawCircle":
        case "Erase":
        case "AddPoint":
          // Each case label must equal a DrawTools member name, because the id is parsed straight
          // into the enum.
          MyDrawViewer.Tool = (DrawTools)System.Enum.Parse(typeof(DrawTools), NewId);
          // The chosen tool is saved in the software settings and written to storage at once.
          SoftwareSettings.SetString("DrawTool", NewId);
          SoftwareSettings.Save();
          DrawToolChanged();
          break;
        case "Trace":
          // Tracing is a flag on the scene holder, so the toggle affects every drawing shown for
          // that scene.
          MyMovie.Trace = !MyMovie.Trace;
          MyDrawViewer.ShowTracing = MyMovie.Trace;
          DrawToolChanged();
          break;
        case "Grid":
          DrawingGridForm GridForm = DrawingGridForm.Create(MyDrawing.DrawingData);
          // The dialog applies its changes while open, so after it closes the canvas only needs to
          // be redrawn to show the new grid. The tab paints again while the dialog is open.
          Rendering = true;
          GridForm.ShowDialog(FindForm());
          MyDrawViewer.Invalidate();
          break;
      }
      Rendering = true;
    }

    private HCImage MyTrace;
    private ISceneHolder MyMovie;

    public override DrawTools DrawTool
    {
      get
      {
        return MyDrawViewer.Tool;
      }
      set
      {
        MyDrawViewer.Tool = value;
      }
    }

    private void ResizeDrawing()
    {
      ResizeDrawingForm MyForm = ResizeDrawingForm.Create(MyMovie, MyDrawing.DrawingData);
      Rendering = true;
      MyForm.ShowDialog(Controls.HostForm);
      // The form returns percentages, and 100 by 100 means no change. Otherwise each percentage
      // becomes a scale factor, so a width of 50 halves the width.
      if (MyForm.NewImageWidth != 100 || MyForm.NewImageHeight != 100)
      {
        Rendering = false;
        MyDrawViewer.Scale(MyForm.NewImageWidth / 100.0, MyForm.NewImageHeight / 100.0);
        Rendering = true;
      }
    }

    /// <summary>
    /// Searches the layers from the highest index down. A layer with the given name wins (when the
    /// name is null, a layer whose name is null matches). Failing that, the highest-index layer is
    /// returned if no layer is current, else the first layer that matches the current one, else the
    /// highest-index layer. Empty data gives null.
    /// </summary>
    private DrawingLayer FindCurrentLayer(DrawingData NewData, string Name)
    {
      DrawingLayer FirstMatch = null;
      // Favor name match
      for (int i = NewData.Count - 1; i >= 0; i--)
      {
        if (NewData[i].Name == Name)
        {
          return NewData[i];
        }
      }
      // Favor type match
      for (int i = NewData.Count - 1; i >= 0; i--)
      {
        if (MyDrawViewer.CurrentLayer == null)
        {
          return NewData[i];
        }
        if (NewData[i].Match(MyDrawViewer.CurrentLayer))
        {
          return NewData[i];
        }
        // Only the first layer visited is kept, which is the one at the highest index.
        if (FirstMatch == null)
        {
          FirstMatch = NewData[i];
        }
      }
      return FirstMatch;
    }

    public void SetDrawing(Drawing NewDrawing, ISceneHolder NewMovie)
    {
      MyDrawing = NewDrawing;
      if (MyHistorys.ContainsKey(NewDrawing))
      {
        MyUndoHistory = MyHistorys[NewDrawing];
      }
      else
      {
        // The history is created on the first visit to a drawing and stored so later visits reuse
        // it.
        MyUndoHistory = new UndoHistory("Drawing");
        MyHistorys.Add(NewDrawing, MyUndoHistory);
      }
      MyProperties.SetUndoHistory(MyUndoHistory);
      MyLayers.UndoHistory = MyUndoHistory;
      // The property editor, the layer list and the viewer share one history, so an edit made in
      // any of them can be undone from the toolbar.
      MyDrawViewer.UndoHistory = MyUndoHistory;
      MyMovie = NewMovie;
      MyDrawViewer.ShowTracing = MyMovie.Trace;
      // The trace image is the whole scene rendered at the current local time; when the scene has
      // no positive size there is no trace image.
      if (MyTrace != null)
      {
        MyTrace.Dispose();
      }
      if (NewMovie.Width > 0 && NewMovie.Height > 0)
      {
        MyTrace = new HCImage(NewMovie.Width, NewMovie.Height);
        HCGraphics Graphics = HCGraphics.FromImage(MyTrace);
        NewMovie.Render(
          Graphics,
          new HCRectangle(0, 0, NewMovie.Width, NewMovie.Height),
          (double)LocalChange.Get(MyMovie).Time,
          new Dictionary<Sprite, IControl>(),
          false,
          false,
          false,
          true,
          null);
        Graphics.Dispose();
      }
      else
      {
        MyTrace = null;
      }
      MyDrawViewer.SetDrawing(NewDrawing, NewMovie, MyTrace);
      MyDrawViewer.Zoom = NewDrawing.DrawingData.Zoom;
      // Reverses the percentage stored by MyScrollImage_OnUserChanged: with 25 and a maximum of
      // 600 the scroll value becomes 150.
      MyScrollImage.HorizontalValue = (int)Math.Round((double)MyDrawing.DrawingData.ZoomX / 100.0 * MyScrollImage.HorizontalMax);
      MyScrollImage.VerticalValue = (int)Math.Round((double)MyDrawing.DrawingData.ZoomY / 100.0 * MyScrollImage.VerticalMax);
      ZoomLabel.Text = new LangText(NewDrawing.DrawingData.Zoom + "%");
      MyLayers.Drawing = NewDrawing;
      MyLayers.Refresh();
      MyLayers.SelectFirst();
      DrawToolChanged();
      // The panel manager is resized to fill the tab after the new drawing is loaded.
      OnResize();
    }

    public Drawing Drawing
    {
      get
      {
        return MyDrawing;
      }
    }

    public override void Clear()
    {
      MyHistorys.Clear();
    }
    private Drawing MyDrawing;
    private UndoHistory MyUndoHistory;

    protected override void OnResize()
    {
      MyPanelManager.Size = Size;
    }
  }
}
