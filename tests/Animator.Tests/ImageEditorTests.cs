/*
 * A library image opens in its tab from the Edit button of the property panel; a filter and
 * a paint stroke change the library's bitmap, and undo takes them back one at a time. A crop
 * and a cutout along clicked lines end with a double click. Also the rule flood fill rests on:
 * the fill stops where the colour changes.
 */
using System.Linq;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class ImageEditorTests {
		/// <summary>
		/// A new movie with a Width by Height image, red up to RedWidth and blue after, opened as
		/// a user does: the item shown in the property panel, then its Edit button pressed.
		/// </summary>
		static BitmapItem OpenImage(int Width, int Height, int RedWidth, out ImageTab Tab) {
			AnimatorTab Movie = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			HCImage Image = new HCImage(Width, Height);
			HCGraphics Canvas = HCGraphics.FromImage(Image);
			Canvas.Clear(new HCColor(0, 0, 255));
			Canvas.FillRectangle(new HCBrush(new HCColor(255, 0, 0)), new HCRectangle(0, 0, RedWidth, Height));
			Canvas.Dispose();
			BitmapItem Item = Movie.Movie.Library.AddImage(Image, null);
			Movie.SetPropertyObject(Item, Movie.Movie.Library.GetName(Item));
			PropertyEditor Properties = TheProgram.Field<PropertyEditor>(Movie, "MyProperties");
			PropertyButton Edit = Properties.Controls.OfType<PropertyButton>().First(B => B.Text.Text == "Edit");
			Edit.OnMouseDown(new HCMouseEvent { X = Edit.Width - 2, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
			Edit.OnMouseUp(new HCMouseEvent { X = Edit.Width - 2, Y = 2, Button = new MouseButtons(MouseButtons.Left) });
			Assert.Equal("Image", TheProgram.Tabs.SelectedId);
			Tab = (ImageTab)TheProgram.Tabs.CurrentControl;
			return Item;
		}

		static string Rgb(HCColor Color) {
			return Color.R + " " + Color.G + " " + Color.B;
		}

		static void Drag(ImageEditor Editor, int X1, int Y1, int X2, int Y2) {
			Editor.OnMouseDown(new HCMouseEvent { X = X1, Y = Y1, Button = new MouseButtons(MouseButtons.Left) });
			Editor.OnMouseMove(new HCMouseEvent { X = (X1 + X2) / 2, Y = (Y1 + Y2) / 2, Button = new MouseButtons(MouseButtons.Left) });
			Editor.OnMouseMove(new HCMouseEvent { X = X2, Y = Y2, Button = new MouseButtons(MouseButtons.Left) });
			Editor.OnMouseUp(new HCMouseEvent { X = X2, Y = Y2, Button = new MouseButtons(MouseButtons.Left) });
		}

		[Fact]
		public void PaintStrokeAndFilterChangeTheLibraryImageAndUndoTakesThemBack() {
			ImageTab Tab;
			BitmapItem Item = OpenImage(40, 30, 40, out Tab);
			ImageEditor Editor = Tab.Editor;
			Editor.Zoom = 100;

			Tab.OnToolBarSelect(null, "PaintBrush");
			Assert.Equal(Drarevex.Common.CustomValues.ImageTools.PaintBrush, Tab.ImageTool);
			Editor.ToolProperties.Color = new HCColor(0, 0, 255);
			Drag(Editor, 5, 15, 35, 15);
			Assert.Equal("0 0 255", Rgb(Item.Bitmap.GetColor(20, 15)));
			Assert.Equal("255 0 0", Rgb(Item.Bitmap.GetColor(20, 1)));

			Tab.OnToolBarSelect(null, "Negative");
			Assert.Equal("255 255 0", Rgb(Item.Bitmap.GetColor(20, 15)));
			Assert.Equal("0 255 255", Rgb(Item.Bitmap.GetColor(20, 1)));
			Assert.False(LocalChange.Saved);

			Tab.OnToolBarSelect(null, "Undo");
			Assert.Equal("0 0 255", Rgb(Item.Bitmap.GetColor(20, 15)));
			Tab.OnToolBarSelect(null, "Undo");
			Assert.Equal("255 0 0", Rgb(Item.Bitmap.GetColor(20, 15)));
			Tab.OnToolBarSelect(null, "Redo");
			Assert.Equal("0 0 255", Rgb(Item.Bitmap.GetColor(20, 15)));

			// A stroke painted after an undo is itself undone, and the image before it is kept.
			Tab.OnToolBarSelect(null, "Undo");
			Editor.ToolProperties.Color = new HCColor(0, 255, 0);
			Drag(Editor, 5, 5, 35, 5);
			Assert.Equal("0 255 0", Rgb(Item.Bitmap.GetColor(20, 5)));
			Tab.OnToolBarSelect(null, "Undo");
			Assert.Equal("255 0 0", Rgb(Item.Bitmap.GetColor(20, 5)));

			// Zoomed so far out that the grid's lines fall on one pixel, the editor still paints.
			TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab").Movie.GridSize = 5;
			Editor.Zoom = 10;
			HCImage Canvas = new HCImage(Editor.Width + 1, Editor.Height + 1);
			Editor.OnRender(new HCEvent { Graphics = HCGraphics.FromImage(Canvas) });
		}

		[Fact]
		public void CropAndCutoutAlongClickedLinesEndWithADoubleClick() {
			ImageTab Tab;
			BitmapItem Item = OpenImage(40, 30, 20, out Tab);
			ImageEditor Editor = Tab.Editor;
			Editor.Zoom = 100;

			Tab.OnToolBarSelect(null, "Crop");
			Editor.ToolProperties.Shape = Drarevex.Common.CustomValues.ImageCuts.Line;
			Drag(Editor, 2, 2, 2, 2);
			Drag(Editor, 30, 2, 30, 2);
			Drag(Editor, 30, 20, 30, 20);
			Editor.OnDoubleClick();
			Assert.Equal(28, Item.Bitmap.Width);
			Assert.Equal(18, Item.Bitmap.Height);

			Tab.OnToolBarSelect(null, "Cutout");
			Editor.ToolProperties.Shape = Drarevex.Common.CustomValues.ImageCuts.Line;
			Drag(Editor, 0, 0, 0, 0);
			Drag(Editor, 12, 0, 12, 0);
			Drag(Editor, 12, 8, 12, 8);
			Drag(Editor, 0, 8, 0, 8);
			Editor.OnDoubleClick();
			Assert.Equal(0, Item.Bitmap.GetColor(9, 3).A);
			Assert.Equal("255 0 0", Rgb(Item.Bitmap.GetColor(16, 3)));
		}

		[Fact]
		public void FloodFillStopsAtADifferentColour() {
			ImageTab Tab;
			BitmapItem Item = OpenImage(40, 30, 20, out Tab);
			Tab.Editor.Zoom = 100;
			Tab.OnToolBarSelect(null, "FloodFill");
			Assert.Equal(Drarevex.Common.CustomValues.ImageTools.FloodFill, Tab.ImageTool);
			Tab.Editor.ToolProperties.Color = new HCColor(0, 255, 0);
			Tab.Editor.OnMouseDown(new HCMouseEvent { X = 5, Y = 5, Button = new MouseButtons(MouseButtons.Left) });
			Tab.Editor.OnMouseUp(new HCMouseEvent { X = 5, Y = 5, Button = new MouseButtons(MouseButtons.Left) });
			Assert.Equal("0 255 0", Rgb(Item.Bitmap.GetColor(19, 29)));
			Assert.Equal("0 0 255", Rgb(Item.Bitmap.GetColor(20, 0)));
		}
	}
}
