/*
 * A tab that edits the movie's loader, the screen shown while an exported movie loads, and
 * previews it on the movie's background colour. One tab serves every loader.
 * The settings are a property editor on the loader, on the left; its changes go into the movie's
 * undo history, like the property panel's, and Undo and Redo here step through it. The preview,
 * on the right, shows the loader's bar half loaded where it sits on the page (the default
 * loader's grey bar, a custom loader's own bar when shown); other loaders show the background.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;

namespace DalraNia.Forms {
	internal class LoaderTab : MultiTabControl {
		/// <summary>
		/// The width of the settings column.
		/// </summary>
		const int EditorWidth = 320;

		ScrollControl MyScroll = new ScrollControl();
		PropertyEditor MyProperties = new PropertyEditor();
		Loader MyLoader;
		UndoHistory MyHistory;
		HCColor MyBackColor;

		public LoaderTab() {
			Fill = true;
			Controls.Add(MyScroll);
			MyScroll.Bars = ScrollControlBars.Both;
			MyScroll.Control = MyProperties;
			MyProperties.OnCustomChoice += delegate(string Value) { return CustomChoice(Value); };
			MyProperties.OnCustomEdit += delegate(object Value) { return CustomEdit(Value); };
			GlobalChange.OnValueChanged += GlobalChange_OnValueChanged;
		}

		protected override void Dispose(bool Disposing) {
			GlobalChange.OnValueChanged -= GlobalChange_OnValueChanged;
			base.Dispose(Disposing);
		}

		/// <summary>
		/// A change of the loader, made here or by undo, shows in the preview.
		/// </summary>
		void GlobalChange_OnValueChanged(object Item, string Name) {
			if (Item != null && Item == MyLoader) {
				Invalidate();
			}
		}

		/// <summary>
		/// Fills the tab with NewLoader of NewMovie; the preview is drawn on BackColor.
		/// </summary>
		public void SetLoader(ISceneHolder NewMovie, Loader NewLoader, HCColor BackColor) {
			MyLoader = NewLoader;
			MyBackColor = BackColor;
			MyHistory = LocalChange.Get(NewMovie).Undo;
			MyProperties.SetUndoHistory(MyHistory);
			MyProperties.SetObject(NewLoader, null, NewMovie.Library);
			OnResize();
			Invalidate();
		}

		/// <summary>
		/// Undo and Redo step through the movie's history, as on the movie's tab.
		/// </summary>
		public override void OnToolBarSelect(object Value1, string NewId) {
			if (MyHistory == null)
				return;
			switch (NewId) {
				case "Undo":
					MyHistory.RunUndo();
					break;
				case "Redo":
					MyHistory.RunRedo();
					break;
				default:
					return;
			}
			MyProperties.Reload();
			Invalidate();
		}

		protected override void OnResize() {
			Rendering = false;
			MyScroll.Size = new HCSize(Math.Min(EditorWidth, Width), Height);
			Rendering = true;
			Invalidate();
		}

		public override void OnRender(HCEvent e) {
			base.OnRender(e);
			if (MyLoader == null || Width <= EditorWidth)
				return;
			HCRectangle Page = new HCRectangle(EditorWidth, 0, Width - EditorWidth, Height);
			e.Graphics.FillFlatRectangle(new HCBrush(MyBackColor), Page);
			bool Custom = MyLoader.LoaderType == LoaderTypes.Custom;
			// Only the default and custom loaders show a bar.
			if (!(MyLoader.LoaderType == LoaderTypes.Default || (Custom && MyLoader.ShowLoaderBar)))
				return;
			HCPointD Size = Custom ? MyLoader.LoaderBarSize : new HCPointD(200, 10);
			int W = (int)Size.X;
			int H = (int)Size.Y;
			int X = Page.X + (Page.Width - W) * MyLoader.CenterX / 100;
			int Y = Page.Y + (Page.Height - H) * MyLoader.CenterY / 100;
			HCColor Back = Custom ? MyLoader.LoaderBarBackColor : new HCColor(255, 255, 255);
			HCColor Bar = Custom ? MyLoader.LoaderBarColor : new HCColor(128, 128, 128);
			HCColor Border = Custom ? MyLoader.LoaderBarBorderColor : new HCColor(64, 64, 64);
			int BorderWidth = Custom ? MyLoader.LoaderBarBorderWidth : 1;
			e.Graphics.FillFlatRectangle(new HCBrush(Back), new HCRectangle(X, Y, W, H));
			// Half loaded.
			e.Graphics.FillFlatRectangle(new HCBrush(Bar), new HCRectangle(X, Y, W / 2, H));
			if (BorderWidth > 0) {
				e.Graphics.DrawRectangle(new HCPen(Border, BorderWidth), new HCRectangle(X, Y, W, H));
			}
		}
	}
}
