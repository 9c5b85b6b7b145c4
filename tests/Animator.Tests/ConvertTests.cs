/*
 * A drawing of the library, as an SVG import or the drawing editor adds it, becomes through the
 * library's Convert to image an image of the drawing's own size, named as images are.
 * An SVG's circles, ellipses and lines come in as shapes of their own.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalraNia.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using Drarevex.Core.Menus;
using Xunit;
using MouseButtons = Drarevex.Core.MouseButtons;
using ToolBar = Drarevex.Core.ToolBar;

namespace Animator.Tests {
	[Collection("Program")]
	public class ConvertTests {
		[Fact]
		public void DrawingBecomesAnImageOfItsOwnSize() {
			Assert.NotNull(TheProgram.Form);
			// Marks the current movie as saved, so New starts a fresh movie without asking whether
			// to keep the old one.
			LocalChange.Saved = true;
			ToolBar.Run("New");
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			// A new GUID in the name gives each run its own temporary SVG file.
			string File = Path.Combine(Path.GetTempPath(), "Convert" + Guid.NewGuid().ToString("N") + ".svg");
			System.IO.File.WriteAllText(File, "<svg xmlns=\"http://www.w3.org/2000/svg\"><rect x=\"10\" y=\"20\" width=\"60\" height=\"30\" fill=\"#ff0000\"/></svg>");
			Drawing Red = Tab.Movie.Library.AddDrawing(new DrawingData(File, 100), "Red");
			LibraryViewer Viewer = TheProgram.Field<LibraryViewer>(Tab, "MyLibrary");
			Viewer.Refresh();
			// A right-button release on the library row of the drawing opens that row's popup
			// menu.
			Viewer.FindObject(Red).OnMouseUp(new HCMouseEvent { X = 5, Y = 5, Button = new MouseButtons(MouseButtons.Right) });
			PopupMenu Menu = TheProgram.Field<PopupMenu>(Viewer, "MyMenu");
			ContextMenuStrip Strip = TheProgram.Field<ContextMenuStrip>(Menu, "MyStrip");
			// The strip's items are indexed like the menu's entries, so the position of the entry
			// with Id ConvertToImage picks the item to click.
			Strip.Items[Enumerable.Range(0, Menu.Count).Single(I => Menu[I].Id == "ConvertToImage")].PerformClick();
			Strip.Close();
			HCImage Image = ((BitmapItem)Tab.Movie.Library["Image1"]).Bitmap;
			// The rectangle is 60 by 30 at 10, 20, so the image takes the drawing's size and
			// leaves out its offset.
			Assert.Equal(60, Image.Width);
			Assert.Equal(30, Image.Height);
		}

		[Fact]
		public void SvgCircleEllipseAndLineBecomeShapes() {
			string File = Path.Combine(Path.GetTempPath(), "Shapes" + Guid.NewGuid().ToString("N") + ".svg");
			System.IO.File.WriteAllText(File, "<svg xmlns=\"http://www.w3.org/2000/svg\"><rect x=\"0\" y=\"0\" width=\"10\" height=\"10\"/>" +
				"<circle cx=\"100\" cy=\"50\" r=\"30\"/><ellipse cx=\"200\" cy=\"50\" rx=\"40\" ry=\"20\"/><line x1=\"0\" y1=\"90\" x2=\"250\" y2=\"90\" stroke=\"#000000\"/></svg>");
			DrawingData Data = new DrawingData(File, 100);
			// The rectangle, circle, ellipse and line give four layers, in file order.
			Assert.Equal(4, Data.Count);
			// Bounds are rounded to three places so that small floating-point differences do not
			// fail the comparisons.
			Func<int, double[]> Box = Index => { HCRectangleD Bounds = Data[Index][0].GetBounds(); return new[] { Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height }.Select(Value => Math.Round(Value, 3)).ToArray(); };
			// Circle at 100, 50 with radius 30: left 100-30=70, top 50-30=20, 60 by 60.
			Assert.Equal(new[] { 70.0, 20, 60, 60 }, Box(1));
			// Ellipse at 200, 50 with radii 40 and 20: left 160, top 30, 80 by 40.
			Assert.Equal(new[] { 160.0, 30, 80, 40 }, Box(2));
			Assert.Equal(new[] { 0.0, 90, 250, 0 }, Box(3));
			// The line comes in as an open layer.
			Assert.False(Data[3].IsClosed);
		}
	}
}
