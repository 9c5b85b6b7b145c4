/*
 * A tab that edits one bitmap of the library with the image tools. OnImageToolChanged tells the
 * main window that the chosen tool changed, so it can update the toolbar.
 * The tab holds the image editor inside a scrolling ruler and the tool settings in a property
 * editor, arranged by a panel manager. Commands arrive by id in OnToolBarSelect (from the main
 * toolbar, or the zoom buttons of the image panel): tool ids choose the editor's tool, filter ids
 * run the editor's filters, and Undo and Redo walk the editor's own history. The toolbar's tool
 * names and the editor's differ (the toolbar's PaintBrush is the editor's Paint, its Draw the
 * editor's Pencil, its DrawLine the click-by-click Draw, and so on), so the tab translates both
 * ways: ToolIds gives the editor's tool for a toolbar id, and ImageTool reports the toolbar's.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Core.Menus;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using DalraNia.Controls;

namespace DalraNia.Forms {
	internal class ImageTab : MultiTabControl {
		public event VObject OnImageToolChanged;

		ImageEditor MyEditor = new ImageEditor();
		PanelManager MyPanelManager = new PanelManager("Image");
		EditPanel MyPanelImage = new EditPanel();
		EditPanel MyPanelProperties = new EditPanel();
		RulerControl MyScrollImage = new RulerControl();
		ScrollControl MyScrollProperties = new ScrollControl();
		PropertyTitle MyPropertyTitle = new PropertyTitle();
		PropertyEditor MyProperties = new PropertyEditor();
		PanelZoom ZoomLabel;
		ISceneHolder MyMovie;

		/// <summary>
		/// The editor's tool for each tool id of the toolbar.
		/// </summary>
		static Dictionary<string, ImageTools> ToolIds = new Dictionary<string, ImageTools> {
			{ "PaintBrush", ImageTools.Paint },
			{ "ImageDraw", ImageTools.Pencil },
			{ "ImageDrawLine", ImageTools.Draw },
			{ "ImageDrawBox", ImageTools.Rectangle },
			{ "ImageDrawCircle", ImageTools.Ellipse },
			{ "ImageErase", ImageTools.Erase },
			{ "FloodFill", ImageTools.FloodFill },
			{ "ColorDropper", ImageTools.DropperColor },
			{ "Crop", ImageTools.Crop },
			{ "Cutout", ImageTools.Cutout }
		};

		public ImageTab() {
			Drarevex.Core.Tools.Track(Drarevex.Core.Tools.PlatformCode + "Image");
			MyPanelImage.AddRepeatButton("ZoomPlus", "~ZoomPlusHelp", "ZoomPlus");
			ZoomLabel = MyPanelImage.AddZoom(true, false);
			MyPanelImage.AddRepeatButton("ZoomMinus", "~ZoomMinusHelp", "ZoomMinus");
			MyPanelImage.OnSelect += new VString(MyPanel_OnSelect);

			Controls.Add(MyPanelManager);
			MyPanelManager.SetControls(MyPanelImage, null, null, MyPanelProperties);

			MyPanelImage.Control = MyScrollImage;
			MyScrollImage.Control = MyEditor;
			MyScrollImage.AutoCenter = true;

			MyPanelProperties.Control = MyScrollProperties;
			MyPanelProperties.TitleControl = MyPropertyTitle;
			MyPanelProperties.Text = new LangText("~Properties");
			MyScrollProperties.Bars = ScrollControlBars.Vertical | ScrollControlBars.Horizontal;
			MyScrollProperties.Control = MyProperties;

			MyEditor.OnMove += new VIntInt(MyEditor_OnMove);
			MyEditor.OnMoveScroll += new VIntIntInt(MyEditor_OnMoveScroll);
			GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);
		}

		public ImageEditor Editor {
			get { return MyEditor; }
		}

		/// <summary>
		/// Loads NewImage, an item of NewMovie's library, into the editor.
		/// </summary>
		public void SetImage(ISceneHolder NewMovie, BitmapItem NewImage) {
			MyMovie = NewMovie;
			// A tool stored under one of the toolbar's names (as older settings hold) is
			// turned into the editor's before the editor reads it.
			ImageTools Tool = MyEditor.ToolProperties.CurrentTool;
			if (!ToolIds.ContainsValue(Tool)) {
				foreach (KeyValuePair<string, ImageTools> Pair in ToolIds) {
					if (ToolbarTool(Pair.Value) == Tool) Tool = Pair.Value;
				}
				if (!ToolIds.ContainsValue(Tool)) Tool = ImageTools.Paint;
				MyEditor.ToolProperties.CurrentTool = Tool;
			}
			MyEditor.SetMovie(NewMovie, NewImage);
			ZoomLabel.Text = new LangText(MyEditor.Zoom + "%");
			ShowToolProperties();
			OnResize();
		}

		/// <summary>
		/// The chosen tool, under the toolbar's name for it.
		/// </summary>
		public override ImageTools ImageTool {
			get { return ToolbarTool(MyEditor.ToolProperties.CurrentTool); }
		}

		static ImageTools ToolbarTool(ImageTools Tool) {
			switch (Tool) {
				case ImageTools.Paint: return ImageTools.PaintBrush;
				case ImageTools.Pencil: return ImageTools.Draw;
				case ImageTools.Draw: return ImageTools.DrawLine;
				case ImageTools.Rectangle: return ImageTools.DrawRectangle;
				case ImageTools.Ellipse: return ImageTools.DrawEllipse;
				case ImageTools.DropperColor: return ImageTools.Dropper;
			}
			return Tool;
		}

		public override void OnToolBarSelect(object Value1, string NewId) {
			Rendering = false;
			if (ToolIds.ContainsKey(NewId)) {
				ChooseTool(ToolIds[NewId]);
			} else {
				switch (NewId) {
					case "ZoomPlus":
						SetZoom(10 * (int)Math.Round((MyEditor.Zoom + 10) / 10.0));
						break;
					case "ZoomMinus":
						SetZoom(10 * (int)Math.Round((MyEditor.Zoom - 10) / 10.0));
						break;
					case "Zoom20":
					case "Zoom50":
					case "Zoom100":
					case "Zoom200":
					case "Zoom400":
						SetZoom(Drarevex.Core.Tools.ToInt(NewId.Substring(4)));
						break;
					case "ZoomFitWidth":
					case "ZoomFitHeight":
					case "ZoomFitAll":
						// The room is the panel less a scroll bar and a small margin, over the
						// image's size in pixels.
						HCSize Size = MyEditor.ImageSize;
						double Across = 100.0 * (MyScrollImage.Width - (SystemInformation.VerticalScrollBarWidth + 4)) / Size.Width;
						double Down = 100.0 * (MyScrollImage.Height - (SystemInformation.HorizontalScrollBarHeight + 4)) / Size.Height;
						SetZoom((int)Math.Floor(NewId == "ZoomFitWidth" ? Across : NewId == "ZoomFitHeight" ? Down : Math.Min(Across, Down)));
						break;
					case "Undo": MyEditor.Undo(); Changed(); break;
					case "Redo": MyEditor.Redo(); Changed(); break;
					case "ResizeImage": MyEditor.ResizeImage(); Changed(); break;
					case "FlipHorizontal": MyEditor.FlipHorizontal(); Changed(); break;
					case "FlipVertical": MyEditor.FlipVertical(); Changed(); break;
					case "RotateClockwise": MyEditor.RotateClockwise(); Changed(); break;
					case "RotateAnticlockwise": MyEditor.RotateAnticlockwise(); Changed(); break;
					case "Blur": MyEditor.BlurImage(); Changed(); break;
					case "Sharpen": MyEditor.Sharpen(); Changed(); break;
					case "Grayscale": MyEditor.Grayscale(); Changed(); break;
					case "Sepia": MyEditor.Sepia(); Changed(); break;
					case "Tint": MyEditor.Tint(); Changed(); break;
					case "Shadow": MyEditor.Shadow(); Changed(); break;
					case "Noise": MyEditor.Noise(); Changed(); break;
					case "Negative": MyEditor.Negative(); Changed(); break;
					case "Brighten": MyEditor.Brighten(); Changed(); break;
					case "Darken": MyEditor.Darken(); Changed(); break;
					case "IncreaseContrast": MyEditor.IncreaseContrast(); Changed(); break;
					case "DecreaseContrast": MyEditor.DecreaseContrast(); Changed(); break;
					case "TiltX": MyEditor.TiltX(); Changed(); break;
					case "TiltY": MyEditor.TiltY(); Changed(); break;
				}
			}
			Rendering = true;
		}

		/// <summary>
		/// Makes Tool the editor's tool. The cut tools draw the shapes Cut, Ellipse, Line and
		/// Free; a stored box or polygon shape becomes Cut or Line.
		/// </summary>
		void ChooseTool(ImageTools Tool) {
			ImageToolProperties Properties = MyEditor.ToolProperties;
			Properties.CurrentTool = Tool;
			if (Tool == ImageTools.Crop || Tool == ImageTools.Cutout) {
				if (Properties.Shape == ImageCuts.DrawBox) Properties.Shape = ImageCuts.Cut;
				else if (Properties.Shape == ImageCuts.DrawPoly) Properties.Shape = ImageCuts.Line;
			}
			ShowToolProperties();
		}

		void SetZoom(int NewZoom) {
			MyEditor.Zoom = NewZoom;
			ZoomLabel.Text = new LangText(MyEditor.Zoom + "%");
			MyScrollImage.Invalidate();
		}

		/// <summary>
		/// An edit of the bitmap is a change of the movie: it is marked unsaved and the library
		/// redraws the item.
		/// </summary>
		void Changed() {
			LocalChange.Saved = false;
			GlobalChange.ChangeValue(MyEditor.Image, "Bitmap");
			Invalidate();
		}

		void MyEditor_OnMove(int X, int Y) {
			MyScrollImage.MovePointer(X, Y);
		}

		void MyEditor_OnMoveScroll(int X, int Y, int Zoom) {
			MyScrollImage.MoveScroll(X, Y, Zoom);
		}

		void MyPanel_OnSelect(string Id) {
			OnToolBarSelect(null, Id);
		}

		/// <summary>
		/// The tool settings show in the property editor, titled with the tool's name and image
		/// and the image's name.
		/// </summary>
		void ShowToolProperties() {
			ImageToolProperties Properties = MyEditor.ToolProperties;
			string Name = MyMovie.Library.GetName(MyEditor.Image);
			MyProperties.SetObject(Properties, Name, MyMovie.Library);
			MyPropertyTitle.Id = Name;
			MyPropertyTitle.Name = Properties.GetEditorName();
			MyPropertyTitle.Image = ImageManager.Get(Properties.GetEditorImage(), ArtColors.Interface == Interfaces.White);
			MyPropertyTitle.Invalidate();
		}

		/// <summary>
		/// A change of the tool, from the toolbar or elsewhere, updates the toolbar's held button.
		/// </summary>
		void GlobalChange_OnValueChanged(object Value, string Name) {
			if (Value == (object)MyEditor.ToolProperties && Name == "CurrentTool" && OnImageToolChanged != null)
				OnImageToolChanged(this);
		}

		public override bool RunShortcut(ShortcutKey keyData) {
			if (keyData.IsDown) {
				MyScrollImage.VerticalValue += 5;
				return true;
			} else if (keyData.IsUp) {
				MyScrollImage.VerticalValue -= 5;
				return true;
			} else if (keyData.IsLeft) {
				MyScrollImage.HorizontalValue -= 5;
				return true;
			} else if (keyData.IsRight) {
				MyScrollImage.HorizontalValue += 5;
				return true;
			}
			return false;
		}

		protected override void OnResize() {
			MyPanelManager.Size = Size;
		}
	}
}
