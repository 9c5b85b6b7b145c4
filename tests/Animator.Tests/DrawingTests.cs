/*
 * The Drawing command adds a drawing, its Edit button opens the drawing editor, a box drawn
 * there with the mouse goes into the drawing and shows on the stage, and undo takes it out again.
 */
using System.IO;
using System.Linq;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class DrawingTests {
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
			Assert.Equal("Drawing", TheProgram.Tabs.SelectedId);
			return (DrawingTab)TheProgram.Tabs.CurrentControl;
		}

		/// <summary>
		/// Drags with the box tool from one point to another, in drawing units at 100%.
		/// </summary>
		static void DrawBox(DrawingTab Editor, int X1, int Y1, int X2, int Y2) {
			DrawShapeViewer Viewer = TheProgram.Field<DrawShapeViewer>(Editor, "MyDrawViewer");
			Editor.DrawTool = DrawTools.DrawRectangleSelect;
			// Drawing point 0, 0 is 400 pixels into the canvas.
			Viewer.OnMouseDown(new HCMouseEvent { X = 400 + X1, Y = 400 + Y1, Button = new MouseButtons(MouseButtons.Left) });
			Viewer.OnMouseMove(new HCMouseEvent { X = 400 + X2, Y = 400 + Y2, Button = new MouseButtons(MouseButtons.Left) });
			Viewer.OnMouseUp(new HCMouseEvent { X = 400 + X2, Y = 400 + Y2, Button = new MouseButtons(MouseButtons.Left) });
		}

		[Fact]
		public void BoxDrawnInTheEditorShowsOnTheStageAndUndoTakesItOut() {
			Drawing Item;
			DrawingTab Editor = OpenNewDrawing(out Item);
			DrawBox(Editor, 50, 50, 150, 100);

			DrawingLayer Layer = Item.DrawingData[0];
			Assert.Equal(1, Item.DrawingData.Count);
			Assert.Equal(1, Layer.Count);
			HCRectangleD Box = Layer[0].GetBounds();
			Assert.Equal(new[] { 50.0, 50, 100, 50 }, new[] { Box.X, Box.Y, Box.Width, Box.Height });
			// On the stage the drawing is as big as its box, filled with its layer's colour.
			Assert.Equal(100, Item.DefaultSize.Width);
			Assert.Equal(50, Item.DefaultSize.Height);
			HCImage Stage = new HCImage(100, 50);
			HCGraphics Graphics = HCGraphics.FromImage(Stage);
			Item.Draw(Graphics, new HCRectangle(0, 0, 100, 50), null, 0, 1);
			Graphics.Dispose();
			Assert.Equal(Layer.Color, Stage.GetColor(50, 25));

			ToolBar.Run("Undo");
			Assert.Equal(0, Item.DrawingData[0].Count);
			ToolBar.Run("Redo");
			Assert.Equal(1, Item.DrawingData[0].Count);
		}

		[Fact]
		public void SavedMovieKeepsTheDrawnShapes() {
			Drawing Item;
			DrawingTab Editor = OpenNewDrawing(out Item);
			DrawBox(Editor, 10, 20, 70, 60);
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			string Filename = Path.Combine(Path.GetTempPath(), "DrawingTest" + System.Guid.NewGuid().ToString("N") + ".hani");
			Tab.Movie.Filename = Filename;
			ToolBar.Run("Save");

			ToolBar.Run("New");
			// As a user who keeps nothing of the new movie when asked.
			LocalChange.Saved = true;
			TheProgram.Form.OpenFiles(new[] { Filename });
			Drawing Opened = (Drawing)Tab.Movie.Library[Tab.Movie.Library[0]];
			IDrawingShape Shape = Opened.DrawingData[0][0];
			Assert.IsType<DrawingShape>(Shape);
			HCRectangleD Box = Shape.GetBounds();
			Assert.Equal(new[] { 10.0, 20, 60, 40 }, new[] { Box.X, Box.Y, Box.Width, Box.Height });
			Assert.True(Opened.DrawingData[0].IsClosed);
		}
	}
}
