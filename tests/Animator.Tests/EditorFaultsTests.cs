/*
 * A new line layer of the drawing editor takes the next line, an erase and its undo
 * leave the earlier steps to undo one by one, erasing in a line layer leaves a gap, and an
 * option renamed in the option list keeps its new name on OK.
 */
using System;
using System.Linq;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using Xunit;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	[Collection("Program")]
	public class EditorFaultsTests {
		/// <summary>
		/// A new movie with a drawing added by the Drawing command, open in its editor.
		/// </summary>
		static DrawingTab OpenNewDrawing(out Drawing Item) {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			ToolBar.Run("Drawing");
			Item = (Drawing)Tab.Movie.Library[Tab.Movie.Library[0]];
			PropertyEditor Properties = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			PropertyButton Edit = Properties.Controls.OfType<PropertyButton>().First();
			HCMouseEvent Click = new HCMouseEvent { X = Edit.Width - 4, Y = 2, Button = new MouseButtons(MouseButtons.Left) };
			Edit.OnMouseDown(Click);
			Edit.OnMouseUp(Click);
			return (DrawingTab)TheProgram.Tabs.CurrentControl;
		}

		/// <summary>
		/// Presses at the first point, drags through the others and lets go, in drawing units at 100%.
		/// </summary>
		static void Drag(DrawingTab Editor, DrawTools Tool, params int[] Points) {
			DrawShapeViewer Viewer = TheProgram.Field<DrawShapeViewer>(Editor, "MyDrawViewer");
			Editor.DrawTool = Tool;
			MouseButtons Left = new MouseButtons(MouseButtons.Left);
			// Drawing point 0, 0 is 400 pixels into the canvas.
			Viewer.OnMouseDown(new HCMouseEvent { X = 400 + Points[0], Y = 400 + Points[1], Button = Left });
			for (int i = 2; i < Points.Length; i += 2)
				Viewer.OnMouseMove(new HCMouseEvent { X = 400 + Points[i], Y = 400 + Points[i + 1], Button = Left });
			Viewer.OnMouseUp(new HCMouseEvent { X = 400 + Points[Points.Length - 2], Y = 400 + Points[Points.Length - 1], Button = Left });
		}

		[Fact]
		public void NewLineLayerTakesTheNextLine() {
			Drawing Item;
			DrawingTab Editor = OpenNewDrawing(out Item);
			ToolBar.Run("DrawLines");
			Drag(Editor, DrawTools.Draw, 10, 10, 40, 30, 80, 10);

			DrawingLayer Lines = Item.DrawingData[Item.DrawingData.Count - 1];
			Assert.False(Lines.IsClosed);
			Assert.Same(Lines, TheProgram.Field<DrawShapeViewer>(Editor, "MyDrawViewer").CurrentLayer);
			Assert.Equal(1, Lines.Count);
			Assert.Equal(0, Item.DrawingData[0].Count);
		}

		[Fact]
		public void AfterAnEraseIsUndoneEarlierStepsStillUndo() {
			Drawing Item;
			DrawingTab Editor = OpenNewDrawing(out Item);
			Drag(Editor, DrawTools.DrawRectangleSelect, 10, 10, 60, 60);
			Drag(Editor, DrawTools.DrawRectangleSelect, 100, 10, 150, 60);
			// The right side of the second box.
			Drag(Editor, DrawTools.Erase, 150, 35);
			DrawingLayer Layer = Item.DrawingData[0];
			Assert.Equal(3, Layer[1].Count);

			ToolBar.Run("Undo");
			Assert.Equal(4, Layer[1].Count);
			ToolBar.Run("Undo");
			Assert.Equal(1, Item.DrawingData[0].Count);
			ToolBar.Run("Undo");
			Assert.Equal(0, Item.DrawingData[0].Count);
			ToolBar.Run("Redo");
			ToolBar.Run("Redo");
			ToolBar.Run("Redo");
			Assert.Equal(new[] { 4, 3 }, new[] { Item.DrawingData[0][0].Count, Item.DrawingData[0][1].Count });
		}

		[Fact]
		public void ErasingInTheMiddleOfALineLeavesAGap() {
			Drawing Item;
			DrawingTab Editor = OpenNewDrawing(out Item);
			ToolBar.Run("DrawLines");
			// Four lines: top, right, bottom and left side; the right one is erased.
			Drag(Editor, DrawTools.DrawRectangleSelect, 10, 10, 60, 60);
			Drag(Editor, DrawTools.Erase, 60, 35);

			DrawingLayer Lines = Item.DrawingData[Item.DrawingData.Count - 1];
			Assert.Equal(2, Lines.Count);
			Assert.Equal(new[] { 1, 2 }, new[] { Lines[0].Count, Lines[1].Count });
			Assert.Equal(new[] { 60.0, 10 }, new[] { Lines[0][0].B.X, Lines[0][0].B.Y });
			Assert.Equal(new[] { 60.0, 60 }, new[] { Lines[1][0].A.X, Lines[1][0].A.Y });
		}

		[Fact]
		public void RenamedOptionKeepsItsNameOnOk() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			InputSelect Select = new InputSelect();
			Tab.SetPropertyObject(Select, Tab.Movie.Library.AddItem(Select));
			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			PropertyButton Edit = Panel.Controls.OfType<PropertyButton>().First(Row => Row.Visible);

			bool Done = false;
			Timer Clock = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(20);
			Clock.Tick += (Sender, Args) => {
				OptionListForm Window = Application.OpenForms.OfType<OptionListForm>().FirstOrDefault(Form => Form.Visible);
				if (Window == null)
					return;
				Clock.Stop();
				if (DateTime.Now < Give) {
					Button New = TheProgram.Field<Button>(Window, "MyNew");
					OptionListViewer Viewer = TheProgram.Field<OptionListViewer>(Window, "MyViewer");
					New.PerformClick();
					// New opens the rename box of the new row.
					NestItem Row = Viewer.FindObject(Viewer.OptionList[Viewer.OptionList.Count - 1]);
					TheProgram.Type(Row.Controls.OfType<TextBox>().Single(), "Blue");
					New.PerformClick();
					TheProgram.Type(Viewer.FindObject(Viewer.OptionList[Viewer.OptionList.Count - 1]).Controls.OfType<TextBox>().Single(), "Red");
					Done = true;
				}
				Window.OnDialogButton("Ok");
			};
			Clock.Start();
			Edit.OnMouseDown(new HCMouseEvent { X = Edit.Width - 4, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
			Edit.OnMouseUp(new HCMouseEvent { X = Edit.Width - 4, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
			Clock.Dispose();

			Assert.True(Done);
			Assert.Equal(new[] { "Blue", "Red" }, Select.OptionList.Value.Skip(Select.OptionList.Count - 2).Select(Option => Option.OptionText));
		}
	}
}
