/*
 * Edits the grid settings of one drawing's data and writes each control's change straight back
 * into that data, with no cancel step. Create keeps a single dialog: the first call builds it,
 * later calls swap in new data and refresh the four controls, and the Disposed handler clears the
 * static so the next call builds a fresh one. Every change marks the local state unsaved;
 * visibility, size and colour changes also raise a "Grid" change notification for the data, while
 * snapping only marks it unsaved.
 */
using System;
using Drarevex.Common;
using Drarevex.Common.Utilities;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;

namespace DalraNia.Forms
{
  internal class DrawingGridForm : HCForm
  {
    private DrawingData MyData;
    /// <summary>
    /// Shared instance handed out by Create; null before the first call and again once the form is
    /// disposed.
    /// </summary>
    private static DrawingGridForm MyForm;

    public static DrawingGridForm Create(DrawingData NewData)
    {
      if (MyForm == null)
      {
        MyForm = new DrawingGridForm(NewData);
        MyForm.Disposed += new EventHandler(MyForm_Disposed);
      }
      else
      {
        MyForm.Data = NewData;
      }
      return MyForm;
    }

    private static void MyForm_Disposed(Object sender, EventArgs e)
    {
      MyForm = null;
    }

    public DrawingData Data
    {
      get
      {
        return MyData;
      }
      set
      {
        // Replacing the data also copies its four grid settings into the controls, so a reused
        // dialog shows the new drawing's values rather than the previous drawing's.
        MyData = value;
        MyShowGrid.Value = value.ShowGrid;
        MySnapToGrid.Value = value.SnapToGrid;
        MyGridSize.Value = value.GridSize;
        MyGridColor.Value = value.GridColor;
      }
    }

    public DrawingGridForm(DrawingData NewData) : base(true, false)
    {
      // Rendering stays off while the inputs are added and configured and is switched back on as
      // the last step of the constructor.
      Rendering = false;
      Icon = ImageManager.GetIconFromImage("Grid");
      MyData = NewData;
      Text = Lang.Get("Grid");
      CenterParent();

      Controls.Add(MyShowGrid);
      LM.AddInput(MyShowGrid);
      MyShowGrid.Name = new LangText("~ShowGrid");
      MyShowGrid.Help = new LangText("~DrawingShowGridHelp");
      MyShowGrid.Value = NewData.ShowGrid;
      MyShowGrid.OnChanged += new VObject(MyShowGrid_OnChanged);

      Controls.Add(MySnapToGrid);
      LM.AddInput(MySnapToGrid);
      MySnapToGrid.Name = new LangText("~SnapToGrid");
      MySnapToGrid.Help = new LangText("~DrawingSnapToGridHelp");
      MySnapToGrid.Value = NewData.SnapToGrid;
      MySnapToGrid.OnChanged += new VObject(MySnapToGrid_OnChanged);

      Controls.Add(MyGridSize);
      LM.AddInput(MyGridSize);
      MyGridSize.Name = new LangText("~GridSize");
      MyGridSize.Help = new LangText("~GridSizeHelp");
      MyGridSize.Value = NewData.GridSize;
      // The control keeps the grid size within 1 to 100.
      MyGridSize.Min = 1;
      MyGridSize.Max = 100;
      MyGridSize.OnChanged += new VObject(MyGridSize_OnChanged);

      Controls.Add(MyGridColor);
      LM.AddInput(MyGridColor);
      MyGridColor.Name = new LangText("~GridColor");
      MyGridColor.Help = new LangText("~GridColorHelp");
      MyGridColor.Value = NewData.GridColor;
      MyGridColor.OnChanged += new VObject(MyGridColor_OnChanged);

      AddDefaultDialogButton(DialogButtonTypes.Ok);
      // Width is fixed at 300 and the layout manager gives the height that its inputs need at that
      // width; the same sizing runs again whenever the interface size changes.
      SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
      Art.OnInterfaceSizeChanged += new VEmpty(Art_OnInterfaceSizeChanged);
      Disposed += delegate { Art.OnInterfaceSizeChanged -= new VEmpty(Art_OnInterfaceSizeChanged); };
      Rendering = true;
    }

    private PropertyBoolean MyShowGrid = new PropertyBoolean();
    private PropertyBoolean MySnapToGrid = new PropertyBoolean();
    private PropertyInteger MyGridSize = new PropertyInteger();
    private PropertyColor MyGridColor = new PropertyColor();

    private void Art_OnInterfaceSizeChanged()
    {
      SetInnerSize(new HCSize(300, LM.GetFormHeight(300)));
    }

    private void MyGridSize_OnChanged(Object Value)
    {
      MyData.GridSize = MyGridSize.Value;
      LocalChange.Saved = false;
      GlobalChange.ChangeValue(MyData, "Grid");
    }

    private void MyGridColor_OnChanged(Object Value)
    {
      MyData.GridColor = MyGridColor.Value;
      LocalChange.Saved = false;
      GlobalChange.ChangeValue(MyData, "Grid");
    }

    private void MySnapToGrid_OnChanged(Object Value)
    {
      MyData.SnapToGrid = MySnapToGrid.Value;
      LocalChange.Saved = false;
    }

    private void MyShowGrid_OnChanged(Object Value)
    {
      MyData.ShowGrid = MyShowGrid.Value;
      LocalChange.Saved = false;
      GlobalChange.ChangeValue(MyData, "Grid");
    }

    /// <summary>
    /// Holds every input added in the constructor; OnResize arranges them inside the inner bounds,
    /// with rendering paused so the rearrangement redraws once.
    /// </summary>
    private LayoutManager LM = new LayoutManager();

    protected override void OnResize(EventArgs e)
    {
      Rendering = false;
      LM.Arrange(InnerBounds);
      base.OnResize(e);
      Rendering = true;
    }
  }
}
